// Part of the stand-in for the Unity engine: a UI toggle; a click flips isOn when the toggle is active
// and interactable, and every change of isOn invokes onValueChanged. In an active ToggleGroup, turning
// one on turns the others off, and the last one on stays on.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        private bool isOnValue;
        private ToggleGroup groupValue;

        public UnityEvent<bool> onValueChanged { get; set; } = new UnityEvent<bool>();

        public bool isOn
        {
            get { return isOnValue; }
            set
            {
                if (isOnValue == value)
                {
                    return;
                }
                isOnValue = value;
                if (groupValue != null && isActiveAndEnabled && (isOnValue || !groupValue.AnyTogglesOn()))
                {
                    isOnValue = true;
                    groupValue.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(isOnValue);
            }
        }

        public ToggleGroup group
        {
            get { return groupValue; }
            set { SetToggleGroup(value, true); }
        }

        /// <summary>A toggle belongs to its group's list only while it is enabled.</summary>
        private void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
        {
            if (groupValue != null)
            {
                groupValue.toggles.Remove(this);
            }
            if (setMemberValue)
            {
                groupValue = newGroup;
            }
            if (newGroup != null && isActiveAndEnabled)
            {
                newGroup.toggles.Add(this);
                if (isOnValue)
                {
                    newGroup.NotifyToggleOn(this);
                }
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetToggleGroup(groupValue, false);
        }

        protected override void OnDisable()
        {
            SetToggleGroup(null, false);
            base.OnDisable();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && IsInteractable())
            {
                isOn = !isOn;
            }
        }

        internal override void ResetForClone(GameObject owner)
        {
            base.ResetForClone(owner);
            onValueChanged = new UnityEvent<bool>();
        }
    }
}
