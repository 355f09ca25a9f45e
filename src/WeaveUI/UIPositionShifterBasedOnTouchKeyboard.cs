/*
 * Each frame, lifts every listed RectTransform above the touch keyboard. The bottom offset is set
 * to the keyboard's height fraction times the canvas height. With forceHeight, the top offset gets
 * the same value, so the rect shifts instead of shrinking. When the fraction is 0 or less, the
 * bottom offset returns to 0, and the top offset does too when forceHeight is set.
 */
using UnityEngine;

namespace WeaveUI {
    public class UIPositionShifterBasedOnTouchKeyboard : MonoBehaviour {
        [SerializeField] private RectTransform canvasRect;
        [SerializeField] private RectTransform[] uiObjects;
        [SerializeField] private bool forceHeight;

        protected void Update() {
           UpdateLoginButtonPosition();
        }

        private void UpdateLoginButtonPosition() {
            for (int i = 0; i < uiObjects.Length; i++) {
                RectTransform rect = uiObjects[i];
                float heightPercentage = TouchScreenKeyboardExtensions.HeightPercentage();

                if (heightPercentage > 0) {
                    float heightPercent = (canvasRect.rect.height * heightPercentage);

                    rect.offsetMin = new Vector2(rect.offsetMin.x, heightPercent);
                    rect.offsetMax = new Vector2(rect.offsetMax.x, forceHeight ? heightPercent : rect.offsetMax.y);

                } else {
                    rect.offsetMin = new Vector2(rect.offsetMin.x, 0);
                    rect.offsetMax = new Vector2(rect.offsetMax.x, forceHeight ? 0 : rect.offsetMax.y);
                }
            }
        }
    }
}
