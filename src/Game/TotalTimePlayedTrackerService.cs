using Sticky.Utils.Services;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Counts the seconds the game has been played over all sessions; the count is saved whenever
    /// the game is paused or quit.
    /// </summary>
    public class TotalTimePlayedTrackerService : MonoBehaviour, IService
    {
        private const string TOTAL_TIME_PLAYED_KEY = "TotalTimePlayed";

        public float TotalTimePlayed { get; private set; }

        protected void Awake()
        {
            TotalTimePlayed = PlayerPrefs.GetFloat(TOTAL_TIME_PLAYED_KEY, 0f);
        }

        protected void Update()
        {
            TotalTimePlayed += Time.unscaledDeltaTime;
        }

        protected void OnApplicationPause(bool paused)
        {
            if (paused)
            {
                Save();
            }
        }

        protected void OnApplicationQuit()
        {
            Save();
        }

        private void Save()
        {
            PlayerPrefs.SetFloat(TOTAL_TIME_PLAYED_KEY, TotalTimePlayed);
            PlayerPrefs.Save();
        }
    }
}
