/*
 * Builds small UI objects in the engine test host and checks three behaviours of the UI utilities.
 * Text parts show a translated string with their variables filled in. Prefab pools reuse returned
 * objects. Sticky buttons ignore clicks while disabled. AddPart attaches each tested component to
 * a child object of a UIElement, and the element then finds that child through Get, either by type
 * alone or by type and child name.
 */
using System;
using Sticky.Utils;
using Sticky.Utils.Localization;
using Sticky.Utils.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class UITests : EngineTest
    {
        /// <summary>
        /// Creates a child GameObject with the given name under the element and adds T to it. The
        /// element can then look the component up.
        /// </summary>
        private static T AddPart<T>(UIElement element, string name) where T : Component
        {
            var part = new GameObject(name);
            part.transform.SetParent(element.transform);
            return part.AddComponent<T>();
        }

        [Fact]
        public void ATextShowsItsTranslationWithItsVariablesFilledAndAMissingKeyAsTheKey()
        {
            var element = new GameObject("LevelText").AddComponent<UIElement>();
            // The Text being checked sits on the same child object as the text setting.
            Text text = AddPart<UIElementTextSetting>(element, "text").GetComponent<Text>();

            // Get with no name and Get with the child's name, as used below, both reach this one
            // part.
            element.Get<UIElementTextSetting>().SetData(new LocalizedStringItem("game", "level"));
            element.Get<UIElementTextSetting>().SetVariable("level", 7);
            // Setting the variable after the data updates the shown text, giving "Level 7".
            Assert.Equal("Level 7", text.text);

            element.Get<UIElementTextSetting>("text").SetData(new LocalizedStringItem("game", "no_such_text"));
            // A key with no translation falls back to showing the key itself.
            Assert.Equal("no_such_text", text.text);
        }

        [Fact]
        public void APoolHandsBackAReturnedObjectBeforeMakingANewOne()
        {
            var prefab = new GameObject("Pickup");
            prefab.AddComponent<Pickup>();
            var holder = GlobalServiceLocator.Instance.Get<UnityCallbackService>();
            // The last argument true lets this pool make new objects when it has none left.
            var pool = new PrefabObjectPool<Pickup>(prefab, holder, 1, true);

            Pickup first = pool.GetPoolableObject();
            first.ReturnToPool();
            // The returned object comes back instead of a freshly made one.
            Assert.Same(first, pool.GetPoolableObject());
            Pickup second = pool.GetPoolableObject();
            Assert.NotSame(first, second);
            // Pooled objects are parented under the holder, so two children means only two objects
            // were ever made. The reused one is counted once.
            Assert.Equal(2, holder.transform.childCount);

            // With false the pool cannot grow. After FillPool it hands out one object, and the
            // next request gets null.
            var fixedPool = new PrefabObjectPool<Pickup>(prefab, holder, 1, false);
            fixedPool.FillPool(1);
            Assert.NotNull(fixedPool.GetPoolableObject());
            Assert.Null(fixedPool.GetPoolableObject());
        }

        [Fact]
        public void ADisabledStickyButtonIgnoresAClick()
        {
            var element = new GameObject("Continue").AddComponent<UIElement>();
            StickyButton button = AddPart<StickyButton>(element, "button");
            int submitted = 0;
            element.Get<StickyButton>("button").SubscribeToSubmit(() => submitted++);

            // While interaction is disabled, a click must not reach the submit subscriber.
            button.DisableInteraction();
            HostPointer.Click(button.gameObject);
            Assert.Equal(0, submitted);

            button.EnableInteraction();
            HostPointer.Click(button.gameObject);
            Assert.Equal(1, submitted);
        }

        /// <summary>
        /// The plainest object a pool can hold.
        /// </summary>
        private class Pickup : MonoBehaviour, IPoolableObject
        {
            public bool IsInPool { get; private set; }
            public event Action<IPoolableObject> ReturnToPoolHandler;

            public void Reset() { }
            public void BecomeActive() { IsInPool = false; gameObject.SetActive(true); }
            public void BecomeInactive() { gameObject.SetActive(false); }
            /// <summary>
            /// Marks the object as pooled and hides it, then raises ReturnToPoolHandler so its pool
            /// can take it back.
            /// </summary>
            public void ReturnToPool() { IsInPool = true; gameObject.SetActive(false); ReturnToPoolHandler(this); }
            public void DestroyForever() { Destroy(gameObject); }
        }
    }
}
