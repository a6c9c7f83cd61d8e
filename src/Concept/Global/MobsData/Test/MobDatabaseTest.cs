/*
 * Play-mode test that loads a scene and takes the mob database from the scene's helper component.
 * It checks that every name in SelectiveStringTagsContainer.MobNames resolves to non-null stats,
 * then checks that BaseEnemy has the exact values set in the test scene.
 */
using System.Collections;
using Brarorix.Injectro.Test.Integration;
using NUnit.Framework;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Global.MobsData.Test
{
    public class MobDatabaseTest : BaseLoadSceneForTest
    {
        protected override string SceneName { get { return "MobsDataTestScene"; } }

        [UnityTest]
        public IEnumerator GetMobStats_works_properly()
        {
            yield return LoadScene();

            var mobDatabase = UnityEngine.Object.FindObjectOfType<MobDataTestHelper>().databse;
            for (int i = 0; i < SelectiveStringTagsContainer.MobNames.Length; i++)
            {
                // Only non-null is checked for each name; field values are verified for BaseEnemy
                // alone below.
                Assert.That(mobDatabase.GetMobStats(SelectiveStringTagsContainer.MobNames[i]), Is.Not.Null);
            }
            var baseEnemyStats = mobDatabase.GetMobStats("BaseEnemy");
            Assert.That(baseEnemyStats.ModelPrefab, Is.Not.Null);
            Assert.That(baseEnemyStats.ModelPrefab.GetComponent<UnityEngine.Animator>(), Is.Not.Null);
            // 555 down to 111 are the values set on the database that the test scene references,
            // so editing that data breaks these assertions.
            Assert.That(baseEnemyStats.MaxHealth, Is.EqualTo(555));
            Assert.That(baseEnemyStats.MovementSpeed, Is.EqualTo(444));
            Assert.That(baseEnemyStats.AttackSpeed, Is.EqualTo(333));
            Assert.That(baseEnemyStats.AttackDamage, Is.EqualTo(222));
            Assert.That(baseEnemyStats.Reward, Is.EqualTo(111));
        }
    }
}
