/*
 * Loops the sprites array on an Image at 30 frames per second, driven by real time. Subclasses can
 * override UpdateSpriteAnimation to decide when the loop runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WeaveUI
{
    public class SpriteAnimator : MonoBehaviour
    {
        private const int FRAMES_PER_SECOND = 30;

        [SerializeField] protected Image image;
        [SerializeField] protected Sprite[] sprites = null;

        protected virtual void Update()
        {
            UpdateSpriteAnimation();
        }

        protected virtual void UpdateSpriteAnimation()
        {
            // Example: 2.5 s times 30 gives 75, and 75 % 10 sprites gives frame 5. Real time
            // ignores Time.timeScale. An empty array leaves no valid index.
            int spriteIndex = Mathf.FloorToInt(Time.realtimeSinceStartup * FRAMES_PER_SECOND % sprites.Length);
            image.overrideSprite = sprites[spriteIndex];
        }
    }
}
