/*
 * Integration test that loads ItemManagerTestScene and gets IItemManager from the context. It
 * checks that the HealthPacks config matches the values stored in the scene's item database asset.
 * It also checks that a goods type with no entry gives null.
 */
using System.Collections;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;
using Brarorix.Concept.Global.Goods;
using Brarorix.Injectro.Test.Integration;

namespace Brarorix.Concept.Global.Items.Test
{
    public class ItemManagerTest : BaseLoadSceneForTest
    {
        protected override string SceneName => "ItemManagerTestScene";

        [UnityTest]
        public IEnumerator GetItemConfig_works_properly()
        {
            yield return LoadScene();

            IItemManager itemManager = context.GetBean<IItemManager>();

            var healthPackItemConfig = itemManager.GetItemConfig(GoodsType.HealthPacks);

            Assert.That(
                healthPackItemConfig.Name, 
                Is.EqualTo("Awesome Item"));
            
            // The expected text spans two lines, matching the multi-line TextArea field.
            Assert.That(
                healthPackItemConfig.Description, 
                Is.EqualTo("Absolute\nawesomeness"));

            Assert.That(
                healthPackItemConfig.ShopModel.GetComponent<Animator>(), 
                Is.Not.Null);
            
            Assert.That(
                healthPackItemConfig.PlayModel.name, 
                Is.EqualTo("AwesomeSphere"));
            
            Assert.That(
                healthPackItemConfig.GemPrice, 
                Is.EqualTo(999999));
            
            Assert.That(
                healthPackItemConfig.GoldPrice, 
                Is.EqualTo(1000000));
            
            // The asset has no icon for this item, and the copy keeps that null.
            Assert.That(
                healthPackItemConfig.Icon, 
                Is.Null);
            
            // AmmoBag has no entry in the test database, so the linear search falls through to
            // null.
            var itemConfigForNonExistedData = itemManager.GetItemConfig(GoodsType.AmmoBag);
            
            Assert.That(itemConfigForNonExistedData, Is.Null);

            yield return null;
        }
    }
}
