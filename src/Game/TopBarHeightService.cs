/*
 * Stores the top bar height as a fraction of the screen and reports it in pixels. For example, 0.1
 * on a 1920-pixel-high screen gives 192.
 */
using Sticky.Utils;
using Sticky.Utils.Injection;
using Sticky.Utils.Score;
using UnityEngine;
using Sticky.Utils.Services;

namespace Game
{
    public class TopBarHeightService : IService
    {
        private float height;
        public float Height { get{ return Screen.height * height; } }

        public TopBarHeightService()
        {
        }

        public void SetBarHeight(float height)
        {
            this.height = height;
        }
    }
}
