/*
 * Sprite loop that plays only while isActive is set. Turning it off rests the image on the first
 * sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WeaveUI
{
    public class ToggleSpriteAnimator : SpriteAnimator
    {
        [SerializeField] protected bool isActive;

        protected override void UpdateSpriteAnimation()
        {
            if (isActive)
            {
                base.UpdateSpriteAnimation();
            }
        }

        public void SetActive(bool isActive)
        {
            this.isActive = isActive;
            
            if (!this.isActive)
            {
                // Turning the animation off shows sprites[0], which needs a non-empty array.
                image.overrideSprite = sprites[0];
            }
        }
    }
}
