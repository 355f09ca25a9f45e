// Part of the stand-in for the Unity engine: a component that can be enabled and receives the
// script messages (Awake, OnEnable, Start, the updates, OnDisable, OnDestroy) by name.
namespace UnityEngine
{
    /// <summary>
    /// Drives the lifecycle messages through PlayerLoop: Activate sends Awake once, registering the
    /// component, then OnEnable if enabled. Disabling or Deactivate sends OnDisable only after an
    /// OnEnable. DestroyNow sends OnDisable, then OnDestroy only if awoken, then unregisters.
    /// </summary>
    public class Behaviour : Component
    {
        private bool enabledValue = true;
        internal bool awoken;
        internal bool started;
        internal bool onEnableSent;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value)
                {
                    return;
                }
                enabledValue = value;
                if (value)
                {
                    Activate();
                }
                else if (onEnableSent)
                {
                    onEnableSent = false;
                    OnBecameDisabled();
                    PlayerLoop.SendMessage(this, "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledValue && !destroyed && gameObject.activeInHierarchy; }
        }

        /// <summary>Awake on the first activation, then OnEnable when enabled.</summary>
        internal void Activate()
        {
            if (destroyed || !gameObject.activeInHierarchy)
            {
                return;
            }
            if (!awoken)
            {
                awoken = true;
                PlayerLoop.Register(this);
                PlayerLoop.SendMessage(this, "Awake");
            }
            if (enabledValue && !onEnableSent && !destroyed)
            {
                onEnableSent = true;
                PlayerLoop.SendMessage(this, "OnEnable");
            }
        }

        internal void Deactivate()
        {
            if (onEnableSent)
            {
                onEnableSent = false;
                OnBecameDisabled();
                PlayerLoop.SendMessage(this, "OnDisable");
            }
        }

        internal virtual void OnBecameDisabled()
        {
        }

        internal override void ResetForClone(GameObject owner)
        {
            base.ResetForClone(owner);
            awoken = false;
            started = false;
            onEnableSent = false;
        }

        internal override void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            Deactivate();
            if (awoken)
            {
                PlayerLoop.SendMessage(this, "OnDestroy");
            }
            PlayerLoop.Unregister(this);
            base.DestroyNow();
        }
    }
}
