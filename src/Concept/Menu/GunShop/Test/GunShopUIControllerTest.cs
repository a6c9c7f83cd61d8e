/*
 * Runs Unity tests that load a scene, get the gun shop UI controller from the context and drive it
 * through the featured weapon offer, the weapon list and the upgrade panel. Before each test,
 * SetUp builds NSubstitute substitutes for the views and managers and adds them to Mocks. The
 * goods substitute writes purchases into the Crystals and Money fields, which the tests check, and
 * TearDown restores those fields. Each test must call LoadScene and then find GunShopTestHelper
 * before using the controller, because the substitutes read its weapon database only when they are
 * called.
 */
using NSubstitute;
using System.Collections;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;
using System;
using Brarorix.Concept.Menu.Upgrade;
using Brarorix.Concept.Menu.Equip;
using Brarorix.Injectro.Core;
using Brarorix.Concept.Global.Goods.Test;
using Brarorix.Injectro.Test.Integration;
using Brarorix.Concept.Global.Goods;
using System.Collections.Generic;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Menu.FeaturedWeapon;
using Brarorix.Concept.Global.TimeManager;
using Brarorix.Concept.Menu.YesOrNoDialog;

namespace Brarorix.Concept.Menu.GunShop.Test
{
	public class GunShopUIControllerTest : BaseLoadSceneForTest
	{
		protected override string SceneName { get => "GunShopUIControllerTestScene"; }
		
		/// <summary>
		/// Balances that the goods substitute writes into; the tests compare them with the expected
		/// amounts after each purchase.
		/// </summary>
		private int Crystals = 1000;
		private int Money = 10000;

		private int upgradesInProgressCount;

		/// <summary>
		/// Set in each test after LoadScene and still null while SetUp runs, so the substitutes
		/// reach it only inside their callbacks.
		/// </summary>
		private GunShopTestHelper testHelper;

		private IUpgradeView upgradeView;
		private IGunShopView gunShopView;
		private IFeaturedWeaponView featuredWeaponView;
		private IEquipView equipView;
		private IGoodsManagerForMock goodsManager;
		private IGunShopManager gunShopManager;

		[UnityTest]
		public IEnumerator Invoke_GunShopUIController_FeaturedWeaponControls()
		{
			yield return LoadScene();

			testHelper = UnityEngine.Object.FindObjectOfType<GunShopTestHelper>();

			IGunShopUIController controller = context.GetBean<IGunShopUIController>();
			controller.OnOpen();

			Assert.That(Crystals == 1000);
			Assert.That(Money == 10000);
			
			//When
			controller.InitFeaturedWeaponPanel();
			// The featured weapon is ID 5 with a sale value of 20 (from CreateGunShopManagerMock);
			// this purchase is expected to take 400 crystals and leave gold unchanged.
			controller.BuyGunWithDiscaunt();
			
			//Then
			Assert.That(Crystals == 600);
			Assert.That(Money == 10000);

			//When
			controller.TapToDetailsButtonClicked();

			//Then
			gunShopView.Received().OpenOnWeapon(Arg.Any<int>());
		}
		
