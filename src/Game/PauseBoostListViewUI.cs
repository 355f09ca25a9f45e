/*
 * Fills a list container with one boost entry per item the boost service reports for the boost
 * bar, all built during Awake.
 */
using Sticky.Utils.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class PauseBoostListViewUI : MonoBehaviour
    {
        #region Unity Inspector Fields
        [SerializeField]
        private GameObject boostPrefab;

        [SerializeField]
        private RectTransform boostListView;
        #endregion

        private BoostService boostService;

        protected void Awake()
        {
            boostService = GlobalServiceLocator.Instance.Get<BoostService>();

            SetBoosts();
        }

        /// <summary>
        /// Runs once from Awake. Each prefab copy is parented under boostListView, has its
        /// transform reset, and is then initialized with its item data.
        /// </summary>
        private void SetBoosts()
        {
            foreach (BoostItemData itemData in boostService.GetBoostBarBoostItemDataIEnumerable())
            {
                GameObject boostGameObject = GameObject.Instantiate(boostPrefab, boostListView);
                boostGameObject.transform.Reset();

                boostGameObject.GetComponent<BoostItemViewUIV4>().Initialize(itemData);
            }
        }
    }
}
