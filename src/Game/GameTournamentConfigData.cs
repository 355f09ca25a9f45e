using Sticky.Utils;
using Sticky.Utils.Data;
using Sticky.Utils.Weave;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// A tournament's configuration as the game shows it: its image, and its title with the
    /// tournament's meta data filled into the title's parameters.
    /// </summary>
    public class GameTournamentConfigData
    {
        private readonly TournamentConfigData config;

        public GameTournamentConfigData(TournamentConfigData config)
        {
            this.config = config;
        }

        public Sprite Image { get { return config.Image; } }

        public SerializedString Title { get { return config.Title; } }

        public StringItem GetUpdatedTitle(IDataContainer metaData)
        {
            return StringItemParameters.SetFromMetaData(config.Title.value, metaData);
        }
    }
}