		[UnityTest]
		public IEnumerator Invoke_GunShopUIController_GunShopControlls()
		{
			yield return LoadScene();

			testHelper = UnityEngine.Object.FindObjectOfType<GunShopTestHelper>();

			IGunShopUIController controller = context.GetBean<IGunShopUIController>();
			controller.OnOpen();

			controller.InitGunShopPanel(0);
			// Received() passes for one or more calls, while Received(1) below requires exactly
			// one.
			gunShopView.Received().RepaintChoiceGunTypePanel(Arg.Any<WeaponType>(), Arg.Any<Dictionary<WeaponType, string>>());
			gunShopView.Received().RepaintChoiceGunPanelView(Arg.Any<List<WeaponConfig>>());
			gunShopView.Received(1).SetEquippedGuns(Arg.Any<WeaponConfig[]>());
			gunShopView.Received(1).SetSelectedGun(Arg.Any<WeaponConfig>(), Arg.Any<WeaponConfig>(), Arg.Any<bool>(), Arg.Any<bool>());

			//When
			controller.GunTypeButtonClicked(WeaponType.Pistol);

			//Then
			gunShopView.Received().RepaintChoiceGunTypePanel(Arg.Any<WeaponType>(), Arg.Any<Dictionary<WeaponType, string>>());
			gunShopView.Received().RepaintChoiceGunPanelView(Arg.Any<List<WeaponConfig>>());
			// Counts are totals over the whole test: InitGunShopPanel and GunTypeButtonClicked
			// have each made one call, giving two, and GunButtonClicked below brings the total to
			// three.
			gunShopView.Received(2).SetEquippedGuns(Arg.Any<WeaponConfig[]>());
			gunShopView.Received(2).SetSelectedGun(Arg.Any<WeaponConfig>(), Arg.Any<WeaponConfig>(), Arg.Any<bool>(), Arg.Any<bool>());

			controller.GunButtonClicked(0);
			gunShopView.Received(3).SetEquippedGuns(Arg.Any<WeaponConfig[]>());
			gunShopView.Received(3).SetSelectedGun(Arg.Any<WeaponConfig>(), Arg.Any<WeaponConfig>(), Arg.Any<bool>(), Arg.Any<bool>());

			//When
			controller.UseButtonClicked();

			//Then
			upgradeView.Received().OpenOnWeapon(0);
			
			// The goods substitute marks weapon 0 as equipped and weapon 2 as only bought, so Use
			// is expected to open the upgrade view for weapon 0 and the equip offer for weapon 2.
			controller.GunButtonClicked(2);
			controller.UseButtonClicked();
			equipView.Received().OpenWeaponEquipOffer(2);
			
			//When
			Assert.That(Crystals == 1000);
			// Buying weapon 3 for gems is expected to record the purchase and take 100 crystals,
			// and buying weapon 4 for gold is expected to take 2000 gold.
			controller.GunButtonClicked(3);
			controller.BuyForGemButtonClicked();

			//Then
			goodsManager.Received().AddBoughtWeapon(3);
			Assert.That(Crystals == 900);
			Assert.That(Money == 10000);

			//When
			controller.GunButtonClicked(4);
			controller.BuyForGoldButtonClicked();

			//Then
			goodsManager.Received().AddBoughtWeapon(4);
			Assert.That(Money == 8000);
		}

		[UnityTest]
		public IEnumerator Invoke_GunShopUIController_UpgradeControlls()
		{
			yield return LoadScene();

			testHelper = UnityEngine.Object.FindObjectOfType<GunShopTestHelper>();

			IGunShopUIController controller = context.GetBean<IGunShopUIController>();
			controller.OnOpen();
			
			controller.InitUpgradePanelByID(0);
			upgradeView.Received().UpdateWeaponPrewiew(Arg.Any<GameObject>());
			Assert.That(Money == 10000);
			Assert.That(Crystals == 1000);
			
			//When
			controller.BuyUpgradeWithCoins();
			controller.BuyUpgradeWithGems();
			
			//Then
			Assert.That(Money == 10000);
			Assert.That(Crystals == 1000);
			
			//When
			controller.SelectUpgrade(1);
			Assert.That(Money == 10000);
			controller.BuyUpgradeWithCoins();
			
			//Then
			gunShopManager.Received().InstalUpgrade(0, 1, 60.0f);
			Assert.That(Money == 9000);
			
			controller.SkipUpgradeTimer();
			gunShopManager.Received().InstalUpgrade(0, 1, 0.0f);
			
			controller.SelectUpgrade(2);
			Assert.That(Crystals == 1000);
			
			//When
			controller.BuyUpgradeWithGems();
			
			//Then
			gunShopManager.Received().InstalUpgrade(0, 2, 0.0f);
			// A gem purchase installs upgrade 2 with 0 right away and costs 200 crystals.
			Assert.That(Crystals == 800);
			
			// Choosing a weapon for upgrade is expected to open the gun shop view, and opening the
			// equip panel is expected to open the equip offer.
			controller.SelectWeaponForUpgrade(4);
			gunShopView.Received().Open();
			
			controller.OpenEquipPanel();
			equipView.Received().OpenWeaponEquipOffer(Arg.Any<int>());
		}
		
		[SetUp]
		public void TestSetUp()
		{
			// Fresh substitutes are built before every test, because the fixture's fields are
			// shared between tests.
			upgradeView = Substitute.For<IUpgradeView>();
			Mocks.Add(upgradeView);
			
			gunShopView = Substitute.For<IGunShopView>();
			Mocks.Add(gunShopView);
			
			featuredWeaponView = Substitute.For<IFeaturedWeaponView>();
			Mocks.Add(featuredWeaponView);
			
			equipView = Substitute.For<IEquipView>();
			Mocks.Add(equipView);

			goodsManager = CreateGoodsManagerMock();

			gunShopManager = CreateGunShopManagerMock();

			CreateOtherMocks();
		}

		[TearDown]
		public void ResetDefault()
		{
			// NUnit reuses one fixture instance for all its tests, so without this reset a later
			// test would start with the balances an earlier test left behind.
			Crystals = 1000;
			Money = 10000;
		}

