// Stand-in for UnityEngine.Debug, Gizmos and LogType: log lines go to the console's error
// stream (standard output is left to the host's screen); drawing calls do nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        private static readonly object gate = new object();

        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            lock (gate)
            {
                Console.Error.WriteLine(type == LogType.Log ? text : type + ": " + text);
            }
            Application.RaiseLog(text, type);
        }

        public static void Log(object message)
        {
            Write(LogType.Log, message);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(LogType.Log, string.Format(format, args));
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            Write(LogType.Warning, string.Format(format, args));
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Write(LogType.Error, string.Format(format, args));
        }

        // The exception with its stack, less the reflection frames of the message call.
        internal static void LogException(Exception e)
        {
            List<string> lines = new List<string>();
            foreach (string line in e.ToString().Split('\n'))
            {
                string t = line.TrimStart();
                if (!t.StartsWith("at System.Reflection.") && !t.StartsWith("at InvokeStub_"))
                {
                    lines.Add(line.TrimEnd('\r'));
                }
            }
            Write(LogType.Exception, string.Join("\n", lines));
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }

    public static class Gizmos
    {
        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}
