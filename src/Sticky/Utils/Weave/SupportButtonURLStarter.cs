/*
 * Opens a support link when the button is submitted. The link comes from a serialized URL template
 * whose "user" parameter is filled in one of two ways. If a cached current user with a non-empty
 * full name exists, it gets the support-mail username with that user's ID set as "userId".
 * Otherwise it is set to an empty string. Awake must run first: it resolves the user service, puts
 * the mail icon into the button text and subscribes OnEvent to submit.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text.RegularExpressions;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;

namespace Sticky.Utils.Weave {
    public class SupportButtonURLStarter : MonoBehaviour {
        [SerializeField] private UIElement buttonElement;
        [SerializeField] protected Sprite mailIcon;
        [SerializeField] protected SerializedString urlToOpen;
        [SerializeField] protected SerializedString supportMailUsername;

        private WeaveUserService userService;

        private void Awake() {
            userService = GlobalServiceLocator.Instance.Get<WeaveUserService>();
            buttonElement.Get<UIElementTextSetting>("buttonText").SetImageVariable("mailicon", mailIcon, 2, 1);
            buttonElement.Get<StickyButton>().SubscribeToSubmit(OnEvent);
        }

        protected virtual void OnEvent() {
            if (userService.GetCachedCurrentUser() != null && !string.IsNullOrEmpty(userService.GetCachedCurrentUser().FullName)) {
                supportMailUsername.value.SetParameter("userId", userService.GetCachedCurrentUser().ID.ToString());
                urlToOpen.value.SetParameter("user", supportMailUsername.value);
            } else {
                urlToOpen.value.SetParameter("user", string.Empty);
            }

            string url = urlToOpen.value.Value;
            // Turns CRLF, lone CR, lone LF and the literal two-character sequence backslash-n into
            // %0A, the URL-encoded line feed, so "Hi\r\nThere" becomes "Hi%0AThere" before the URL
            // is opened.
            url = Regex.Replace(url, @"\r\n?|\n|\\n", "%0A");
            Application.OpenURL(url);
        }
    }
}
