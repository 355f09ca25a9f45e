/*
 * Keeps an in-memory flag that the tutorial was seen. SeenTutorial sets it and broadcasts
 * TutorialCompletedEvent on every call, repeats included.
 */
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Services;

namespace Game
{
    public class TutorialSeenService : IService
    {
        private GlobalEvents globalEvents;

        private bool hasSeenTutorial;
        public bool HasSeenTutorial { get{ return hasSeenTutorial; } }

        public TutorialSeenService(GlobalEvents globalEvents)
        {
            this.globalEvents = globalEvents;
        }

        public void SeenTutorial()
        {
            hasSeenTutorial = true;
            globalEvents.Invoke(new TutorialCompletedEvent());
        }

    }
}
