// Part of the stand-in for the Unity engine: the base of the game's scripts, with coroutines.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds a script's coroutines in a list. Starting one runs it to its first yield, and
    /// StepCoroutines advances the rest and drops finished ones. Only deactivation or destruction
    /// of the object stops them all, as in Unity.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> coroutines = new List<Coroutine>();

        #region Coroutines

        /// <summary>Runs the routine to its first yield now, then once a frame after the updates.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(routine);
            coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            var routine = (IEnumerator)GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
            return StartCoroutine(routine);
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine != null)
            {
                coroutine.Stop();
                coroutines.Remove(coroutine);
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            StopCoroutine(coroutines.Find(c => c.Routine == routine));
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                coroutine.Stop();
            }
            coroutines.Clear();
        }

        internal void StepCoroutines()
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.Done)
                {
                    coroutines.Remove(coroutine);
                    continue;
                }
                coroutine.Step();
                if (coroutine.Done)
                {
                    coroutines.Remove(coroutine);
                }
            }
        }

        internal override void ResetForClone(GameObject owner)
        {
            base.ResetForClone(owner);
            coroutines = new List<Coroutine>();
        }

        /// <summary>Unity stops a script's coroutines when its GameObject is deactivated.</summary>
        internal override void OnBecameDisabled()
        {
            if (!gameObject.activeInHierarchy || destroyed)
            {
                StopAllCoroutines();
            }
        }

        #endregion
    }
}
