/*
 * Builds the avatar picker. Awake creates one AvatarIcon for each selectable URL in the
 * ImageURLContainer, adds it to the carousel, starts its image download, and then snaps at once to
 * the icon whose URL matches the current user's cached avatar. Each frame it compares its
 * remembered index with the carousel's current screen and, when they differ, passes the focused
 * icon's URL to SaveUserProfileChanges. avatarIcons is filled with the same counter that is passed
 * as the screen index, so list positions and carousel screens line up.
 */
using Sticky.Utils;
using Sticky.Utils.Downloads;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace WeaveUI {
    /// <summary>
    /// This class is used to show all the different avatar images you can pick
    /// They are all fly-weight in a carousel view
    /// </summary>
    [RequireComponent(typeof(SaveUserProfileChanges))]
    public class EditProfilePicture : MonoBehaviour {
        [SerializeField] private CarouselSnapLayout carouselSnapLayout = null;
        [SerializeField] private GameObject avatarIconPrefab = null;
        [SerializeField] private Camera uiCamera = null;
        [SerializeField] private GameObject avatarItemContent = null;

        private List<GameObject> avatarIcons = new List<GameObject>();
        private AvatarImageDownloadService avatarImageDownloadService;
        private ImageURLContainer imageURLContainer;
        private SaveUserProfileChanges saveUserProfileChanges;
        private WeaveUserService weaveUserService;
        private Vector3 avatarItemContentScreenPosition;
        private int currentAvatarInFocus;

        protected void Awake() {
            weaveUserService = GlobalServiceLocator.Instance.Get<WeaveUserService>();
            avatarImageDownloadService = GlobalServiceLocator.Instance.Get<AvatarImageDownloadService>();
            imageURLContainer = GlobalServiceLocator.Instance.Get<ImageURLContainer>();
            saveUserProfileChanges = GetComponent<SaveUserProfileChanges>();
            // Sampled once, before any icon exists, so every icon scales against this one fixed
            // screen position.
            avatarItemContentScreenPosition = uiCamera.WorldToScreenPoint(avatarItemContent.transform.position);


            var url = weaveUserService.GetCachedCurrentUser().AvatarURL;

            // i counts only selectable entries, so skipped entries leave no gap between list index
            // and screen index. If no URL matches, selectedAvatar stays 0 and the first icon is
            // shown.
            int i = 0;
            int selectedAvatar = 0;
            foreach (ImageURLContainer.ImageURLData data in imageURLContainer.ImageUrls) {
                if (!data.CanBeSelected) continue;
                if (url == data.URL) {
                    selectedAvatar = i;
                }
                CreateAvatarUIGameObject(data.URL, i);
                i++;
            }

            carouselSnapLayout.GoToScreenInstant(selectedAvatar);
        }

        protected void Update() {
            // currentAvatarInFocus starts at 0, so when the carousel opens on screen 0 no URL is
            // saved until the focus moves.
            if (currentAvatarInFocus != carouselSnapLayout.CurrentScreen()) {
                currentAvatarInFocus = carouselSnapLayout.CurrentPage;
                saveUserProfileChanges.SetAvatarURL(avatarIcons[currentAvatarInFocus].GetComponent<AvatarIcon>().URL);
            }
        }

        private void CreateAvatarUIGameObject(string url, int screenIndex) {
            var instance = Instantiate(avatarIconPrefab);
            carouselSnapLayout.AddChild(instance);
            avatarIcons.Add(instance);
            instance.GetComponent<AvatarIcon>().Initialize(url, uiCamera, avatarItemContentScreenPosition, carouselSnapLayout, screenIndex);
            avatarImageDownloadService.LoadAvatar(instance.GetComponent<Image>(), url);
        }
    }
}
