/*
 * Rule that is valid while the progression service reports at least one available level-up; the
 * service is fetched from the global locator on every read of Valid.
 */
using Sticky.Utils.NodeCore;
using Sticky.Utils.Services;

namespace Game
{
    public class CanLevelUpRule : Rule
    {

        public override string DisplayName
        {
            get
            {
                return "Can level up";
            }
        }

        public override bool Valid
        {
            get
            {
                return GlobalServiceLocator.Instance.Get<ProgressionService>().NumLevelUpsAvailable > 0;
            }
        }

    }
}
