/*
 * Integration tests for the item shop controller. Each test registers NSubstitute mocks before
 * LoadScene and then fetches them back from the scene context with GetBean. The tests drive the
 * controller through OnOpen, SelectItem, Buy and InteractionClicked. They check the calls that
 * reach the goods manager, the equip view and the energy manager. The mocked item manager supplies
 * a fixed list of five configs, and the mocked goods manager reports 5 of every goods type, so
 * only the cheapest items can be paid for.
 */
using System.Collections;
using System.Collections.Generic;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Goods.Test;
using Brarorix.Concept.Global.Items;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Menu.Items.Test
{
    public class ItemShopUIControllerTest : BaseLoadSceneForTest
    {
        /// <summary>
        /// The order of these configs matters: AmmoBag is first, and the tests rely on it being the
        /// item acted on right after OnOpen, with no SelectItem call. Prices are set so that
        /// AmmoBag (1 gold) and BronzeCrate (1 gem) are affordable with the mocked balance of 5.
        /// HealthPacks (100 gold) is not.
        /// </summary>
        private readonly ItemConfig[] testConfigs = new[]
        {
            new ItemConfig()
            {
                ItemType = GoodsType.AmmoBag,
                ItemUsageType = ItemUsageType.UseInGame,
                GoldPrice = 1
            },
            
            new ItemConfig()
            {
                ItemType = GoodsType.BronzeCrate,
                ItemUsageType = ItemUsageType.UseInMenu,
                GemPrice = 1
            },
            
            new ItemConfig()
            {
                ItemType = GoodsType.HealthPacks,
                ItemUsageType = ItemUsageType.UseInGame,
                GoldPrice = 100
            },
            
            new ItemConfig()
            {
                ItemType = GoodsType.SmallBattery,
                ItemUsageType = ItemUsageType.UseInMenu,
                GoldPrice = 1000
            },
            
            new ItemConfig()
            {
                ItemType = GoodsType.BigBattery,
                ItemUsageType = ItemUsageType.UseInMenu,
                GoldPrice = 2000
            }
        };

        /// <summary>
        /// Used only as the ref argument inside the WhenForAnyArgs expression; because any
        /// arguments match, its value is never read.
        /// </summary>
        private List<ItemConfig> refList;

        protected override string SceneName
        {
            get { return "ItemShopUIControllerTestScene"; }
        }

        [UnityTest]
        public IEnumerator Buy_And_NotBuy_Items()
        {
            CreateMocks();

            yield return LoadScene();

            var shopController = context.GetBean<Concept.Menu.Items.IItemShopUIController>();
            var goodsManager = context.GetBean<IGoodsManagerForMock>();

            shopController.OnOpen();
            
            // No item was selected, so this buys the first config, AmmoBag. Passing false pays
            // with Money, charging GoldPrice 1, and leaves Crystalls untouched.
            shopController.Buy(false);

            goodsManager.Received().ChangeGoodsValue(GoodsType.AmmoBag, 1);
            goodsManager.Received().ChangeGoodsValue(GoodsType.Money, -1);
            goodsManager.DidNotReceive().ChangeGoodsValue(GoodsType.Crystalls, Arg.Any<int>());
            goodsManager.ClearReceivedCalls();
            
            shopController.SelectItem(GoodsType.BronzeCrate);
            // Passing true pays with Crystalls at GemPrice 1, and Money must not change.
            shopController.Buy(true);

            goodsManager.Received().ChangeGoodsValue(GoodsType.BronzeCrate, 1);
            goodsManager.Received().ChangeGoodsValue(GoodsType.Crystalls, -1);
            goodsManager.DidNotReceive().ChangeGoodsValue(GoodsType.Money, Arg.Any<int>());
            goodsManager.ClearReceivedCalls();
            
            shopController.SelectItem(GoodsType.HealthPacks);
            // HealthPacks costs 100 gold against a balance of 5, so no goods may change at all.
            shopController.Buy(false);
            
            goodsManager.DidNotReceive().ChangeGoodsValue(GoodsType.HealthPacks, Arg.Any<int>());
            goodsManager.DidNotReceive().ChangeGoodsValue(GoodsType.Crystalls, Arg.Any<int>());
            goodsManager.DidNotReceive().ChangeGoodsValue(GoodsType.Money, Arg.Any<int>());
        }
        
        [UnityTest]
        public IEnumerator Equip_And_Use_Items()
        {
            CreateMocks();

            yield return LoadScene();

            var shopController = context.GetBean<Concept.Menu.Items.IItemShopUIController>();
            var equipController = context.GetBean<Concept.Menu.Equip.IEquipView>();

            shopController.OnOpen();
            
            // AmmoBag is UseInGame, so interacting with it opens the equip offer.
            shopController.InteractionClicked();

            equipController.Received().OpenItemEquipOffer(GoodsType.AmmoBag);
            equipController.ClearReceivedCalls();

            shopController.SelectItem(GoodsType.BronzeCrate);
            // BronzeCrate is UseInMenu, so no equip offer may open.
            shopController.InteractionClicked();
            
            equipController.DidNotReceive().OpenItemEquipOffer(Arg.Any<GoodsType>());
        }
        
        [UnityTest]
        public IEnumerator Batterys_Restores_Energy()
        {
            CreateMocks();

            // Registered before LoadScene so the scene receives this substitute and the test can
            // assert on it directly.
            var energyManager = Substitute.For<Menu.Energy.IEnergyManager>();
            Mocks.Add(energyManager);

            yield return LoadScene();

            var shopController = context.GetBean<Concept.Menu.Items.IItemShopUIController>();
            var equipController = context.GetBean<Concept.Menu.Equip.IEquipView>();

            shopController.OnOpen();

            shopController.SelectItem(GoodsType.SmallBattery);
            // Small and big batteries are UseInMenu: instead of an equip offer, the small one adds
            // 1 energy and the big one refills it through RestoreEnergy.
            shopController.InteractionClicked();

            equipController.DidNotReceive().OpenItemEquipOffer(GoodsType.SmallBattery);
            energyManager.Received().ChangeEnergy(1);
            
            shopController.SelectItem(GoodsType.BigBattery);
            shopController.InteractionClicked();
            
            equipController.DidNotReceive().OpenItemEquipOffer(GoodsType.BigBattery);
            energyManager.Received().RestoreEnergy();
        }
        
        private void CreateMocks()
        {
            // The callback fills whatever list the controller passes by ref, adding all five test
            // configs in array order.
            var itemManager = TestUtils.Mock<IItemManager>();
            itemManager
                .WhenForAnyArgs(manager => manager.GetConsumableConfigs(ref refList))
                .Do(info =>
                {
                    foreach (var config in testConfigs)
                    {
                        ((List<ItemConfig>) info[0]).Add(config);
                    }
                });
            
            var goodsManager = Substitute.For<IGoodsManagerForMock>();
            // Every goods type reports a balance of 5, whatever is asked for.
            goodsManager.GetGoodsValue<int>(Arg.Any<GoodsType>()).Returns(5);
            Mocks.Add(goodsManager);
        }
    }
}
