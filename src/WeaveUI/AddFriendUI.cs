using UnityEngine;
using UnityEngine.UI;
using Sticky.Utils.Users;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using Sticky.Utils.UIElements;
using Sticky.Utils;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.NodeRuntime;

namespace WeaveUI
{
	/// <summary>
	/// A UI element to add friends by weaveName or Email.
	/// </summary>
	public class AddFriendUI : MonoBehaviour
	{
		[SerializeField] UIElement userNameTextElement;
		[SerializeField] UIElement plusButtonElement;
		[SerializeField] UIElement errorFeedbackTextElement;

		/// <summary>
		/// A popup than will be shown after the user has been invited.
		/// </summary>
		[SerializeField] UIElement userInvitedTextElement;

		/// <summary>
		/// The text to show when there is no weaveUser.
		/// </summary>
		[SerializeField] SerializedString userNotFoundErrorText;

		/// <summary>
		/// The text to show when trying to add yourself as a weaveFriend.
		/// </summary>
		[SerializeField] SerializedString cannotAddSelfErrorText;

		/// <summary>
		/// The text to show if this weaveUser is already a friend.
		/// </summary>
		[SerializeField] SerializedString alreadyFriendsErrorText;

		/// <summary>
		/// The text to show if a request has already been sent to this weaveUser.
		/// </summary>
		[SerializeField] SerializedString pendingRequestErrorText;

		WeaveUserService userService;
		FriendsService friendsService;
		WeaveRequestFeedbackHelper feedbackHelper;
		string lastUsernameEntry = string.Empty;
		
		/// <summary>
		/// Occurs when new friend request added.
		/// </summary>
		public event System.Action<FriendRequest> NewFriendRequestAddedEvent = delegate {};

		UIElementInputSetting userNameText { get { return this.userNameTextElement.Get<UIElementInputSetting>(); } }
		StickyButton plusButton { get { return this.plusButtonElement.Get<StickyButton>(); } }
		UIElementTextSetting errorFeedbackText { get { return this.errorFeedbackTextElement.Get<UIElementTextSetting>(); } }
		
		/// <summary>
		/// Both feedback texts start hidden so only the result of a request ever shows them.
		/// </summary>
		protected void Awake()
		{
			userInvitedTextElement.gameObject.SetActive(false);
			errorFeedbackTextElement.gameObject.SetActive(false);
			feedbackHelper = GlobalServiceLocator.Instance.Get<WeaveRequestFeedbackHelperFactory>().Construct("WEAVE_SOCIAL");
			friendsService = GlobalServiceLocator.Instance.Get<FriendsService>();
			userService = GlobalServiceLocator.Instance.Get<WeaveUserService>();
			plusButton.onClick.AddListener(OnAPlusButtonClickedEvent);
		}

		protected void Update()
		{
			// The plus button is only clickable while the input holds text.
			plusButton.interactable = !string.IsNullOrEmpty(userNameText.GetInputField().text);

			// Any edit to the input hides an earlier error, since it no longer matches what is
			// typed.
			if (lastUsernameEntry != userNameText.GetInputField().text)
			{
				lastUsernameEntry = userNameText.GetInputField().text;
				errorFeedbackTextElement.gameObject.SetActive(false);
			}

			// Any left click dismisses the invited message before its timer runs out.
			if (Input.GetMouseButtonDown(0))
			{
				userInvitedTextElement.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Called when the plusButton gets clicked.
		/// </summary>
		void OnAPlusButtonClickedEvent()
		{
			AttemptAddFriend();
		}

		/// <summary>
		/// Checks locally cached users first to give an instant error; anything not settled here
		/// goes to the server.
		/// </summary>
		void AttemptAddFriend()
		{
			errorFeedbackTextElement.gameObject.SetActive(false);

			string usernameOrEmail = userNameText.GetInputField().text;
			IUser cachedUser = null;

			//If the result will be found in a weaveUser list already loaded, we can sort for immediate success or failure messages.
			if (WeaveInputValidation.IsValidUsername(usernameOrEmail))
			{
				cachedUser = userService.GetCachedUserByName(usernameOrEmail);
			}
			else if (WeaveInputValidation.IsValidEmail(usernameOrEmail))
			{
				cachedUser = userService.GetCachedUserByEmail(usernameOrEmail);
			}

			// If a weaveUser was already found, See if it could be some immediate failure cases to check.
			if (cachedUser != null)
			{
				//If the cachedWeaveUser is a friend, show that error.
				if (cachedUser.IsFriend == UserBoolValue.TRUE)
				{
					errorFeedbackText.SetData(alreadyFriendsErrorText);
					errorFeedbackTextElement.gameObject.SetActive(true);
					return;
				}

				//If the weaveUser is trying to add themselves.
				if (cachedUser.IsYou == UserBoolValue.TRUE)
				{
					errorFeedbackText.SetData(cannotAddSelfErrorText);
					errorFeedbackTextElement.gameObject.SetActive(true);
					return;
				}
			}

			//If the request could not be resolved locally, we need to ask the server to try to resolve it.
			feedbackHelper.ShowLoader();
			// The first argument is left empty, so the friend is looked up only by the typed name
			// or e-mail.
			friendsService.AddFriend(string.Empty, usernameOrEmail, AddFriendHandler);
		}

		void AddFriendHandler(bool success, IUser user, RequestError error, FriendRequest newFriendRequest)
		{
			feedbackHelper.HideLoader();

			if (success)
			{
				// Stops an earlier invited-message timer so a second success restarts the ten
				// seconds instead of being hidden early.
				StopAllCoroutines();
				StartCoroutine(ShowUserInvitedSuccesText());
				userNameText.GetInputField().text = string.Empty;
				NewFriendRequestAddedEvent(newFriendRequest);
				return;
			}

			// Server reports "INVALID_INPUT" for an unknown user and "INVALID_STATE" for a request
			// already pending; both get an inline message instead of a dialog.
			if (error.ErrorType == "INVALID_INPUT")
			{
				errorFeedbackText.SetData(userNotFoundErrorText);
				errorFeedbackTextElement.gameObject.SetActive(true);
			}
			else if (error.ErrorType == "INVALID_STATE")
			{
				errorFeedbackText.SetData(pendingRequestErrorText);
				errorFeedbackTextElement.gameObject.SetActive(true);
			}
			else
			{
				//If the cause was not due to INVALID_INPUT (an error that we have a UI response for) then try to resolve it.
				feedbackHelper.ShowErrorDialog(error, delegate(bool errorResolved, LayerActivator layer)
				{
					//If the error was resolved, try to add the friend again.
					if (errorResolved)
					{
						// Retries with whatever text is in the input at that moment.
						AttemptAddFriend();
					}
				});
			}
		}

		System.Collections.IEnumerator ShowUserInvitedSuccesText()
		{
			//Show the message once.
			yield return null;

			if (userInvitedTextElement != null)
			{
				userInvitedTextElement.gameObject.SetActive(true);
			}

			//Wait for some seconds
			var timer = new Timer(10f);

			// Loops each frame while the timer is still running.
			while (timer)
			{
				yield return null;
			}

			//Disable the message after a set time
			if (userInvitedTextElement != null)
			{
				userInvitedTextElement.gameObject.SetActive(false);
			}
		}
	}
}
