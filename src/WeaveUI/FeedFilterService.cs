/*
 * Holds the feed's filter state: the selected app, a friends or global mode, and a username list,
 * along with the cluster apps offered for selection. Setters raise FilterChangedEvent so listeners
 * can fetch the feed again.
 */
using System.Collections.Generic;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;

namespace WeaveUI
{
    public class FeedFilterService : IService
    {
        public enum FilterMode
        {
            GLOBAL,
            FRIENDS
        }

        public delegate void FilterChangedHandler();

        /// <summary>
        /// Starts with an empty handler so it can be invoked without a null check, even when nobody
        /// has subscribed.
        /// </summary>
        public event FilterChangedHandler FilterChangedEvent = () => { };

        private ApplicationData selectedApp = null;
        public ApplicationData SelectedApp { get { return selectedApp; } }

        private List<string> usernames = new List<string>();
        /// <summary>
        /// Returns a new array each time, so callers cannot change the internal list through it.
        /// </summary>
        public string[] Usernames { get { return usernames == null ? new string[]{} : usernames.ToArray(); } }

        private List<ApplicationData> apps = new List<ApplicationData>();
        public List<ApplicationData> Apps{  get { return apps; }  }

        private FilterMode filter = FilterMode.GLOBAL;
        public FilterMode Filter { get { return filter; } }

        private WeaveConfigurationData weaveConfigurationData;

        public FeedFilterService(WeaveConfigurationData weaveConfigurationData)
        {
            this.weaveConfigurationData = weaveConfigurationData;
            
            // Copies the configured cluster apps into the service's own list when the service is
            // constructed.
            foreach (ApplicationData app in this.weaveConfigurationData.ClusterApps)
            {
                apps.Add(app);
            }
        }

        /// <summary>
        /// Returns an empty array when no app is selected, otherwise an array holding one id.
        /// </summary>
        public string[] GetSelectedAppId()
        {
            List<string> appIds = new List<string>();
            if(selectedApp != null)
            {
                appIds.Add(selectedApp.AppID);
            } 
            return appIds.ToArray();
        }

        public void SetFilterUsernames(params string[] usernames)
        {
            // Appends and never clears, so repeated calls add duplicates. No change event is
            // raised.
            this.usernames.AddRange(usernames);
        }

        public void SetFilterMode(FilterMode filter)
        {
            // Setting the current mode again does nothing, so no event is raised.
            if (this.filter == filter) { return; }
            
            this.filter = filter;
            FilterChangedEvent();
        }
        
        public void SetAppFilter(ApplicationData app)
        {
            // Raises the event on every call, even when the same app is set again.
            selectedApp = app;
            FilterChangedEvent();
        }
        
        public void ResetAppFilter()
        {
            // A null selection means no app filter, so GetSelectedAppId returns an empty array.
            SetAppFilter(null);
        }
    }
}
