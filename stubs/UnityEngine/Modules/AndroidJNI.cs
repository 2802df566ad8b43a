// Stand-in for UnityEngine.AndroidJavaClass/AndroidJavaObject: off-device there is no Java VM, so calls
// are logged. Calling exitGame on the current activity, the game's quit path, quits the application.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string description;

        internal AndroidJavaObject(string description)
        {
            this.description = description;
        }

        public T GetStatic<T>(string fieldName)
        {
            Debug.Log("AndroidJavaObject: " + description + "." + fieldName + " read off-device");
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(description + "." + fieldName);
            }
            return default(T);
        }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("AndroidJavaObject: " + description + "." + methodName + "(" + string.Join(", ", args) + ") called off-device");
            if (methodName == "exitGame" && description.EndsWith(".currentActivity", StringComparison.Ordinal))
            {
                Application.Quit();
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
