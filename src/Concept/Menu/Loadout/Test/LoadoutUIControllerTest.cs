/*
 * Plays the loadout screen in a loaded test scene against a substituted goods manager and checks
 * which calls reach the goods manager, the loadout view and the two shop views. Each test
 * registers the substitute through CreateMocks before LoadScene, then resolves the controller and
 * views from the scene context and drives the controller as the UI would. The mock data gives one
 * filled and one empty slot for both weapons and consumables, so clicks on slot 0 and slot 1 take
 * different paths.
 */
using System.Collections;
using System.Collections.Generic;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Goods.Test;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Menu.GunShop;
using Brarorix.Concept.Menu.Items;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Menu.Loadout.Test
{
	public class LoadoutUIControllerTest : BaseLoadSceneForTest
	{
		protected override string SceneName
		{
			get { return "LoadoutUIControllerTestScene"; }
		}

		[UnityTest]
		public IEnumerator Open_Shop_Panels()
		{
			CreateMocks();
			yield return LoadScene();
			ILoadoutUIController loadoutUIController = context.GetBean<ILoadoutUIController>();
			IGoodsManagerForMock goodsManager = context.GetBean<IGoodsManagerForMock>();
			ILoadoutView loadoutView = context.GetBean<ILoadoutView>();
			IGunShopView gunShopView = context.GetBean<IGunShopView>();
			IItemShopView itemShopView = context.GetBean<IItemShopView>();
			// OnOpen and OnFocus both run before the repaint checks, and the test expects them to
			// ask the goods manager for both equipped lists.
			loadoutUIController.OnOpen();
			loadoutUIController.OnFocus();
			goodsManager.Received().GetEquipedConsumables();
			goodsManager.Received().GetEquippedWeapons();
			loadoutView.ReceivedWithAnyArgs().RepaintLoadoutItem(Arg.Any<int>(), Arg.Any<bool>(), Arg.Any<Sprite>(), Arg.Any<string>(), Arg.Any<int>());
			// Slot 0 holds a configured item, so its click is expected to show a preview; slot 1
			// is null, so its click is expected to open the matching shop instead.
			loadoutUIController.ItemClicked(GoodsType.EquipedWeapons,0);
			loadoutView.ReceivedWithAnyArgs().RepaintLoadoutItemPreview(Arg.Any<GameObject>(), Arg.Any<string>(), Arg.Any<int>());
			loadoutUIController.ItemClicked(GoodsType.EquipedWeapons, 1);
			gunShopView.Received().Open();
			loadoutUIController.ItemClicked(GoodsType.EquipedConsumables, 0);
			loadoutView.ReceivedWithAnyArgs().RepaintLoadoutItemPreview(Arg.Any<GameObject>(), Arg.Any<string>(), Arg.Any<int>());
			loadoutUIController.ItemClicked(GoodsType.EquipedConsumables, 1);
			itemShopView.Received().Open();
		}

		[UnityTest]
		public IEnumerator Switch_Weapons_And_Items()
		{
			CreateMocks();
			yield return LoadScene();
			ILoadoutUIController loadoutUIController = context.GetBean<ILoadoutUIController>();
			IGoodsManagerForMock goodsManager = context.GetBean<IGoodsManagerForMock>();
			loadoutUIController.OnOpen();
			// With equipped slots [AmmoBag, None] and [0, -1], a switch is expected to swap the
			// two entries: slot 0 gets None or -1 and slot 1 gets AmmoBag or 0.
			loadoutUIController.ItemSwitchClicked();
			goodsManager.Received().ChangeEquipedConsumable(GoodsType.None, 0);
			goodsManager.Received().ChangeEquipedConsumable(GoodsType.AmmoBag, 1);
			loadoutUIController.WeaponSwitchClicked();
			goodsManager.Received().ChangeEquipedWeapons(-1, 0);
			goodsManager.Received().ChangeEquipedWeapons(0, 1);
		}

		/// <summary>
		/// Must run before LoadScene so the scene context resolves IGoodsManagerForMock to this
		/// substitute.
		/// </summary>
		public void CreateMocks()
		{
			IGoodsManagerForMock goodsManager = Substitute.For<IGoodsManagerForMock>();
			goodsManager.GetEquippedWeapons().Returns(new[]
			{
				new WeaponConfig
				{
					Stats = new[]
					{
						new WeaponStat
						{
							StatType = WeaponStatType.Power
						}
					}
				},
				null
			});

			goodsManager.GetEquipedConsumables().Returns(new[] { new ItemConfig(), null });
			// These arrays mirror the config arrays above: weapon id 0 and AmmoBag fill slot 0,
			// while -1 and None mark slot 1 as empty.
			goodsManager.GetGoodsValue<int[]>(GoodsType.EquipedWeapons).Returns(new[] { 0, -1 });
			goodsManager.GetGoodsValue<GoodsType[]>(GoodsType.EquipedConsumables).Returns(new[] { GoodsType.AmmoBag, GoodsType.None });
			Mocks.Add<IGoodsManagerForMock>(goodsManager);
		}
	}
}
