using System;
using System.Collections.Generic;
using PitchInvaders.Ads;
using PitchInvaders.Game.Managers;
using PitchInvaders.GameServer;
using PitchInvaders.Networking.Data;
using PitchInvaders.ScriptableObjects.Client;
using PitchInvaders.ScriptableObjects.GameRules;
using PitchInvaders.Transport;
using PitchInvaders.UI.HUD;
using PitchInvaders.UI.Panels;
using SollaVik;
using SollaVik.UI.Buttons;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static PitchInvaders.Tests.TestGame;

namespace PitchInvaders.Tests
{
    public class AdTests
    {
        private ResultLocalPanel _result;
        private GameObject _content;
        private BasicButton _button;
        private TextMeshProUGUI _rewardLabel;

        /// <summary>
        /// A logged-in user, an AdController that gets the rules after its Start (as in the start
        /// scene), the match server, and a result panel whose bonus ad button is a BonusAd; then a
        /// local match won 2-0 up to the result panel.
        /// </summary>
        private void PlayMatchToResult(bool isTablet = false)
        {
            TestGame.LogIn();
            // Tablet-sized screen, so the unit loaded is expected to be the tablet one, which the
            // second test asserts.
            if (isTablet) (Screen.width, Screen.height, Screen.dpi) = (1600, 2560, 320f);
            Make<AdController>();
            // One frame runs AdController's Start before the rules are set below.
            TestWorld.Frames(1);
            // Re-applies the current rules so that the already started controller receives them.
            GameRulesManager.SetGameRules(GameRulesManager.rules);
            var rules = ScriptableObject.CreateInstance<GameRulesSettings>();
            rules.data = GameRulesManager.rules;
            Make<LocalGameServer>("gameRulesSettings", rules);
            Make<CountdownTimer>("_lbl", Make<TextMeshProUGUI>());

            _content = new GameObject("Content");
            _button = Make<BasicButton>();
            BonusAd ad = Make<BonusAd>("adName", "matchBonus", "content", _content, "adButton", _button);
            _rewardLabel = Make<TextMeshProUGUI>();
            // The same id list serves the reward, title and body lookups.
            var ids = new List<string> { "panels", "resultPanel", "reward" };
            _result = Make<ResultLocalPanel>("_lblScore", Make<TextMeshProUGUI>(), "_btnReplay", Make<BasicButton>(),
                "_btnReturnToMain", Make<BasicButton>(), "_gifBtn", Make<BasicButton>(), "_imgBackground", Make<Image>(),
                "_rewardHolder", Make<RectTransform>(), "_rewardLabel", _rewardLabel, "_rewardJsonNodeIds", ids,
                "_lblTitle", Make<TextMeshProUGUI>(), "_titleClientWonJsonNodeIds", ids, "_lblBody", Make<TextMeshProUGUI>(),
                "_bodyWinJsonNodeIds", ids, "_teamSettings", ScriptableObject.CreateInstance<TeamSettings>(), "_bonusAdButton", ad.gameObject);
            ad.resultPanel = _result;
            // Hidden first, so the activeSelf check after the match proves that the match end
            // opened it.
            _result.Hide();

            Messenger.Dispatch(new CStartLocalGame());
            TestWorld.Frames(1);
            // Seven turns with the fourth skipped make up the won match, and the assert fails if
            // the result panel never opens.
            for (int i = 0; i < 7; i++)
            {
                Messenger.Dispatch(i == 3 ? new CClientSkipTurn() : new CPlayerTriggerAction { data = new ClientPlayerTriggerAction() });
                TestWorld.Frames(1);
            }
            Assert.True(_result.gameObject.activeSelf);
        }

        [Fact]
        public void BonusAd_ShownOnceLoaded_ClickPlaysAdDoublesRewardAndCoinsFollow()
        {
            PlayMatchToResult();
            Assert.True(TestWorld.RunUntil(() => _content.activeSelf, 10));
            int reward = _result.reward;
            // Both values are read before the click, because the reward doubles afterwards.
            float coins = UserStore.CurrentUser.SoftCurrency;

            Click(_button);
            Assert.False(_content.activeSelf);
            // Coins gain the pre-click reward once more, while the shown reward doubles.
            Assert.True(TestWorld.RunUntil(() => NetworkUserData.GetCurrentSoftCurrency() == coins + reward));
            Assert.Equal(2 * reward, _result.reward);
            Assert.Contains((2 * reward).ToString(), _rewardLabel.text);
        }

        [Fact]
        public void BonusAd_TabletUnit_GdprShowsConsentFormFirst_UnknownNameFailsLoadAndPlay()
        {
            var units = new List<string>();
            Action<string> onLoaded = units.Add;
            // Subscribed before the match so that the first load is recorded.
            MoPubManager.OnRewardedVideoLoadedEvent += onLoaded;
            try
            {
                PlayMatchToResult(isTablet: true);
                Assert.True(TestWorld.RunUntil(() => _content.activeSelf, 10));
                Assert.Equal(new[] { "match-bonus-tablet" }, units);
                int reward = _result.reward;

                // With GDPR applicable, the first click shows the consent form instead of the ad,
                // leaving the button shown and the reward unchanged.
                MoPubAndroid.SetGdprApplicable(true);
                Click(_button);
                Assert.False(MoPubAndroid.ShouldShowConsentDialog);
                Assert.True(_content.activeSelf);
                Assert.Equal(reward, _result.reward);

                // Consent is now settled, so this click plays the ad.
                Click(_button);
                Assert.True(TestWorld.RunUntil(() => _result.reward == 2 * reward, 30));
            }
            finally
            {
                MoPubManager.OnRewardedVideoLoadedEvent -= onLoaded;
                // Restored to null so that later tests see the default, since the state is static.
                MoPubAndroid.SetGdprApplicable(null);
            }

            bool? isLoaded = null;
            // An unknown format must still call back, with false, rather than never.
            Messenger.Dispatch(new CLoadAd { name = "noSuchFormat", callback = ok => isLoaded = ok });
            Assert.True(TestWorld.RunUntil(() => isLoaded != null, 10));
            Assert.False(isLoaded);
            bool? isPlayed = null;
            Messenger.Dispatch(new CPlayAd { name = "noSuchFormat", callback = ok => isPlayed = ok });
            Assert.True(TestWorld.RunUntil(() => isPlayed != null, 10));
            Assert.False(isPlayed);
        }
    }
}
