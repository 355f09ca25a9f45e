/*
 * Scales an avatar icon's target transforms every frame according to the icon's horizontal screen
 * distance from a fixed reference position, and on click asks the carousel to snap to this icon's
 * screen. Initialize must run before the first Update, since AnimateScale reads the camera and the
 * reference position that it stores.
 */
using Sticky.Utils;
using Sticky.Utils.Downloads;
using Sticky.Utils.Services;
using UnityEngine;
using UnityEngine.UI;

namespace WeaveUI {
    public class AvatarIcon : MonoBehaviour {
        [SerializeField] private StickyButton button = null;
        [SerializeField] private AnimationCurve animationCurve = null;
        [SerializeField] private RectTransform[] targets = null;

        private string url;
        public string URL {
            get {
                return url;
            }
        }
        private Vector3 contentParentScreenPos;
        private Camera uiCamera;
        private int screenIndex;
        private CarouselSnapLayout carouselSnapLayout;

        protected void Update() {
            AnimateScale();
        }

        /// <summary>
        /// Each call adds another click listener, so the same icon should be initialized once. The
        /// reference position is passed in rather than recomputed per icon.
        /// </summary>
        public void Initialize(string url, Camera uiCamera, Vector3 contentScreenPos, CarouselSnapLayout carouselSnapLayout, int screenIndex) {
            button.onClick.AddListener(OnIconClicked);
            this.url = url;
            this.uiCamera = uiCamera;
            this.contentParentScreenPos = contentScreenPos;
            this.screenIndex = screenIndex;
            this.carouselSnapLayout = carouselSnapLayout;
        }

        private void AnimateScale() {
            var currentPos = uiCamera.WorldToScreenPoint(transform.position);
            // Only the signed x offset in pixels feeds the curve. For example, an icon at screen x
            // 600 with the reference at x 500 evaluates the curve at 100, and one at x 400
            // evaluates it at -100. The curve alone decides whether both sides scale alike.
            var distanceFromScreenCenter = currentPos.x - contentParentScreenPos.x;
            var scaleToAnimate = animationCurve.Evaluate(distanceFromScreenCenter);

            // All three axes get the same value, so targets scale uniformly.
            foreach (RectTransform target in targets)
                target.localScale = new Vector3(scaleToAnimate, scaleToAnimate, scaleToAnimate);
        }

        private void OnIconClicked() {
            carouselSnapLayout.GoToScreen(screenIndex);
        }
    }
}
