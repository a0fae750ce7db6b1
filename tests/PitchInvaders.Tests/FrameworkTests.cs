using System;
using System.Collections.Generic;
using PitchInvaders.Animation;
using PitchInvaders.UI;
using PitchInvaders.UI.Panels.MainMenu;
using SollaVik;
using SollaVik.GameEvents;
using SollaVik.Loading;
using SollaVik.UI.Buttons;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace PitchInvaders.Tests
{
    public class FrameworkTests
    {
        private class MPing : Message { }

        [Fact]
        public void Messenger_RunsMutatorsThenListenersNewestFirst_AndResetKeepsPersistent()
        {
            // Messenger and the scene are static, so each test starts from a reset.
            TestWorld.Reset();
            var log = new List<string>();
            Messenger.MessageDelegate<MPing> mutator = m => log.Add("mut");
            Messenger.AddMutator(mutator);
            try
            {
                Messenger.AddPersistentListener<MPing>(m => log.Add("p1"));
                Messenger.AddPersistentListener<MPing>(m => log.Add("p2"));
                Messenger.AddListener<MPing>(m => log.Add("n1"));
                Messenger.AddListener<MPing>(m => log.Add("n2"));

                Messenger.Dispatch(new MPing());
                // Mutators run first, then ordinary listeners newest first, then persistent ones
                // newest first.
                Assert.Equal(new[] { "mut", "n2", "n1", "p2", "p1" }, log);

                log.Clear();
                Messenger.ResetAllListeners();
                Messenger.Dispatch(new MPing());
                // The reset drops only the ordinary listeners; the mutator and the persistent
                // listeners remain.
                Assert.Equal(new[] { "mut", "p2", "p1" }, log);
            }
            finally
            {
                // ResetAllListeners keeps mutators, as the second dispatch shows, so this removal
                // keeps the mutator out of later tests.
                Messenger.RemoveMutator(mutator);
            }
        }

        [Fact]
        public void Messenger_FiltersAndConditionsSelect_AndAThrowingListenerDoesNotStopOthers()
        {
            TestWorld.Reset();
            var target = new object();
            bool isOpen = false;
            var got = new List<string>();
            Messenger.AddListener<MPing>(m => got.Add("filtered"), target);
            Messenger.AddListener<MPing>(m => got.Add("conditional"), null, () => isOpen);
            // Added last, so it runs first among these listeners; the checks below show that its
            // exception does not stop the others.
            Messenger.AddListener<MPing>(m => throw new InvalidOperationException());

            Messenger.Dispatch(new MPing());
            // The dispatch has no target and the condition is false, so neither listener runs.
            Assert.Empty(got);

            isOpen = true;
            Messenger.Dispatch(new MPing(), target);
            // Newest first again: the conditional listener was added after the filtered one.
            Assert.Equal(new[] { "conditional", "filtered" }, got);
        }

        private static GameObject Listen<T>(ScriptableObject evt, object response) where T : MonoBehaviour
        {
            return TestGame.Make<T>("_event", evt, "_response", response).gameObject;
        }

        [Fact]
        public void GameEvents_ReachEachEnabledListenerOnce_AndNoDisabledOne()
        {
            TestWorld.Reset();
            var got = new List<object>();

            var floatEvt = ScriptableObject.CreateInstance<FloatEvent>();
            var floatResponse = new UnityFloatEvent();
            floatResponse.AddListener(v => got.Add(v));
            GameObject floatListener = Listen<FloatEventListener>(floatEvt, floatResponse);
            // A second, disabled listener shares the same response, so a single entry per invoke
            // proves that it was skipped.
            Listen<FloatEventListener>(floatEvt, floatResponse).SetActive(false);
            var pairEvt = ScriptableObject.CreateInstance<Vector3AndIntEvent>();
            var pairResponse = new UnityVector3AndIntEvent();
            pairResponse.AddListener((v, i) => got.Add((v, i)));
            Listen<Vector3AndIntEventListener>(pairEvt, pairResponse);

            floatEvt.Invoke(2.5f);
            pairEvt.Invoke(new Vector3(1, 2, 3), 4);

            Assert.Equal(new object[] { 2.5f, (new Vector3(1, 2, 3), 4) }, got);

            got.Clear();
            // With the only enabled float listener disabled as well, no response remains.
            floatListener.SetActive(false);
            floatEvt.Invoke(1f);
            Assert.Empty(got);
        }

        [Fact]
        public void SceneLoader_LoadsOnce_ThenCallsBackAtOnce_AndUnknownSceneNeverCallsBack()
        {
            TestWorld.Reset();
            int builds = 0;
            var loaded = new List<string>();
            // The counter records how many times the scene is actually built.
            SceneManager.RegisterScene("Extra", () => builds++);
            var loader = new GameObject("loader").AddComponent<SceneLoader>();

            loader.LoadAdditiveAsync("Extra", loaded.Add);
            Assert.True(TestWorld.RunUntil(() => loaded.Count == 1, 60));
            loader.LoadAdditiveAsync("Extra", loaded.Add);
            Assert.True(TestWorld.RunUntil(() => loaded.Count == 2, 60));
            // The second load of an already loaded scene calls back without building it again.
            Assert.Equal(1, builds);

            loader.LoadAdditiveAsync("Missing", loaded.Add);
            TestWorld.Frames(30);
            // After 30 frames the unknown scene has still given no callback.
            Assert.Equal(2, loaded.Count);
        }

        [Fact]
        public void DestroyOnPlay_RemovesOnlyEditorOnlyObjects()
        {
            TestWorld.Reset();
            var editorOnly = new GameObject("editor") { tag = "EditorOnly" };
            editorOnly.AddComponent<DestroyOnPlay>();
            var kept = new GameObject("kept");
            kept.AddComponent<DestroyOnPlay>();

            // Engine == null is true for a destroyed object; the EditorOnly one goes as soon as
            // the component is added.
            Assert.True(editorOnly == null);
            Assert.False(kept == null);
        }

        [Fact]
        public void AnimatorEventReceiver_DispatchesNameFilteredByTarget()
        {
            TestWorld.Reset();
            var go = new GameObject("animated");
            var receiver = go.AddComponent<AnimatorEventReceiver>();
            var mine = new List<(GameObject, string)>();
            int others = 0;
            Messenger.AddListener<NSimpleAnimatorEvent>(m => mine.Add((m.target, m.animEvent)), go);
            // A listener on another target must not hear this receiver's event.
            Messenger.AddListener<NSimpleAnimatorEvent>(m => others++, new GameObject("other"));

            receiver.AnimationEventListener("x");

            Assert.Equal(new[] { (go, "x") }, mine);
            Assert.Equal(0, others);
        }

        [Fact]
        public void RunShield_FollowsAnimatorSpeedClamped_AndEmissionFollowsSpawning()
        {
            TestWorld.Reset();
            var animator = new GameObject("runner").AddComponent<Animator>();
            var go = new GameObject("shield");
            var particles = go.AddComponent<ParticleSystem>();
            go.AddComponent<RunShieldController>().animator = animator;

            animator.SetFloat("Speed", 0.5f);
            TestWorld.Frames(1);
            // At Speed 0.5 the colour is scaled to half white and scale z is 0.75.
            Assert.Equal(Color.white * 0.5f, particles.main.startColor.color);
            Assert.Equal(0.75f, go.transform.localScale.z, 4);
            Assert.True(particles.emission.enabled);

            animator.SetFloat("Speed", 3f);
            go.GetComponent<RunShieldController>().isSpawning = false;
            TestWorld.Frames(1);
            // At Speed 3 the colour stops at white while scale z follows to 3, so only the colour
            // is clamped.
            Assert.Equal(Color.white, particles.main.startColor.color);
            Assert.Equal(3f, go.transform.localScale.z, 4);
            Assert.False(particles.emission.enabled);
        }

        [Fact]
        public void BusPocket_MovesOnlyListedModels()
        {
            TestWorld.Reset();
            // Device info is static, so it is saved here and restored in finally.
            string model = SystemInfo.deviceModel, deviceName = SystemInfo.deviceName;
            try
            {
                RectTransform Pocket()
                {
                    var go = new GameObject("pocket");
                    var rt = (RectTransform)go.transform;
                    rt.anchoredPosition = new Vector2(5, 5);
                    go.AddComponent<BusPocketController>();
                    return rt;
                }

                SystemInfo.deviceModel = "OnePlus 6T";
                // A listed model moves the pocket to (0, -90).
                Assert.Equal(new Vector2(0, -90), Pocket().anchoredPosition);
                SystemInfo.deviceModel = "Standin Phone";
                SystemInfo.deviceName = "ZenFone 5 of Kim";
                // An unlisted model with a listed device name also moves it.
                Assert.Equal(new Vector2(0, -90), Pocket().anchoredPosition);
                SystemInfo.deviceName = "standin-phone";
                // With neither listed, the pocket keeps its (5, 5).
                Assert.Equal(new Vector2(5, 5), Pocket().anchoredPosition);
            }
            finally
            {
                SystemInfo.deviceModel = model;
                SystemInfo.deviceName = deviceName;
            }
        }

        [Fact]
        public void WarningArrow_BobsAroundItsStart_AndRestartsFromTheCentre()
        {
            TestWorld.Reset();
            var go = new GameObject("arrow");
            var rt = (RectTransform)go.transform;
            rt.anchoredPosition = new Vector2(3, 100);
            go.AddComponent<WarningArrow>();

            float min = 100, max = 100;
            // 180 frames cover the full bob: y swings 15 either side of the start of 100, and x is
            // left alone.
            for (int i = 0; i < 180; i++)
            {
                TestWorld.Frames(1);
                min = Math.Min(min, rt.anchoredPosition.y);
                max = Math.Max(max, rt.anchoredPosition.y);
            }
            Assert.Equal(85f, min, 1);
            Assert.Equal(115f, max, 1);
            Assert.Equal(3f, rt.anchoredPosition.x);

            // Re-enabling resets y to the start of 100, after which y falls every frame.
            go.SetActive(false);
            go.SetActive(true);
            Assert.Equal(100f, rt.anchoredPosition.y);
            float last = 100;
            for (int i = 0; i < 15; i++)
            {
                TestWorld.Frames(1);
                Assert.True(rt.anchoredPosition.y < last);
                last = rt.anchoredPosition.y;
            }
        }

        [Fact]
        public void BasicButton_RaisesClickAfterADelay_OnlyWhenEnabled()
        {
            TestWorld.Reset();
            var button = new GameObject("button").AddComponent<BasicButton>();
            int clicks = 0;
            button.OnClickDelayed += b => clicks++;

            button.OnPointerClick(new PointerEventData());
            // The click is raised after a delay, not at once.
            Assert.Equal(0, clicks);
            TestWorld.Frames(12);
            button.SetEnabled(false);
            button.OnPointerClick(new PointerEventData());
            TestWorld.Frames(12);
            // Only the first click counts, because the second came after the button was disabled.
            Assert.Equal(1, clicks);
        }

        [Fact]
        public void SuperPrefabLoader_ReplacesPlaceholdersInPlace_ThenCompletes()
        {
            TestWorld.Reset();
            var panel = new GameObject("panel");
            var placeholder = new GameObject("placeholder");
            placeholder.transform.SetParent(panel.transform);
            placeholder.transform.position = new Vector3(4, 5, 0);
            var loader = panel.AddComponent<SuperPrefabLoader>();
            // _items is private, so it is set by reflection.
            TestGame.SetField(loader, "_items", new List<SuperPrefabLoader.SuperPrefabItem>
            {
                new SuperPrefabLoader.SuperPrefabItem { sceneInstance = placeholder, prefab = new GameObject("prefab") }
            });
            var replaced = new List<NSuperPrefabItemReplaced>();
            int completes = 0;
            Messenger.AddListener<NSuperPrefabItemReplaced>(replaced.Add, loader.transform);
            // Adds the replaced count at completion, so 1 proves that the replacement came before
            // the completion.
            Messenger.AddListener<NSuperPrefabComplete>(m => completes += replaced.Count, loader.transform);

            TestWorld.Frames(3);

            Assert.True(loader.isComplete);
            Assert.Equal(1, completes);
            NSuperPrefabItemReplaced msg = Assert.Single(replaced);
            Assert.Same(placeholder, msg.sceneInstance);
            Assert.Same(panel.transform, msg.prefabInstance.transform.parent);
            // The prefab instance takes the placeholder's parent and world position, and the
            // placeholder is destroyed.
            Assert.Equal(new Vector3(4, 5, 0), msg.prefabInstance.transform.position);
            Assert.True(placeholder == null);
        }
    }
}
