// Part of the stand-in for the Unity engine: a UI text field; holds its text, shows it in its text
// component (if it has one), and every change of the text invokes onValueChanged. No keyboard opens.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IPointerClickHandler
    {
        private string textValue = string.Empty;

        public UnityEvent<string> onValueChanged { get; set; } = new UnityEvent<string>();

        public bool readOnly { get; set; }

        /// <summary>The text that shows what is typed.</summary>
        public Text textComponent { get; set; }

        public string text
        {
            get { return textValue; }
            set
            {
                value = value ?? string.Empty;
                if (textValue == value)
                {
                    return;
                }
                textValue = value;
                if (textComponent != null)
                {
                    textComponent.text = textValue;
                }
                onValueChanged.Invoke(textValue);
            }
        }

        /// <summary>In Unity this starts editing with the device's keyboard; there is none here.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
        }

        internal override void ResetForClone(GameObject owner)
        {
            base.ResetForClone(owner);
            onValueChanged = new UnityEvent<string>();
        }
    }
}
