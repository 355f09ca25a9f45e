// Part of the stand-in for the Unity engine: a UI image; holds its sprite, draws nothing.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        private Sprite overrideSpriteValue;

        public Sprite sprite { get; set; }

        /// <summary>The sprite shown: the override if one is set, else the sprite.</summary>
        public Sprite overrideSprite
        {
            get { return overrideSpriteValue != null ? overrideSpriteValue : sprite; }
            set { overrideSpriteValue = value; }
        }
    }
}
