// Part of the stand-in for the Unity engine: an animator. It has no controller, so nothing plays and
// no transition runs: it holds the parameters the scripts set, and is in the state last given to
// Play (by the host, as a finished transition would leave it), else in none. Entering a state sends
// the animation event the game's clips carry as they start: EnterState with the state's name, to the
// scripts of the animator's object.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private Dictionary<int, object> parameters = new Dictionary<int, object>();
        private int stateHash;

        public AnimatorUpdateMode updateMode;

        public static int StringToHash(string name)
        {
            int hash = 17;
            foreach (char c in name)
            {
                hash = hash * 31 + c;
            }
            return hash;
        }

        /// <summary>A clone starts with no parameters set, as from its controller's defaults.</summary>
        internal override void ResetForClone(GameObject owner)
        {
            base.ResetForClone(owner);
            parameters = new Dictionary<int, object>();
        }

        public void Play(string stateName)
        {
            stateHash = StringToHash(stateName);
            PlayerLoop.SendMessageToActive(gameObject, "EnterState", stateName);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { shortNameHash = stateHash };
        }

        public bool GetBool(int id)
        {
            return parameters.TryGetValue(id, out object value) && (bool)value;
        }

        public bool GetBool(string name)
        {
            return GetBool(StringToHash(name));
        }

        public void SetBool(int id, bool value)
        {
            parameters[id] = value;
        }

        public void SetBool(string name, bool value)
        {
            SetBool(StringToHash(name), value);
        }

        public void SetFloat(int id, float value)
        {
            parameters[id] = value;
        }

        public void SetFloat(string name, float value)
        {
            SetFloat(StringToHash(name), value);
        }

        /// <summary>A trigger stays set, as no transition consumes it.</summary>
        public void SetTrigger(int id)
        {
            parameters[id] = true;
        }

        public void SetTrigger(string name)
        {
            SetTrigger(StringToHash(name));
        }
    }
}
