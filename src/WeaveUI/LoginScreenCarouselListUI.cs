using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using UnityEngine;

namespace WeaveUI {

    /// <summary>
    ///     In some cases, some carousel items need to be removed from the list, if that has to be done we can
    ///     add them to the dontShowIfFullWeaveDisabled array, that way we will only remove them if the rule
    ///     fullWeaveEnabled is set to false
    /// </summary>
    public class LoginScreenCarouselListUI : CarouselListUI
    {

        [SerializeField]
        private GameObject[] dontShowIfFullWeaveDisabled;

        protected override void Awake()
        {
            // The rule defaults to false, so when it is missing the listed items are hidden.
            if (GlobalServiceLocator.Instance.Get<RuleService>().GetBoolRule("fullWeaveEnabled", false).Value)
            {
                base.Awake();
            }
            else
            {
                // Walking backwards keeps the remaining indices valid while items are removed.
                // Filtering must finish before base.Awake so the base only sees the reduced list.
                for (int i = CarouselList.Count - 1; i >= 0; i--)
                {
                    GameObject item = CarouselList[i];
                    if (ArrayExtensions.Contains(dontShowIfFullWeaveDisabled, item))
                    {
                        CarouselList.RemoveAt(i);
                    }
                }
                base.Awake();
            }
        }
    }
}
