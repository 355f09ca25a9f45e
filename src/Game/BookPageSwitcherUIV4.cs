/*
 * Switches between the tabbed pages of a book. Each tab button starts a coroutine for its own
 * index; the coroutine first marks every tab unselected and disables each page's optional script,
 * waits the given real-time duration, hides all pages, then shows the chosen page, selects its
 * tab, enables its script and plays the page-turn sound. Start opens page 0 after a quarter of a
 * second.
 */
using System.Collections;
using System.Collections.Generic;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace Game
{
    public class BookPageSwitcherUIV4 : MonoBehaviour
    {
        [SerializeField]
        private List<PageData> Pages;
        private GlobalEvents globalEvents;

        protected void Awake()
        {
            globalEvents = GlobalServiceLocator.Instance.Get<GlobalEvents>();

            for (int i = 0; i < Pages.Count; i++)
            {
                // Copies the loop index so each listener captures its own page number; a for loop
                // variable is shared by all closures.
                int pageId = i;
                Pages[i].TabButton.onClick.AddListener(() =>
                {
                    StartCoroutine(SwitchPage(pageId));
                });
            }
        }

        protected void Start()
        {
            StartCoroutine(SwitchPage(0, 0.25f));
        }

        private IEnumerator SwitchPage(int pageNumber, float duration = 0f)
        {

            // With no pages configured the coroutine does nothing, not even the sound.
            if (Pages.Count > 0)
            {
                // Begin deactivating
                for (int i = 0; i < Pages.Count; i++)
                {
                    Pages[i].TabUnselected.SetActive(true);
                    Pages[i].TabSelected.SetActive(false);
                    MonoBehaviour behaviour = Pages[i].ReferenceScript;
                    if (behaviour != null)
                    {
                        behaviour.enabled = false;
                    }
                }

                // Real-time wait, so a zero timescale does not hold up the switch.
                yield return new WaitForSecondsRealtime(duration);

                // Deactivate all
                for (int i = 0; i < Pages.Count; i++)
                {
                    Pages[i].Page.SetActive(false);
                }

                // Tab clicks only pass indices produced by the Awake loop, so the index lies
                // within the list.
                PageData currentPage = Pages[pageNumber];

                // Activate current
                currentPage.Page.SetActive(true);

                currentPage.TabUnselected.SetActive(false);
                currentPage.TabSelected.SetActive(true);

                MonoBehaviour currentPageBehaviour = currentPage.ReferenceScript;
                if (currentPageBehaviour != null)
                {
                    currentPageBehaviour.enabled = true;
                }

                globalEvents.Invoke(new UIAudioEvent("KISSBOOK_TURNPAGE"));
            }
        }

        /// <summary>
        /// One serialized entry per tab; the referenced script may be left empty and is then
        /// skipped.
        /// </summary>
        [System.Serializable]
        private class PageData
        {
            [SerializeField]
            private GameObject tabUnselected;
            [SerializeField]
            private GameObject tabSelected;
            [SerializeField]
            private GameObject page;
            [SerializeField]
            private StickyButton tabButton;
            [SerializeField]
            private MonoBehaviour referenceScript;

            public GameObject TabUnselected => tabUnselected;
            public GameObject TabSelected => tabSelected;
            public GameObject Page => page;
            public StickyButton TabButton => tabButton;
            public MonoBehaviour ReferenceScript => referenceScript;
        }
    }
}
