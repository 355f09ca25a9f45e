/*
 * A Unity log panel that appends lines to a Text and scrolls its ScrollRect. Each append starts a
 * coroutine that scrolls to the bottom after a short wait, and the clear button empties the text
 * and scrolls back to the top.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace Sticky.Utils.Weave {

    public class LogPane : MonoBehaviour {

        [SerializeField]
        private Text logText;
        [SerializeField]
        private Button clearButton;
        [SerializeField]
        private ScrollRect scrollRect;

        protected void Awake() {
            logText.text = string.Empty;
            clearButton.onClick.AddListener(OnClearButtonClickedEvent);
        }

        public void Append(string line) {
            logText.text += line + Environment.NewLine;
            // Every call starts its own coroutine, so rapid appends queue several scrolls, each
            // waiting the default 0.1 seconds.
            StartCoroutine(SetScrollPositionDelayed(0.0f));
        }

        public void Clear() {
            logText.text = string.Empty;
        }

        /// <summary>
        /// In a ScrollRect, 0 is the bottom and 1 is the top.
        /// </summary>
        private IEnumerator SetScrollPositionDelayed(float normalizedVerticalPosition, float secondsDelay = 0.1f) {
            yield return new WaitForSeconds(secondsDelay);
            scrollRect.verticalNormalizedPosition = normalizedVerticalPosition;
        }

        private void OnClearButtonClickedEvent() {
            Clear();
            StartCoroutine(SetScrollPositionDelayed(1.0f));
        }

    }
}
