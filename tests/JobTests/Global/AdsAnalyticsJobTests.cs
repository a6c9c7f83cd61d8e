/*
 * Runs the ads and analytics managers of the first scene with a recording adapter added to the
 * analytics manager's object, and checks what they send. Each event is recorded as a string,
 * together with the game time at which it was sent. The tests use these records to check the
 * cooldowns of interstitials and reward ads, the failure path of reward ads and the ad-free state
 * kept across a reload. They also check parameter formatting and the pacing of reliable resends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Brarorix.Concept.Global.Ads;
using Brarorix.Concept.Global.Analytics;
using Brarorix.Concept.Global.Preference;
using Brarorix.Injectro.Core;
using NSubstitute;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;
using Object = UnityEngine.Object;

namespace Brarorix.JobTests.Global
{
    /// <summary>
    /// G8 and G9: ads and analytics in the first scene, seen through a recording adapter beside the analytics
    /// manager (the SDK's adapter only logs).
    /// </summary>
    public class AdsAnalyticsJobTests : JobTest
    {
        private class RecordingAdapter : MonoBehaviour, IAnalyticsAdapter
        {
            public readonly List<string> Sent = new List<string>();
            public readonly List<float> Times = new List<float>();

            public void Init()
            {
            }

            public void SendEvent(string eventName) => SendEvent(eventName, "", "");

            public void SendEvent(string eventName, string parameterName, string value)
            {
                // An event with a parameter becomes "name parameter=value", so "AdsFSStart unit="
                // is an interstitial start with an empty value. Times stays index-aligned with
                // Sent.
                Sent.Add(eventName + (parameterName == "" ? "" : " " + parameterName + "=" + value));
                Times.Add(Time.time);
            }
        }

        private RecordingAdapter adapter;

        /// <summary>
        /// The first scene with a recording adapter put beside the analytics manager before the scene resolves.
        /// </summary>
        private IEnumerator LoadWithAdapter()
        {
            UnityAction<Scene, LoadSceneMode> addAdapter = null;
            addAdapter = (scene, mode) =>
            {
                // The handler removes itself at the first scene-loaded event, so a later scene
                // load adds no second adapter.
                SceneManager.sceneLoaded -= addAdapter;
                adapter = Object.FindObjectOfType<AnalyticsManager>().gameObject.AddComponent<RecordingAdapter>();
            };
            SceneManager.sceneLoaded += addAdapter;
            yield return LoadComposed("InitScene");
        }

        private static IEnumerator WaitUntilTime(float time)
        {
            // The check is strictly greater, so waiting for 120 ends on the first frame after game
            // time passes 120.
            while (Time.time <= time)
            {
                yield return null;
            }
        }

        [UnityTest]
        public IEnumerator G8_interstitials_and_reward_ads_wait_out_the_cooldown_reward_ads_answer_and_ad_free_is_kept()
        {
            yield return LoadWithAdapter();
            var ads = Global<IAdsManager>();
            // Game time starts with the game: no interstitial before the first 120 s have passed.
            yield return WaitUntilTime(AdsManager.InterstitialShowMinTime);
            ads.ShowInterstitial();
            // Only the first of each pair starts: the second interstitial and the second reward ad
            // fall within the cooldown that the first one began.
            ads.ShowInterstitial();
            var results = new List<AdsResult>();
            ads.RunRewardAds(results.Add);
            ads.RunRewardAds(results.Add);
            Assert.That(adapter.Sent.Where(e => e.StartsWith("Ads")), Is.EqualTo(new[] {"AdsFSStart unit=", "AdsRWStart unit="}));
            Assert.That(ads.IsInterstitialReady(), Is.False);
            yield return WaitUntilTime(Time.time + AdsManager.InterstitialShowMinTime);
            ads.ShowInterstitial();
            Assert.That(adapter.Sent.Count(e => e.StartsWith("AdsFSStart")), Is.EqualTo(2));
            // The one within the pause fails at once; the SDK's answer to the other, played here, reaches its callback.
            Assert.That(results, Is.EqualTo(new[] {AdsResult.Failed}));
            // Private fields lead from the manager to its reward video object. Its private
            // callback is invoked with Success, as the SDK would do, and the reward ad that is
            // still waiting then reports to its callback.
            var flags = BindingFlags.Instance | BindingFlags.NonPublic;
            var adMob = typeof(AdsManager).GetField("adMob", flags).GetValue(Global<AdsManager>());
            var video = adMob.GetType().GetField("adMobRewardVideo", flags).GetValue(adMob);
            video.GetType().GetMethod("RewardCallbackRezult", flags).Invoke(video, new object[] {AdsResult.Success});
            Assert.That(results, Is.EqualTo(new[] {AdsResult.Failed, AdsResult.Success}));

            // Ad-free is set, everything is destroyed and the scene is loaded again. The new
            // managers send PayingUser and start no interstitial, so the ad-free state is read
            // back on load.
            Global<AdsManager>().MakeAdsFree();
            DestroyEverything();
            yield return LoadWithAdapter();
            Global<IAdsManager>().ShowInterstitial();
            Global<IAdsManager>().ToggleBanner(true);
            Global<IPreferenceManager>().SaveValue("IsAdsFree", false);
            Assert.That(adapter.Sent, Does.Contain("PayingUser").And.Not.Contain("AdsFSStart unit="));
        }

        [UnityTest]
        public IEnumerator G8_reward_ads_call_back_failed_when_the_start_throws()
        {
            var analytics = Substitute.For<IAnalyticsManager>();
            // The substitute throws whenever a reward start is reported. RunRewardAds has to catch
            // this and report Failed at once; otherwise the exception would end the test.
            analytics.When(a => a.SendEvent(AnalyticsEventType.AdsRWStart, Arg.Any<string>())).Do(call => throw new InvalidOperationException());
            Mocks.Add(analytics);
            yield return LoadComposed("InitScene");
            yield return WaitUntilTime(AdsManager.RewardShowMinTime);
            var results = new List<AdsResult>();
            Global<IAdsManager>().RunRewardAds(results.Add);
            Assert.That(results, Is.EqualTo(new[] {AdsResult.Failed}));
        }

        [UnityTest]
        public IEnumerator G9_events_reach_the_adapters_and_reliable_ones_are_resent_at_most_five_a_second()
        {
            yield return LoadWithAdapter();
            var analytics = Global<IAnalyticsManager>();
            var settings = Global<AnalyticsManager>();
            analytics.SendEvent(AnalyticsEventType.LevelComplited, "7");
            analytics.SendEvent(AnalyticsEventType.SessionStart);
            // LevelComplited sends its parameter as level, and SessionStart sends no parameter.
            Assert.That(adapter.Sent.Skip(adapter.Sent.Count - 2), Is.EqualTo(new[] {"LevelComplited level=7", "SessionStart"}));

            var sentBefore = adapter.Sent.Count;
            for (int i = 0; i < 7; i++)
            {
                analytics.SendEventReliable(AnalyticsEventType.TutMenu, i.ToString());
            }

            // Waits long enough for every resend: the resend gap times one more than the resend
            // count.
            yield return WaitUntilTime(Time.time + settings.RelibleAnalyticsSendDeltaTime * (settings.AnalyticsReliableSendCount + 1));
            // The first seven records after sentBefore are the immediate sends, and the rest are
            // resends. Any one-second window that starts at a resend may hold at most five
            // resends.
            var resendTimes = adapter.Times.Skip(sentBefore + 7).ToList();
            Assert.That(resendTimes.All(t => resendTimes.Count(u => u >= t && u < t + 1) <= 5), Is.True);
            for (int i = 0; i < 7; i++)
            {
                var times = adapter.Sent.Select((e, n) => (e, n)).Where(s => s.e == "TutMenu step=" + i).Select(s => adapter.Times[s.n]).ToList();
                Assert.That(times.Count, Is.EqualTo(1 + settings.AnalyticsReliableSendCount));
                // Each event is sent once plus its resend count, with gaps between the set delay
                // and 1.5 s more.
                Assert.That(times.Zip(times.Skip(1), (a, b) => b - a), Has.All.InRange(settings.RelibleAnalyticsSendDeltaTime, settings.RelibleAnalyticsSendDeltaTime + 1.5f));
            }
        }
    }
}
