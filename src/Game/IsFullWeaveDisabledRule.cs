/*
 * Rule that is valid while the "fullWeaveEnabled" bool rule reads false, looked up through a
 * RuleService taken from the service locator.
 */
using Sticky.Utils.Injection;
using Sticky.Utils.NodeCore;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;

namespace Game
{
    public class IsFullWeaveDisabledRule : Rule, ILocatorInteractor
    {
        private RuleService ruleService;

        public override bool Valid
        {
            get
            {
                // RegisterLocator has to run before Valid is read, because ruleService stays null
                // until then.
                return !ruleService.GetBoolRule("fullWeaveEnabled", false).Value;
            }
        }

        public void RegisterLocator(IServiceLocator locator)
        {
            ruleService = locator.Get<RuleService>();
        }
    }
}
