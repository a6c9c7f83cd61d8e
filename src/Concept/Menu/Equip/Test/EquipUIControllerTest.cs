/*
 * Integration tests for the equip controller with a substituted goods manager. Each test opens a
 * weapon or consumable offer, then checks which equipment list was read and which description text
 * was chosen. It then clicks slots and checks the id or type and the slot index passed to the
 * goods manager.
 */
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Goods.Test;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using System.Collections;
using Brarorix.Concept.Menu.Equip;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Menu.Equip.Test
{
	public class EquipUIControllerTest : BaseLoadSceneForTest
	{
		private IGoodsManagerForMock goodsManager;

		protected override string SceneName => "EquipUIControllerTestScene";

		[UnityTest]
		public IEnumerator Weapon_Equip()
		{
			CreateMocks();
			yield return LoadScene();
			IEquipUIController controller = context.GetBean<IEquipUIController>();
			IEquipView view = context.GetBean<IEquipView>();

			controller.DisplayEquipWeaponOffer(11);
			goodsManager.Received().GetEquippedWeapons();
			goodsManager.DidNotReceive().GetEquipedConsumables();
			// The view bean is checked with Received, so the scene provides it as a substitute
			// too.
			view.Received().ChangeDescriptionText(true);
			
			controller.EquipInSecondSlotClicked();
			goodsManager.Received().ChangeEquipedWeapons(11, 1);

			// A second offer without closing checks that the recorded weapon id is replaced; the
			// slot index is 0 this time.
			controller.DisplayEquipWeaponOffer(22);
			controller.EquipInFirstSlotClicked();
			goodsManager.Received().ChangeEquipedWeapons(22, 0);
		}

		[UnityTest]
		public IEnumerator Item_Equip()
		{
			CreateMocks();
			yield return LoadScene();
			IEquipUIController controller = context.GetBean<IEquipUIController>();
			IEquipView view = context.GetBean<IEquipView>();

			controller.DisplayEquipItemOffer(GoodsType.AmmoBag);
			// Checks the inverse of the weapon test: only the consumables list is read, and the
			// item description is chosen.
			goodsManager.DidNotReceive().GetEquippedWeapons();
			goodsManager.Received().GetEquipedConsumables();
			view.Received().ChangeDescriptionText(false);

			controller.EquipInSecondSlotClicked();
			goodsManager.Received().ChangeEquipedConsumable(GoodsType.AmmoBag, 1);

			controller.DisplayEquipItemOffer(GoodsType.Grenades);
			controller.EquipInFirstSlotClicked();
			goodsManager.Received().ChangeEquipedConsumable(GoodsType.Grenades, 0);
		}

		private void CreateMocks()
		{
			goodsManager = Substitute.For<IGoodsManagerForMock>();
			// Two-entry arrays are needed because the controller reads slots 0 and 1 directly when
			// repainting.
			goodsManager.GetEquippedWeapons().Returns(new WeaponConfig[] {new WeaponConfig(), new WeaponConfig()});
			goodsManager.GetEquipedConsumables().Returns(new ItemConfig[] {new ItemConfig(), new ItemConfig()});
			// Registered before LoadScene, so the scene context injects this substitute in place
			// of a goods manager.
			Mocks.Add<IGoodsManagerForMock>(goodsManager);
		}
	}
}
