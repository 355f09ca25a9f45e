// Part of the stand-in for the Unity engine: the log, written to standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        private static void Write(string type, object message)
        {
            string line = type == "Log" ? Convert.ToString(message) : type + ": " + message;
            Console.WriteLine(line);
        }

        public static void Log(object message)
        {
            Write("Log", message);
        }

        /// <summary>
        /// The context argument is ignored in this stub; Unity uses it to link the log entry to
        /// that object in the editor.
        /// </summary>
        public static void Log(object message, Object context)
        {
            Write("Log", message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning", message);
        }

        public static void LogWarning(object message, Object context)
        {
            Write("Warning", message);
        }

        public static void LogError(object message)
        {
            Write("Error", message);
        }

        public static void LogError(object message, Object context)
        {
            Write("Error", message);
        }

        public static void LogException(Exception exception)
        {
            Write("Exception", exception);
        }
    }
}
