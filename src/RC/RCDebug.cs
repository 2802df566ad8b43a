using System;
using System.IO;
using UnityEngine;

namespace RC
{
    public static class RCDebug
    {
        public const string LOG_FILE_NAME = "log.txt";

        private static StreamWriter logWriter;

        /// <summary>
        /// From now on every log line is also written to log.txt in the data folder, which is
        /// emptied at the first start of each session. Later calls (the loader scene is reloaded)
        /// do nothing.
        /// </summary>
        public static void StartLogWriter()
        {
            if (logWriter != null)
            {
                return;
            }

            try
            {
                logWriter = new StreamWriter(Path.Combine(Application.persistentDataPath, LOG_FILE_NAME), false);
                logWriter.AutoFlush = true;
                Application.logMessageReceived += writeLog;
            }
            catch (Exception e)
            {
                Debug.LogWarning("RCDebug.StartLogWriter : log file not written: " + e.Message);
            }
        }

        private static void writeLog(string condition, string stackTrace, LogType type)
        {
            logWriter.WriteLine(DateTime.Now.ToString("HH:mm:ss ") + type + ": " + condition);
        }
    }
}
