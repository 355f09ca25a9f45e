/*
 * Rule that is valid only when the user shown on the profile page has IsYou set to
 * UserBoolValue.FALSE.
 */
using Sticky.Utils.Injection;
using Sticky.Utils.NodeCore;
using Sticky.Utils.Services;
using Sticky.Utils.Users;
using WeaveUI;

namespace Game
{
    public class IsProfileScreenUserNotYouRule : Rule
    {
        public override bool Valid
        {
            get
            {
                return ProfilePageUI.ProfilePageUser.IsYou == UserBoolValue.FALSE;
            }
        }
    }
}
