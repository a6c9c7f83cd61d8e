/*
 * Play-mode tests for the purchase controller. Each test creates NSubstitute substitutes for the
 * purchase, time and ads managers, loads a test scene, drives the controller taken from the
 * context, and checks which manager calls it made.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Global.Ads;
using Brarorix.Concept.Global.IAPManager;
using Brarorix.Concept.Global.TimeManager;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using NUnit.Framework;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Menu.IAP.Test
{
    public class IAPControllerTest : BaseLoadSceneForTest
    {
        #region Injected Fields

        /// <summary>
        /// Kept as a field so a test can change the current time after MockEverything has set it.
        /// </summary>
        private ITimeManager timeManager;

        #endregion
        
        protected override string SceneName => "IAPControllerTestScene";

        [UnityTest]
        public IEnumerator RewardAdsIapWorks()
        {
            MockEverything();
            yield return LoadScene();

            IIAPUIController iapUIController = context.GetBean<IIAPUIController>();
            IAdsManager adsManager = context.GetBean<IAdsManager>();

            iapUIController.OnOpen();
            iapUIController.GemsButtonClicked();

            // Moves the mocked clock 120 seconds ahead before the ads click.
            timeManager.GetCurrentDateTime().Returns(DateTime.Now.AddSeconds(120));

            iapUIController.AdsClicked(IAPViewTab.Gems, new List<IAPReward>());
            
            // Received throws unless exactly one RunRewardAds call, with any callback, reached the
            // substitute.
            adsManager.Received(1).RunRewardAds(Arg.Any<Action<AdsResult>>());

        }

        [UnityTest]
        public IEnumerator RegularIapWorks()
        {
            MockEverything();

            IIAPView iapView = TestUtils.Mock<IIAPView>();
            
            yield return LoadScene();

            IIAPUIController iapUIController = context.GetBean<IIAPUIController>();
            IIAPManager IAPManager = context.GetBean<IIAPManager>();

            iapUIController.OnOpen();
            // Registered after OnOpen, so only later SetIAPs calls on this substitute run the
            // assertion; the cast expects the argument to be a List.
            iapView.When(view => view.SetIAPs(Arg.Any<List<IAPInfo>>()))
                .Do(info =>
                {
                    Assert.AreEqual(
                        ((List<IAPInfo>) info[0])[0].Id, "Credits"
                    );
                });

            iapUIController.IAPWithIdClicked("Credits");

            // Passes only if the click led to exactly one Buy for that id.
            IAPManager.Received(1).Buy("Credits", Arg.Any<Action<IAPResultEvent>>());

        }

        /// <summary>
        /// Credits returns a single entry with id Credits, gems and packages return empty lists,
        /// the clock returns the current time, and reward ads report ready.
        /// </summary>
        private void MockEverything()
        {
            var creditIap = new List<IAPInfo>
            {
                new IAPInfo(new SingleIAP
                {
                    Id = "Credits"
                })
            };
            var gemsIap = new List<IAPInfo>();
            var packs = new List<IAPInfo>();

            var iapManager = TestUtils.Mock<IIAPManager>();
            iapManager.GetInAppsOfType(IAPViewTab.Credits).Returns(creditIap);
            iapManager.GetInAppsOfType(IAPViewTab.Gems).Returns(gemsIap);
            iapManager.GetInAppsOfType(IAPViewTab.Packages).Returns(packs);

            timeManager = TestUtils.Mock<ITimeManager>();
            timeManager.GetCurrentDateTime().Returns(DateTime.Now);
            
            var adsManager = TestUtils.Mock<IAdsManager>();
            adsManager.IsRewardReady().Returns(true);
        }
    }
}
