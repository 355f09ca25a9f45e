// Part of the stand-in for the Unity engine: the frame loop. The host (the program's start or a
// test) runs it one frame at a time; each frame advances Time, takes the input fed for it, sends
// Start, FixedUpdate and the 2D physics step (once a fixed step of scaled time), Update, steps the coroutines, sends LateUpdate
// and carries out the destroys that are due. Script messages are found by name, private ones too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        /// <summary>The length of one frame in seconds.</summary>
        public const float FrameTime = 1f / 60f;

        private static readonly List<Behaviour> behaviours = new List<Behaviour>();
        private static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> messageCache = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        internal static void Register(Behaviour behaviour)
        {
            behaviours.Add(behaviour);
        }

        internal static void Unregister(Behaviour behaviour)
        {
            behaviours.Remove(behaviour);
        }

        internal static void ScheduleDestroy(Object obj, float time)
        {
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, time));
        }

        /// <summary>Calls the script message of this name on the object, if it has one; what it throws is logged.</summary>
        public static void SendMessage(Object target, string message, params object[] args)
        {
            MethodInfo method = FindMessage(target.GetType(), message, args.Length);
            if (method == null)
            {
                return;
            }
            try
            {
                // A message that returns an IEnumerator (an IEnumerator Start) runs as a coroutine, as in Unity.
                if (method.Invoke(target, args) is IEnumerator routine && target is MonoBehaviour behaviour)
                {
                    behaviour.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        private static MethodInfo FindMessage(Type type, string message, int argCount)
        {
            var key = new KeyValuePair<Type, string>(type, message + argCount);
            if (!messageCache.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == argCount);
                }
                messageCache[key] = method;
            }
            return method;
        }

        /// <summary>Sends a message to every active and enabled behaviour on the GameObject.</summary>
        public static void SendMessageToActive(GameObject gameObject, string message, params object[] args)
        {
            foreach (Behaviour behaviour in gameObject.GetComponents<Behaviour>())
            {
                if (behaviour.isActiveAndEnabled)
                {
                    SendMessage(behaviour, message, args);
                }
            }
        }

        /// <summary>Sends a message to every behaviour that is awake, whether or not it is enabled (as OnApplicationPause is).</summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (Behaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.gameObject.activeInHierarchy)
                {
                    SendMessage(behaviour, message, args);
                }
            }
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                RunFrame();
            }
        }

        public static void RunFrame()
        {
            Time.Advance(FrameTime);
            Input.NextFrame();
            foreach (Behaviour behaviour in behaviours.ToArray())
            {
                if (!behaviour.started && behaviour.isActiveAndEnabled)
                {
                    behaviour.started = true;
                    SendMessage(behaviour, "Start");
                }
            }
            while (Time.NextFixedStep())
            {
                SendToActive("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
            }
            SendToActive("Update");
            foreach (MonoBehaviour behaviour in behaviours.OfType<MonoBehaviour>().ToArray())
            {
                if (!behaviour.destroyed)
                {
                    behaviour.StepCoroutines();
                }
            }
            SendToActive("LateUpdate");
            foreach (KeyValuePair<Object, float> due in pendingDestroys.Where(d => d.Value <= Time.time).ToArray())
            {
                pendingDestroys.Remove(due);
                Object.DestroyImmediate(due.Key);
            }
        }

        private static void SendToActive(string message)
        {
            foreach (Behaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.started && behaviour.isActiveAndEnabled)
                {
                    SendMessage(behaviour, message);
                }
            }
        }

        /// <summary>Destroys every GameObject and starts the clock afresh, as a new scene and a new run would.</summary>
        public static void Reset()
        {
            foreach (GameObject gameObject in GameObject.All.ToArray())
            {
                Object.DestroyImmediate(gameObject);
            }
            behaviours.Clear();
            pendingDestroys.Clear();
            Time.Reset();
            Input.Reset();
            Physics2D.Reset();
        }
    }
}
