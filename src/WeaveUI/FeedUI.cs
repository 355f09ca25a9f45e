/*
 * Shows the post feed for a screen. It requests posts with the current filter, rebuilds post views
 * from a prefab library, and handles pull-to-refresh through the sprite animator. A static cache
 * keyed by the activator's state name keeps the last feed data and scroll position, so a screen
 * can be redrawn from cache and scrolled back. RegisterActivator must run before OnDisable or a
 * successful response, because both read the activator's state names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sticky.Utils;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Injection;
using Sticky.Utils.NodeRuntime;
using Sticky.Utils.PlayerScripts;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using UnityEngine;
using UnityEngine.UI;

namespace WeaveUI
{
    public class FeedUI : MonoBehaviour, ICommunicant, IActivatorInteractor
    {
        [SerializeField] private RectTransform listRoot;
        [SerializeField] private ScrollRect listScrollRect;
        [SerializeField] private GameObject noPostsElement;
        [SerializeField] private GameObject errorElement;
        [SerializeField] private PostPrefabLibrary postLibrary;
        [SerializeField] private RefreshSpriteAnimator spriteAnimator;
        [SerializeField] private BiomechanicStateHandler biomechanicStateHandler;

        /// <summary>
        /// Read once, in RegisterActivator, and then reset to false, so setting it affects only the
        /// next activation.
        /// </summary>
        public static bool ShouldUseCachedData = false;

        private WeaveRequestFeedbackHelper feedbackHelper;
        private FeedService feedService;
        private FeedFilterService feedFilterService;
        private IEventDispatcher communicationChannel;
        private LayerActivator activator;

        private bool usingCachedData = false;

        /// <summary>
        /// Per-state cache entry holding the last successful feed and the normalized scroll
        /// position.
        /// </summary>
        private class FeedCache
        {
            public FeedData CachedFeedData;
            public float CachedVerticalPosition;
        }

        /// <summary>
        /// Static, so cached entries outlive each FeedUI instance and are shared by all of them.
        /// </summary>
        private static Dictionary<string, FeedCache> feedCache = new Dictionary<string, FeedCache>();

        private List<PostListItemView> postItems = new List<PostListItemView>();

        protected virtual void Awake()
        {
            feedbackHelper = GlobalServiceLocator.Instance.Get<WeaveRequestFeedbackHelperFactory>().Construct("WEAVE_SOCIAL");
            feedService = GlobalServiceLocator.Instance.Get<FeedService>();
            feedFilterService = GetFeedFilterService();
            // Removing first keeps a single subscription if Awake runs again on the same service.
            feedFilterService.FilterChangedEvent -= OnFilterChanged;
            feedFilterService.FilterChangedEvent += OnFilterChanged;

            spriteAnimator.RefreshEvent -= Refresh;
            spriteAnimator.RefreshEvent += Refresh;
            // Without an argument this only marks the animator as refreshing; RefreshEvent is not
            // raised.
            spriteAnimator.StartRefresh();
        }

        protected void Start()
        {
            feedbackHelper.ShowLoader();
            feedbackHelper.HideLoader();
        }

        protected void OnDisable()
        {
            // cache state
            if (!feedCache.ContainsKey(activator.PreviousState.Name))
            {
                feedCache.Add(activator.PreviousState.Name, new FeedCache());
            }

            // Scroll position is stored under the previous state's name, while feed data is stored
            // under the current state's name.
            feedCache[activator.PreviousState.Name].CachedVerticalPosition = listScrollRect.verticalNormalizedPosition;
        }

        protected void OnDestroy()
        {
            spriteAnimator.RefreshEvent -= Refresh;
            feedFilterService.FilterChangedEvent -= OnFilterChanged;
        }

        public void Enable()
        {
            enabled = true;
            Refresh();
            spriteAnimator.enabled = true;
        }

        public void Disable()
        {
            enabled = false;
            // Destroys the post views and hides both status elements. Because enabled is false,
            // any response that arrives later is dropped.
            Clear();
            noPostsElement.SetActive(false);
            errorElement.SetActive(false);
            spriteAnimator.enabled = false;
        }

        public void RegisterActivator(LayerActivator activator)
        {
            this.activator = activator;
            // The cache is used only when the flag is set and an entry with non-null feed data
            // exists for this state; otherwise the feed is fetched.
            if (ShouldUseCachedData && feedCache.ContainsKey(activator.CurrentState.Name) && feedCache[activator.CurrentState.Name].CachedFeedData != null)
            {
                usingCachedData = true;
                // Replays the cached data through the normal success path, which also writes the
                // same data back into the cache.
                OnFeedReceived(true, null, feedCache[activator.CurrentState.Name].CachedFeedData);
            }
            else
            {
                Refresh();
            }

            FeedUI.ShouldUseCachedData = false;
        }

        public void Refresh()
        {
            spriteAnimator.StartRefresh();
            noPostsElement.SetActive(false);
            errorElement.SetActive(false);
            // Friends mode becomes a boolean, and the app filter is an array of zero or one id.
            feedService.RetrieveFeed(feedFilterService.GetSelectedAppId(), feedFilterService.Filter == FeedFilterService.FilterMode.FRIENDS, feedFilterService.Usernames, OnFeedReceived);
        }

        public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
        {
            this.communicationChannel = communicationChannel;
        }

        protected virtual FeedFilterService GetFeedFilterService()
        {
            return GlobalServiceLocator.Instance.Get<FeedFilterService>();
        }

        private void Clear()
        {
            foreach (PostListItemView postItem in postItems)
            {
                GameObject.Destroy(postItem.gameObject);
            }
            postItems.Clear();
        }

        private void OnFeedReceived(bool success, Error error, FeedData feedData)
        {
            // Drops responses after the component is destroyed or disabled; a destroyed Unity
            // object compares equal to null.
            if (!this || this == null || !enabled) { return; }
            
            if (spriteAnimator == null) { return; }
            if (success)
            {
                // cache state
                if (!feedCache.ContainsKey(activator.CurrentState.Name))
                {
                    feedCache.Add(activator.CurrentState.Name, new FeedCache());
                }

                // The cache is updated before the views are rebuilt, so it holds the latest
                // successful data for this state.
                feedCache[activator.CurrentState.Name].CachedFeedData = feedData;

                StartCoroutine(RefreshFeedData(feedData));
            }
            else
            {
                // On failure the list is emptied, the error element is shown and the spinner
                // stops.
                Clear();
                errorElement.SetActive(true);
                spriteAnimator.RefreshComplete();
            }
        }
        
        private void OnFilterChanged()
        {
            Refresh();
        }

        private IEnumerator RefreshFeedData(FeedData feedData)
        {
            // Waits one frame before rebuilding.
            yield return null;
            
            if (biomechanicStateHandler != null)
            {
                // Only when a handler is assigned, the rebuild also waits on its "IdleInScreen"
                // state.
                yield return biomechanicStateHandler.WaitUntillIsInState("IdleInScreen", 5f);
            }
            
            Clear();
            spriteAnimator.RefreshComplete();

            // The empty message is shown only when the feed reports zero posts.
            noPostsElement.SetActive(feedData.Amount == 0);
            int i = 0;
            foreach (PostData postData in feedData.Posts)
            {
                GameObject clone = GameObject.Instantiate(postLibrary.GetPostPrefab(postData.Action), listRoot);
                // Appends a running index so sibling clones get distinct names, for example
                // "...(Clone)0" and "...(Clone)1".
                clone.name = clone.name + i++;
                clone.transform.Reset(false);
                PostListItemView itemView = clone.GetComponent<PostListItemView>();
                // The channel is handed over before Initialize, so the view has it while it sets
                // itself up.
                itemView.RegisterCommunicationChannel(communicationChannel);
                itemView.Initialize(postData);
                postItems.Add(itemView);
            }

            if (usingCachedData)
            {
                // The scroll position is restored only when the data came from the cache.
                StartCoroutine(SetCachedPosition());
            }
        }

        private IEnumerator SetCachedPosition()
        {
            // The position is normalized, so it matches the old offset only once the rebuilt
            // content has its size; it is applied after three frames.
            yield return null;
            yield return null;
            yield return null;

            listScrollRect.verticalNormalizedPosition = feedCache[activator.CurrentState.Name].CachedVerticalPosition;
        }
    }
}
