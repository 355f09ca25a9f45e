using UnityEngine;

namespace Game
{
    /// <summary>
    /// The HUD's coin counter; a coin picked up glides to where it stands on the screen.
    /// </summary>
    public class CoinUpdaterV4 : MonoBehaviour
    {
        private static CoinUpdaterV4 current;

        protected void Awake()
        {
            current = this;
        }

        /// <summary>
        /// The counter's screen position, or the screen's corner when no counter is shown.
        /// </summary>
        public static Vector3 GetCoinPos()
        {
            return current != null ? current.transform.position : Vector3.zero;
        }
    }
}
