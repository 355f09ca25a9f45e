/*
 * Scrolls a horizontal content strip back and forth when it is wider than this object's own rect.
 * Update starts one looping coroutine the first time the content overflows; isrunning is never
 * cleared, so it starts at most once per component. After 1.5 seconds of real time the content
 * moves to its end, waits 3 seconds, moves back to zero and waits again, until OnDestroy sets
 * hasBeenDestroyed. The move time grows with the number of items that do not fit.
 */
using System.Collections;
using Sticky.Utils;
using UnityEngine;

namespace Game
{
    public class AutomaticScrollViewerUI : MonoBehaviour
    {
        [SerializeField]
        private RectTransform content;
        [SerializeField]
        private AnimationCurve moveCurve;

        private const float moveTimePerItem = 1f;
        private const float waitTimeBeforeMove = 3f;

        private bool isrunning;
        private bool hasBeenDestroyed;

        private int activeChildCount
        {
            get
            {
                int amt = 0;
                foreach (RectTransform t in content)
                {
                    if (t.gameObject.activeSelf)
                        amt++;
                }
                return amt;
            }
        }

        private bool needsToScroll
        {
            get
            {
                bool result = false;
                RectTransform t = this.transform as RectTransform;
                var rect = content.rect;
                if (rect.width > t.rect.width)
                    result = true;
                return result;
            }
        }

        /// <summary>
        /// Average width per active child, rounded up; content 1000 wide with 4 active children
        /// gives 250, so itemsInContent is 4, and a viewport 600 wide fits CeilToInt(2.4) = 3.
        /// </summary>
        private int itemWidth => Mathf.CeilToInt(content.rect.width / this.activeChildCount);

        private int itemsInContent => Mathf.CeilToInt(content.rect.width / this.itemWidth);

        private int itemsFittingInSpace
        {
            get
            {
                RectTransform t = this.transform as RectTransform;
                return Mathf.CeilToInt(t.rect.width / this.itemWidth);
            }
        }

        protected void Update()
        {
            if (!isrunning && this.needsToScroll)
            {
                isrunning = true;
                StartCoroutine(StartMoving());
            }
        }

        protected void OnDestroy()
        {
            if (this.needsToScroll)
            {
                StopCoroutine(StartMoving());
            }
            hasBeenDestroyed = true;
        }

        private IEnumerator StartMoving()
        {
            yield return new WaitForSecondsRealtime(1.5f);
            while (!hasBeenDestroyed)
            {
                yield return Move(false);
                yield return new WaitForSecondsRealtime(waitTimeBeforeMove);
                yield return Move(true);
                yield return new WaitForSecondsRealtime(waitTimeBeforeMove);
            }
        }

        private IEnumerator Move(bool back)
        {
            yield return new WaitForEndOfFrame();

            // A forward move always starts from zero, a backward move from wherever the content is
            // now.
            Vector2 _from = back ? content.anchoredPosition : Vector2.zero;
            // Target x for the example above, starting at 0: 0 - 250 × (4 - 3) = -250, with y
            // unchanged.
            Vector2 _to = back ? Vector2.zero : new Vector2((-content.anchoredPosition.x) - (content.rect.width / this.activeChildCount) * (this.activeChildCount - this.itemsFittingInSpace), content.anchoredPosition.y);

            // One second per overflowing item, so 1 × (4 - 3) = 1 second in the example.
            Timer timer = new Timer(moveTimePerItem * (this.itemsInContent - this.itemsFittingInSpace), true);
            while (timer)
            {
                // Checked every frame so the tween stops writing to content once the component is
                // being destroyed.
                if (hasBeenDestroyed)
                {
                    break;
                }
                content.anchoredPosition = Vector2.Lerp(_from, _to, this.moveCurve.Evaluate(timer.progress));
                yield return null;
            }
            yield break;
        }
    }
}
