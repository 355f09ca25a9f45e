/*
 * In Start, adds a click listener to the button element's StickyButton that opens the serialized
 * url with Application.OpenURL.
 */
using UnityEngine;

namespace Game
{
    using Sticky.Utils;
    using UnityEngine.Events;

    public class OpenWebpageButton : MonoBehaviour
    {
        [SerializeField]
        private UIElement button;

        [SerializeField]
        private string url = "https://www.google.com";

        protected void Start()
        {
            this.button.Get<StickyButton>().onClick.AddListener(() =>
            {
                Application.OpenURL(this.url);
            });
        }
    }
}
