using Sticky.Utils.NodeCore;
using Sticky.Utils.Services;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Plays the music of the moment its state names (Intro, Menu, Start, GameOver, Gachapon or
    /// Customization) through the MusicService as the state is entered.
    /// </summary>
    public class PlayMusicAction : Action
    {
        [SerializeField]
        private string music;

        public override void OnActivate()
        {
            MusicService musicService = GlobalServiceLocator.Instance.Get<MusicService>();
            switch (music)
            {
                case "Intro":
                    musicService.PlayIntroMusic();
                    break;
                case "Menu":
                    musicService.PlayMenuMusic();
                    break;
                case "Start":
                    musicService.PlayStartMusic();
                    break;
                case "GameOver":
                    musicService.PlayGameOverMusic();
                    break;
                case "Gachapon":
                    musicService.PlayGachaponMusic();
                    break;
                case "Customization":
                    musicService.PlayCustomizationMusic();
                    break;
                default:
                    Debug.LogError("[PlayMusicAction] No music named " + music);
                    break;
            }
        }
    }
}
