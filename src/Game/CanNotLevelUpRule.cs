/*
 * Complement of CanLevelUpRule: valid when the available level-up count is zero or below, so for
 * any one count exactly one of the two rules holds.
 */
using Sticky.Utils.NodeCore;
using Sticky.Utils.Services;

namespace Game
{
    public class CanNotLevelUpRule : Rule
    {

        public override string DisplayName
        {
            get
            {
                return "Can NOT level up";
            }
        }

        public override bool Valid
        {
            get
            {
                return GlobalServiceLocator.Instance.Get<ProgressionService>().NumLevelUpsAvailable <= 0;
            }
        }

    }
}
