/*
 * Edits the current user's first name and avatar URL and saves them to the server. Awake snapshots
 * the cached user's ID, first name and avatar URL as both the current and the old values.
 * SetUsername and SetAvatarURL change only the current values. Saving shows a loader, locks the
 * button and calls UpdateWeaveUserProfile. On success it posts a change message for each value
 * that differs from the snapshot, raises profileOnWeaveSuccessfullyUpdatedEvent and dispatches
 * eventOnSuccess. On failure it shows an error dialog that retries when the error is resolved.
 */
using UnityEngine;
using System;
using Sticky.Utils.Services;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Weave;
using Sticky.Utils.Users;
using Sticky.Utils.Injection;
using Sticky.Utils.Weave.FeedServer;
using Sticky.Utils.ErrorHandling;
using UnityEngine.UI;

namespace WeaveUI {
    public class SaveUserProfileChanges : MonoBehaviour, ICommunicant {
        public event Action profileOnWeaveSuccessfullyUpdatedEvent;

        [SerializeField] private UIElement saveChangesUIElement;
        [TypeDropdown(typeof(FlowEvent))] [SerializeField] protected SerializedType eventOnSuccess;
        
        private IEventDispatcher communicationChannel;
        private WeaveUserService weaveUserService;
        private WeaveSocialPostService weaveSocialPostService;
        private WeaveRequestFeedbackHelper feedbackHelper;
        private IUser user;
        /// <summary>
        /// True from AttemptUpdateProfile until the completion callback; while set, Update stops
        /// recomputing the button, so it stays disabled for the whole request.
        /// </summary>
        private bool isUpdatePending;

        private string username;
        /// <summary>
        /// oldUsername and oldURL are only assigned in Awake, so every later save in this instance
        /// compares against the values the user had when the screen woke.
        /// </summary>
        private string oldUsername;
        private string userId;

        private string url;
        private string oldURL;

        public string URL => url;

        private StickyButton saveChangesButton {
            get {
                return saveChangesUIElement.Get<StickyButton>("button");
            }
        }

        protected void Awake() {
            feedbackHelper = GlobalServiceLocator.Instance.Get<WeaveRequestFeedbackHelperFactory>().Construct("WEAVE_SOCIAL");
            weaveSocialPostService = GlobalServiceLocator.Instance.Get<WeaveSocialPostService>();
            weaveUserService = GlobalServiceLocator.Instance.Get<WeaveUserService>();
            user = weaveUserService.GetCachedCurrentUser();

            userId = user.ID;
            username = user.FirstName;
            oldUsername = user.FirstName;
            url = user.AvatarURL;
            oldURL = user.AvatarURL;
            
            SetSaveButtonEnabled();

            saveChangesButton.onClick.AddListener(() => AttemptUpdateProfile());
        }

        /// <summary>
        /// SetUsername and SetAvatarURL do not touch the button, so its enabled state is recomputed
        /// every frame while no update request is pending.
        /// </summary>
        protected void Update() {
            if(!isUpdatePending) {
                SetSaveButtonEnabled();
            }
        }

        public void SetUsername(string username) {
            this.username = username;
        }

        public void SetAvatarURL(string url) {
            this.url = url;
        }

        /// <summary>
        /// Requires a non-empty url in both branches. With one, the button is enabled if the url
        /// differs from the cached avatar URL, or if the name differs from the cached first name
        /// and passes IsValidUsername. With an empty url it stays disabled even when only the name
        /// changed.
        /// </summary>
        private void SetSaveButtonEnabled() {
            saveChangesButton.interactable = (!String.IsNullOrEmpty(url) && weaveUserService.GetCachedCurrentUser().AvatarURL != url)
            || (!String.IsNullOrEmpty(url) && weaveUserService.GetCachedCurrentUser().FirstName != username && WeaveInputValidation.IsValidUsername(username));
        }

        private void AttemptUpdateProfile() {
            feedbackHelper.ShowLoader();
            isUpdatePending = true;
            // Disabling here, before the request starts, keeps a second tap from sending a second
            // update while the first is in flight.
            saveChangesButton.interactable = false;

            weaveUserService.UpdateWeaveUserProfile(username, url, OnUpdateWeaveUserProfileCompleted);
        }

        private void OnUpdateWeaveUserProfileCompleted(bool success, RequestError error, IUser user) {
            feedbackHelper.HideLoader();
            isUpdatePending = false;

            if(success) {
                saveChangesButton.interactable = true;

                if(oldUsername != username) {
                    // The change-message requests are sent without waiting; their callbacks ignore
                    // the result, so a failed message does not affect the save outcome.
                    weaveSocialPostService.SendChangedUsernameMessage(userId, oldUsername, username, (bool success1, RequestError error1, PostData post1) => {});
                }

                if(oldURL != url) {
                     weaveSocialPostService.SendChangedProfilePictureMessage(url, (bool success2, RequestError error2, PostData post2) => {});
                }

                if(profileOnWeaveSuccessfullyUpdatedEvent != null) {
                    profileOnWeaveSuccessfullyUpdatedEvent();
                }

                InvokeEvent(eventOnSuccess);
            } else {
                feedbackHelper.ShowErrorDialog(error, (bool errorResolved, Sticky.Utils.NodeRuntime.LayerActivator layer) => {
                    if (errorResolved) {
                        // A resolved error reruns the whole save with the current username and
                        // url, including the loader and the button lock.
                        AttemptUpdateProfile();
                    }
                });
            }
        }

        public void RegisterCommunicationChannel(IEventDispatcher communicationChannel) {
            this.communicationChannel = communicationChannel;
        }

        protected void InvokeEvent(SerializedType evt) {
            // With no channel registered, the success event is dropped and the method returns
            // quietly.
            if(communicationChannel == null) { return; }

            // The dispatched object is built from the serialized type's full name, so the chosen
            // FlowEvent type needs to be instantiable that way.
            communicationChannel.Invoke(evt, Reflect.Instantiate(evt.FullName));
        }
    }
}
