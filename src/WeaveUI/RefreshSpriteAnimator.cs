/*
 * Pull-to-refresh indicator. While the list is not refreshing, it maps the content's downward pull
 * to an icon frame and alpha. Releasing past the threshold snaps the content back and raises
 * RefreshEvent. FeedUI subscribes to that event and calls RefreshComplete once a response has been
 * handled.
 */
using UnityEngine;

namespace WeaveUI
{
    public class RefreshSpriteAnimator : SpriteAnimator
    {
        [SerializeField] private RectTransform listRoot;
        /// <summary>
        /// Pull distance at which progress reaches 1. Example: content y of -137.5 gives progress
        /// 0.5, and y of -300 gives about 1.09, which arms refresh on release.
        /// </summary>
        private const float REFRESH_MAX_POSITION = -275f;

        public delegate void RefreshHandler();
        public event RefreshHandler RefreshEvent;

        private bool isRefreshing = false;
        private bool refreshOnRelease = false;

        public void SetProgress(float progress)
        {
            // Mathf.Lerp clamps progress to 0 to 1, so the index stays in range. Example: with 10
            // sprites and progress 0.4, Lerp gives 3.6, which rounds to frame 4.
            int spriteIndex = Mathf.RoundToInt(Mathf.Lerp(0, sprites.Length - 1, progress));
            image.overrideSprite = sprites[spriteIndex];
            
            // Alpha takes the raw progress, so it can go past 1 or below 0.
            image.color = new Color(image.color.r, image.color.g, image.color.b, progress);
        }
        
        /// <summary>
        /// Sets the refreshing state, which freezes pull tracking and lets the looping animation
        /// run. The event is raised only when sentEvent is true and there is a subscriber.
        /// </summary>
        public void StartRefresh(bool sentEvent = false)
        {
            isRefreshing = true;
            if (RefreshEvent != null)
            {
                if (sentEvent)
                {
                    RefreshEvent();
                }
            }
        }

        public void RefreshComplete()
        {
            isRefreshing = false;
        }

        protected override void Update()
        {
            base.Update();
            CheckYPositionOfContentRect();

            // Mouse button 0 going up, after a pull beyond the threshold, triggers the refresh
            // unless one is already running.
            if (Input.GetMouseButtonUp(0) && refreshOnRelease && !isRefreshing)
            {
                listRoot.localPosition = new Vector3(listRoot.localPosition.x, 0, listRoot.localPosition.z);
                StartRefresh(true);
            }
        }

        protected override void UpdateSpriteAnimation()
        {
            // The looping frame animation runs only while refreshing; otherwise SetProgress
            // controls the frame.
            if (isRefreshing)
            {
                base.UpdateSpriteAnimation();
            }
        }

        private void CheckYPositionOfContentRect()
        {
            // While refreshing, progress and the release trigger are left unchanged.
            if (isRefreshing)
            {
               return;
            }

            float progress = listRoot.localPosition.y / REFRESH_MAX_POSITION;
            // Refresh is armed only when the pull goes strictly beyond REFRESH_MAX_POSITION.
            refreshOnRelease = progress > 1;
            SetProgress(progress);
        }
    }
}
