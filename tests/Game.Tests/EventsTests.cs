/*
 * Checks GlobalEvents dispatch. An event raised by a service reaches its subscribers. A handler
 * removed during an invoke still runs in that invoke, but not after, and the other handlers keep
 * running. An event passed as object reaches only the subscribers of its runtime type.
 */
using System;
using System.Collections.Generic;
using Sticky.Utils;
using Sticky.Utils.Services;
using Xunit;

namespace Game.Tests
{
    public class EventsTests : EngineTest
    {
        [Fact]
        public void AServiceRaisesAnEventThatASubscriberReceives()
        {
            var globalEvents = GlobalServiceLocator.Instance.Get<GlobalEvents>();
            int received = 0;
            globalEvents.Subscribe<TutorialCompletedEvent>(e => received++);

            // SeenTutorial is expected to raise exactly one TutorialCompletedEvent through the
            // global GlobalEvents.
            GlobalServiceLocator.Instance.Get<TutorialSeenService>().SeenTutorial();

            Assert.Equal(1, received);
        }

        [Fact]
        public void AHandlerRemovedDuringAnInvokeBreaksNoOtherAndHearsNoMore()
        {
            var globalEvents = new GlobalEvents();
            var heard = new List<string>();
            Action<MusicToggleEvent> second = e => heard.Add("second");
            globalEvents.Subscribe<MusicToggleEvent>(e => { heard.Add("first"); globalEvents.Unsubscribe(second); });
            globalEvents.Subscribe(second);
            globalEvents.Subscribe<MusicToggleEvent>(e => heard.Add("third"));
            globalEvents.Subscribe<SFXToggleEvent>(e => heard.Add("sfx"));

            globalEvents.Invoke(new MusicToggleEvent(true));
            globalEvents.Invoke(new MusicToggleEvent(false));

            // In the first invoke, "first" removes "second", yet "second" still runs in that pass.
            // The second invoke skips it. The SFX handler hears nothing from music events.
            Assert.Equal(new[] { "first", "second", "third", "first", "third" }, heard);
        }

        [Fact]
        public void AnEventPassedAsObjectReachesTheSubscribersOfItsOwnType()
        {
            var globalEvents = new GlobalEvents();
            int next = 0;
            globalEvents.Subscribe<NextEvent>(e => next++);

            globalEvents.Invoke<object>(new NextEvent());
            // Dispatch goes by the runtime type: the NextEvent is counted, and the BackEvent has
            // no subscriber.
            globalEvents.Invoke<object>(new BackEvent());

            Assert.Equal(1, next);
        }
    }
}