		private IGoodsManagerForMock CreateGoodsManagerMock()
		{
			IGoodsManagerForMock goodsManager = Substitute.For<IGoodsManagerForMock>();
			Mocks.Add(goodsManager);

			// Passing a lambda to Returns delays building the list until the controller asks,
			// which happens after testHelper is set; each call returns new configs for the first
			// four database weapons.
			goodsManager.GetBoughtWeapons().Returns((args) =>
			{
				List<WeaponConfig> result = new List<WeaponConfig>();
				for (int i = 0; i < 4; i++)
				{
					result.Add(new WeaponConfig(testHelper.TestWeaponDatabase.Weapons[i]));
				}
				return result;
			});

			// Weapons 0 and 1 count as equipped, and their configs are built again on each call.
			goodsManager.GetEquippedWeapons().Returns((args) =>
			{
				WeaponConfig[] result = new WeaponConfig[2];
				result[0] = new WeaponConfig(testHelper.TestWeaponDatabase.Weapons[0]);
				result[1] = new WeaponConfig(testHelper.TestWeaponDatabase.Weapons[1]);
				return result;
			});

			// Every weapon reports six upgrade levels, all at 0, which match the six limits of 5
			// set in CreateOtherMocks.
			goodsManager.GetWeaponUpgradesLevels(Arg.Any<int>()).Returns((args) => { return new int[] {0, 0, 0, 0, 0, 0 }; });

			//gem mock
			goodsManager.GetGoodsValue<int>(GoodsType.Crystalls).Returns(Crystals);
			// Returns(Crystals) above copied the int when setup ran, so GetGoodsValue keeps
			// reporting 1000 while these callbacks update the field.
			goodsManager.When((manager) => manager.SetGoodsValue<int>(GoodsType.Crystalls, Arg.Any<int>())).
				Do((args) =>
				{
					// args[1] is the new value, and Set overwrites the field with it.
					Crystals = (int)args[1];
				});

			//money mock
			goodsManager.GetGoodsValue<int>(GoodsType.Money).Returns(Money);
			goodsManager.When((manager) => manager.SetGoodsValue<int>(GoodsType.Money, Arg.Any<int>())).
				Do((args) =>
				{
					Money = (int)args[1];
				});

			// Change adds its second argument to the field, so an argument of -100 takes 1000
			// crystals down to 900.
			goodsManager.When((manager) => manager.ChangeGoodsValue<int>(GoodsType.Crystalls, Arg.Any<int>())).
				Do((args) =>
				{
					Crystals += (int)args[1];
				});

			goodsManager.When((manager) => manager.ChangeGoodsValue<int>(GoodsType.Money, Arg.Any<int>())).
				Do((args) =>
				{
					Money += (int)args[1];
				});

			return goodsManager;
		}

		private void CreateOtherMocks()
		{
			ITimeManager timeManager = Substitute.For<ITimeManager>();
			Mocks.Add(timeManager);
			// The lambda reads the clock on each call instead of fixing one time at setup.
			timeManager.GetCurrentDateTime().Returns((arg) => { return DateTime.Now; });

			IWeaponManager weaponManager = Substitute.For<IWeaponManager>();
			Mocks.Add(weaponManager);
			weaponManager.GetAllWeapons().Returns((arg) => { return testHelper.TestWeaponDatabase.Weapons; });
			weaponManager.GetUpgradeLimits().Returns(new int[] { 5, 5, 5, 5, 5, 5 });
			// GetWeapon ignores the levels array and returns the database weapon at the index
			// given as the first argument.
			weaponManager.GetWeapon(Arg.Any<int>(), Arg.Any<int[]>()).Returns((args) => { return testHelper.TestWeaponDatabase.Weapons[(int)args[0]]; });

			IYesOrNoPopupView yesOrNoView = Substitute.For<IYesOrNoPopupView>();
			Mocks.Add(yesOrNoView);
			// Runs the first Action argument at once, so any flow that asks through this popup
			// carries on without user input.
			yesOrNoView.When((view) => view.OpenWithMessage(Arg.Any<string>(), Arg.Any<string>(), Arg.Any<Action>(), Arg.Any<Action>())).Do((args) =>
			{
				((Action)args[2]).Invoke();
			});
		}

		private IGunShopManager CreateGunShopManagerMock()
		{

			IGunShopManager gunShopManager = Substitute.For<IGunShopManager>();
			Mocks.Add(gunShopManager);

			// Weapon 5 is on sale with a value of 20; the featured weapon test depends on these
			// values.
			gunShopManager.GetWeaponOnSale().Returns(5);
			gunShopManager.GetSaleValue().Returns(20);

			return gunShopManager;
		}
	}
}
