/*
 * Shows one post, its comment list and a comment input. The post comes from a static history:
 * setting CurrentPost pushes an entry, reading it returns the last entry, and the back button pops
 * it. CurrentPost must therefore be set before this view wakes, or Awake loads nothing. LoadPost
 * spawns the post view, then Refresh clears the comment rows and requests reactions; the response
 * replaces the top history entry and spawns or updates a row per non-like reaction. Posting locks
 * the input until FeedService answers, then updates the post view and adds the new comment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sticky.Utils;
using Sticky.Utils.Weave;
using Sticky.Utils.Injection;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Weave.FeedServer;
using Sticky.Utils.NodeRuntime;

namespace WeaveUI {
    public class SingleFeedItemViewUI : MonoBehaviour, ICommunicant, IActivatorInteractor {
        [SerializeField] private RectTransform canvasRect;
        [SerializeField] private RectTransform root;
        [SerializeField] private ScrollRect scrollRect;
        [SerializeField] private RectTransform listRoot;
        [SerializeField] private PostPrefabLibrary postLibrary;
        [SerializeField] private GameObject commentPrefab;
        [SerializeField] private UIElement inputField;
        [SerializeField] private UIElement postElement;
        [SerializeField] private RefreshSpriteAnimator commentsFeedSpriteAnimator;
        [SerializeField] private ToggleSpriteAnimator sendButtonSpriteAnimator;
        [SerializeField] private UIElement backElement;

        private InputField postTextInput {
            get {
                return inputField.Get<Sticky.Utils.UIElements.UIElementInputSetting>("input").GetInputField();
            }
        }

        private StickyButton postButton {
            get {
                return postElement.Get<StickyButton>();
            }
        }

        private StickyButton backButton {
            get {
                return backElement.Get<StickyButton>();
            }
        }

        private WeaveSocialPostService weaveSocialPostService;
        private FeedService feedService;
        private PostListItemView postListItemView;
        /// <summary>
        /// Rows are keyed by reaction ID, so a refreshed reaction or a just-posted comment that
        /// already has a row is updated through Aggregate instead of being spawned twice.
        /// </summary>
        private Dictionary<int, CommentListItemViewUI> spawnedComments = new Dictionary<int, CommentListItemViewUI>();

        /// <summary>
        /// Returns null when the history is empty. The setter appends rather than replaces: opening
        /// post A and then post B from it gives [A, B] with B current, and going back leaves [A]
        /// with A current.
        /// </summary>
        public static PostData CurrentPost {
            get {
                if(SinglePostPostHistory.Count <= 0) { return null; }

                return SinglePostPostHistory[SinglePostPostHistory.Count -1];
            }
            set {
                SinglePostPostHistory.Add(value);
            }
        }

        /// <summary>
        /// Static, so the stack is shared by every instance of this view and outlives any single
        /// screen.
        /// </summary>
        private static List<PostData> SinglePostPostHistory = new List<PostData>();

        private IEventDispatcher communicationChannel;
        private LayerActivator layerActivator;

        protected void Awake() {
            // Removing before adding keeps Refresh attached at most once from this instance;
            // OnDestroy removes it again.
            commentsFeedSpriteAnimator.RefreshEvent -= Refresh;
            commentsFeedSpriteAnimator.RefreshEvent += Refresh;

            feedService = Sticky.Utils.Services.GlobalServiceLocator.Instance.Get<FeedService>();
            weaveSocialPostService = Sticky.Utils.Services.GlobalServiceLocator.Instance.Get<WeaveSocialPostService>();

            postButton.onClick.AddListener(OnPostButtonClicked);
            backButton.onClick.AddListener(OnBackButtonClicked);

            // Both buttons are already hooked at this point, so with no current post the screen
            // still reacts to back and post taps.
            if(CurrentPost == null) { return; }

            LoadPost();
        }

        protected void Update() {
            if(TouchScreenKeyboard.visible) {
                // A ScrollRect vertical position of 0 is the bottom, so the list is pinned to its
                // newest end while the keyboard is up.
                scrollRect.verticalNormalizedPosition = 0;
            }

            float heightPercentage = TouchScreenKeyboardExtensions.HeightPercentage();

            if(heightPercentage > 0) {
                // Lifts the root's bottom edge by the keyboard's share of the canvas height; a
                // canvas 1920 high with a fraction of 0.4 gives an offset of 768.
                root.offsetMin = new Vector2(root.offsetMin.x, (canvasRect.rect.height * heightPercentage));
            } else {
                root.offsetMin = new Vector2(root.offsetMin.x, 0);
            }

            // Any text enables the button; whether the text is a valid comment is only checked on
            // click.
            if(postTextInput.text.Length > 0) {
                postButton.EnableInteraction();
            } else {
                postButton.DisableInteraction();
            }
        }

        protected void OnDestroy() {
            commentsFeedSpriteAnimator.RefreshEvent -= Refresh;
        }

        public void RegisterCommunicationChannel(IEventDispatcher communicationChannel) {
            this.communicationChannel = communicationChannel;
        }

        public void RegisterActivator(LayerActivator activator) {
            layerActivator = activator;
        }

        private void Refresh() {
            // All rows are destroyed before the request, so the list stays empty until a
            // successful response rebuilds it.
            Clear();

            feedService.RetrieveReactions(CurrentPost.ID, OnReactionsReceived);
        }

        private void Clear() {
            foreach(int reactionID in spawnedComments.Keys) {
                // Destroy is deferred by Unity, and the loop never changes the dictionary itself;
                // the entries are dropped together afterwards.
                Destroy(spawnedComments[reactionID].gameObject);
            }

            spawnedComments.Clear();
        }

        private void OnPostButtonClicked() {
            String postMessage = postTextInput.text;

            // An invalid comment is ignored with no feedback and the input stays editable.
            if(WeaveInputValidation.IsValidComment(postMessage)) {
                sendButtonSpriteAnimator.SetActive(true);
                postButton.gameObject.SetActive(false);
                // The input and button stay locked until OnCommentPosted restores them, whether or
                // not the post succeeds.
                postTextInput.readOnly = true;

                feedService.PostComment(CurrentPost.ID, postMessage, OnCommentPosted);
            }
        }

        private void OnBackButtonClicked() {
            // Pops the current post, so the history must hold at least one entry when back is
            // pressed.
            SinglePostPostHistory.RemoveAt(SinglePostPostHistory.Count -1);

            if (layerActivator.PreviousState.Name == "Feed (don't rename)"
            || layerActivator.PreviousState.Name == "Tab 3 - Player Profile (don't rename)"
            || layerActivator.PreviousState.Name == "Profile (don't rename)"
            || layerActivator.PreviousState.Name == "Clear State -> Tab 3 (don't rename)"
            || layerActivator.PreviousState.Name == "Clear state -> Profile (don't rename)") {
                // Tells the feed to reuse its cached data when going back to one of these named
                // states instead of reloading.
                FeedUI.ShouldUseCachedData = true;
            }

            layerActivator.GoBack();
        }

        private void OnCommentPosted(bool success, RequestError error, PostData postData, ReactionData reactionData) {
            postTextInput.readOnly = false;
            postButton.gameObject.SetActive(true);
            sendButtonSpriteAnimator.SetActive(false);

            if (success) {
                // The returned post replaces the top history entry only if it is still the one
                // shown, matched by ID.
                if(postData != null && postData.ID == CurrentPost.ID) {
                    SinglePostPostHistory[SinglePostPostHistory.Count -1] = postData;
                    postListItemView.Aggregate(postData);
                }

                // Notifies with the post author's trimmed first name; the callback is empty, so
                // the outcome is ignored.
                weaveSocialPostService.SendCommentedOnPost(CurrentPost.ID, CurrentPost.User.FirstName.Trim(), OnPostCommentedPosted);

                // Likes never get a row here, and a null reaction leaves nothing to show.
                if(reactionData == null || reactionData.Type == ReactionType.LIKE) { return; }

                if(spawnedComments.ContainsKey(reactionData.ID)) {
                    spawnedComments[reactionData.ID].Aggregate(reactionData);
                } else {
                    GameObject obj = SpawnComment();
                    var item = obj.GetComponent<CommentListItemViewUI>();
                    item.RegisterCommunicationChannel(communicationChannel);
                    item.Initialize(reactionData);

                    spawnedComments.Add(reactionData.ID, item);
                }

                // Clearing the text makes Update disable the post button on the next frame.
                postTextInput.text = String.Empty;
            }
        }

        private void OnPostCommentedPosted(bool success, RequestError error, PostData post) {

        }

        private void LoadPost() {
            // The prefab is chosen by the post's action and parented under the same list root as
            // the comment rows.
            GameObject obj = Instantiate(postLibrary.GetPostPrefab(CurrentPost.Action), listRoot);
            obj.transform.Reset();

            postListItemView = obj.GetComponent<PostListItemView>();
            postListItemView.Initialize(CurrentPost);
            postListItemView.DisableComments();

            commentsFeedSpriteAnimator.StartRefresh(false);

            Refresh();
        }

        private void OnReactionsReceived(bool success, RequestError error, PostData postData) {
            // Fresh post data replaces the top history entry even when success is false.
            // RefreshComplete is called in every case, so the refresh indicator always stops.
            if(postData != null) {
                SinglePostPostHistory[SinglePostPostHistory.Count -1] = postData;
            }
            commentsFeedSpriteAnimator.RefreshComplete();

            if(success) {
                // Reads CurrentPost after the replacement above, so the reactions come from the
                // newest data when any was returned.
                foreach (KeyValuePair<int, ReactionData> reaction in CurrentPost.Reactions) {
                    if(reaction.Value.Type == ReactionType.LIKE) { continue; }

                    if(spawnedComments.ContainsKey(reaction.Key)) {
                        spawnedComments[reaction.Key].Aggregate(reaction.Value);
                    } else {
                        GameObject obj = SpawnComment();

                        var item = obj.GetComponent<CommentListItemViewUI>();
                        item.RegisterCommunicationChannel(communicationChannel);
                        item.Initialize(reaction.Value);

                        spawnedComments.Add(reaction.Key, item);
                    }
                }
            }
        }

        /// <summary>
        /// Spawns a comment row under listRoot; callers register the channel and initialize it.
        /// </summary>
        private GameObject SpawnComment() {
            GameObject obj = Instantiate(commentPrefab, listRoot);
            obj.transform.Reset();

            return obj;
        }
    }
}
