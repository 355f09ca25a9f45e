using Sticky.Utils;
using Sticky.Utils.Data;
using Sticky.Utils.Weave;

namespace Game
{
    /// <summary>
    /// A tournament's configuration as the game shows it: its image, and its title with the
    /// tournament's meta data filled into the title's parameters.
    /// </summary>
    public class GameTournamentConfigData : TournamentConfigData
    {
        public GameTournamentConfigData(TournamentConfigData config) : base(null, config.Image)
        {
            tournamentConfigID = config.TournamentConfigID;
            title = config.Title;
        }

        public StringItem GetUpdatedTitle(IDataContainer metaData)
        {
            return StringItemParameters.SetFromMetaData(title.value, metaData);
        }
    }
}
