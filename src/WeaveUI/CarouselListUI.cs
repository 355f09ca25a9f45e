using System.Collections.Generic;
using Sticky.Utils;
using UnityEngine;

namespace WeaveUI {

    /// <summary>
    /// Fills a carousel with a copy of each item of its list, in order, when it wakes.
    /// </summary>
    public class CarouselListUI : MonoBehaviour
    {
        [SerializeField]
        private CarouselSnapLayout carouselSnapLayout;

        [SerializeField]
        private List<GameObject> carouselList = new List<GameObject>();

        /// <summary>
        /// The items to show; a subclass may change the list before Awake reads it.
        /// </summary>
        protected List<GameObject> CarouselList
        {
            get { return carouselList; }
        }

        protected virtual void Awake()
        {
            foreach (GameObject item in carouselList)
            {
                carouselSnapLayout.AddChild(Instantiate(item));
            }
        }
    }
}
