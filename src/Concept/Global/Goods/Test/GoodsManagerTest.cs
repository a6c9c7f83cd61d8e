/*
 * Play-mode tests for the goods manager that the global context provides once a test scene is
 * loaded. Each test builds NSubstitute fakes for the preference manager, and often for the weapon
 * or item manager, and registers them before loading the scene. It then takes the manager from the
 * context and checks values, change events and the calls the fakes received. Order matters: mocks
 * first, then LoadScene, then GetBean, because globalContext is only assigned after a load
 * finishes. The two teardowns clear the registered mocks and destroy the scene's root objects, so
 * one test's state does not leak into the next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Common;
using Brarorix.Concept.Common.Test;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Injectro.Core;
using NSubstitute;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;
using Object = UnityEngine.Object;

namespace Brarorix.Concept.Global.Goods.Test
{
  /// <summary>
  /// Every test is a coroutine run by UnityTest, so it can yield frames while a scene loads
  /// asynchronously.
  /// </summary>
  public class GoodsManagerTest
  {
    /// <summary>
    /// Scene loaded by every test before it asks the context for the manager.
    /// </summary>
    private const string FirstSceneName = "GoodsManagerTestScene";
    /// <summary>
    /// Used only by the scene-change test, to check that scene-scoped listeners are dropped while
    /// global ones survive.
    /// </summary>
    private const string SecondSceneName = "GoodsManagerTestScene2";

    /// <summary>
    /// Assigned by LoadScene after the load completes. It is null until the first load, so tests
    /// must not read it before yielding LoadScene.
    /// </summary>
    private GlobalContext globalContext;

    [TearDown]
    public void ClearMocks()
    {
      // Removes the fakes a test registered, so stubs such as the fixed money value of 666 do not
      // affect a later test.
      Mocks.ClearMocks();
    }

    [TearDown]
    public void DestroyEveryObject()
    {
      // Returns only active loaded objects, including children. The loop below filters them down
      // to roots.
      var objects = Object.FindObjectsOfType<GameObject>();
      int counter = 0;
      foreach (var gameObject in objects)
      {
        // Only root objects are destroyed, because destroying a root also removes its children.
        // The null check uses Unity's overloaded equality, which reports a destroyed object as
        // null.
        if (gameObject != null && gameObject.transform.parent == null)
        {
          Object.DestroyImmediate(gameObject);
          counter++;
        }
      }

      // The count covers roots only. Three roots with five children each log "3 objects
      // destroyed".
      Debug.LogFormat("{0} objects destroyed", counter);
    }

    /// <summary>
    /// Yields one frame at a time until the asynchronous load reports isDone. Only then does it
    /// cache GlobalContext.Instance. LoadSceneAsync with no mode replaces the current scene.
    /// </summary>
    public IEnumerator LoadScene(string name)
    {
      var operation = SceneManager.LoadSceneAsync(name);
      while (!operation.isDone)
      {
        yield return null;
      }

      globalContext = GlobalContext.Instance;
    }

    [UnityTest]
    public IEnumerator Invoke_GoodsManager_LoadMoneyAndCrystalls()
    {
      IPreferenceManager preferenceManager =
        Substitute.For<IPreferenceManager>();

      Mocks.Add(preferenceManager);

      // callInfo[1] is the second argument, the default value the caller supplies. Both collection
      // loads therefore return whatever default the manager passes in, as if nothing had been
      // saved.
      preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtWeapons], Arg.Any<List<int>>()).Returns(callInfo => callInfo[1]);
      preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtUpgrades], Arg.Any<Dictionary<int, int[]>>()).Returns(callInfo => callInfo[1]);

      // Money and crystal loads return fixed numbers, so the assertions below can confirm the
      // manager starts from the stored values and not from its defaults.
      preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.Money], Arg.Any<int>()).Returns(666);
      preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.Crystalls], Arg.Any<int>()).Returns(777);

      IWeaponManager weaponManager = Substitute.For<IWeaponManager>();
      Mocks.Add(weaponManager);

      // Any weapon lookup returns the same single WeaponConfig instance. That is enough for code
      // that only needs a non-null config.
      weaponManager.GetWeapon(Arg.Any<int>(), Arg.Any<int[]>()).Returns(new WeaponConfig());

      yield return LoadScene(FirstSceneName);

      IGoodsManager manager = globalContext.GetBean<IGoodsManager>();

      Assert.That(manager.Money, Is.EqualTo(666));
      Assert.That(manager.Crystalls, Is.EqualTo(777));

      // Received() with no count passes if LoadValue was called with any key and any int at least
      // once.
      preferenceManager.Received().LoadValue(Arg.Any<string>(), Arg.Any<int>());
      yield return null;
    }

    [UnityTest]
    public IEnumerator Invoke_GoodsManager_SaveMoneyAndCrystalls()
    {
      IPreferenceManager preferenceManager =
        Substitute.For<IPreferenceManager>();

      Mocks.Add(preferenceManager);

      preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtWeapons], Arg.Any<List<int>>()).Returns(callInfo => callInfo[1]);
      preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtUpgrades], Arg.Any<Dictionary<int, int[]>>()).Returns(callInfo => callInfo[1]);
      
      IWeaponManager weaponManager = Substitute.For<IWeaponManager>();
      Mocks.Add(weaponManager);

      weaponManager.GetWeapon(Arg.Any<int>(), Arg.Any<int[]>()).Returns(new WeaponConfig());

      yield return LoadScene(FirstSceneName);

      IGoodsManager manager = globalContext.GetBean<IGoodsManager>();

      // Each setter is expected to persist its new value right away. The checks below match on the
      // value only, not on the key.
      manager.Money = 111;
      manager.Crystalls = 222;

      preferenceManager.Received().SaveValue(Arg.Any<string>(), 111);
      preferenceManager.Received().SaveValue(Arg.Any<string>(), 222);
      yield return null;
    }

    [UnityTest]
    public IEnumerator Invoke_GoodsManager_ChangeMoney()
    {
      IPreferenceManager preferenceManager =
        Substitute.For<IPreferenceManager>();

      Mocks.Add(preferenceManager);

      preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtWeapons], Arg.Any<List<int>>()).Returns(callInfo => callInfo[1]);
      preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtUpgrades], Arg.Any<Dictionary<int, int[]>>()).Returns(callInfo => callInfo[1]);
      
      IWeaponManager weaponManager = Substitute.For<IWeaponManager>();
      Mocks.Add(weaponManager);

      weaponManager.GetWeapon(Arg.Any<int>(), Arg.Any<int[]>()).Returns(new WeaponConfig());

      yield return LoadScene(FirstSceneName);

      IGoodsManager manager = globalContext.GetBean<IGoodsManager>();

      var money = manager.GetGoodsValue<int>(GoodsType.Money);

      manager.ChangeGoodsValue(GoodsType.Money, 500);
      // Money may be capped, so either the plain sum or the maximum is accepted. Starting from 0,
      // adding 500 must give 500, or the maximum if the cap is lower.
      Assert.That(manager.GetGoodsValue<int>(GoodsType.Money), Is.EqualTo(money + 500).Or.EqualTo(manager.GetMaximumValue<int>(GoodsType.Money)));

      money = manager.GetGoodsValue<int>(GoodsType.Money);
      manager.ChangeGoodsValue(GoodsType.Money, -999);
      // The same rule at the low end. From 500, subtracting 999 gives -499 unless the minimum, for
      // example 0, clamps it.
      Assert.That(manager.GetGoodsValue<int>(GoodsType.Money), Is.EqualTo(money - 999).Or.EqualTo(manager.GetMinimumValue<int>(GoodsType.Money)));

      money = manager.Money;
      manager.Money += 1111;
      // The property setter goes through the same clamping as ChangeGoodsValue. Money += 1111 is a
      // read followed by a set.
      Assert.That(manager.Money, Is.EqualTo(money + 1111).Or.EqualTo(manager.GetMaximumValue<int>(GoodsType.Money)));

      // Setting int.MaxValue directly must clamp to the configured maximum. int.MinValue below
      // must clamp to the minimum.
      manager.Money = int.MaxValue;
      Assert.That(manager.Money, Is.EqualTo(manager.GetMaximumValue<int>(GoodsType.Money)));

      manager.Money = int.MinValue;
      Assert.That(manager.Money, Is.EqualTo(manager.GetMinimumValue<int>(GoodsType.Money)));
      yield return null;
    }

    [UnityTest]
    public IEnumerator Invoke_GoodsManager_ChangeEventTest()
    {
      IPreferenceManager preferenceManager =
        Substitute.For<IPreferenceManager>();

      Mocks.Add(preferenceManager);

      preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtWeapons], Arg.Any<List<int>>()).Returns(callInfo => callInfo[1]);
      preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtUpgrades], Arg.Any<Dictionary<int, int[]>>()).Returns(callInfo => callInfo[1]);
      
      IWeaponManager weaponManager = Substitute.For<IWeaponManager>();
      Mocks.Add(weaponManager);

      weaponManager.GetWeapon(Arg.Any<int>(), Arg.Any<int[]>()).Returns(new WeaponConfig());

      yield return LoadScene(FirstSceneName);

      IGoodsManager manager = globalContext.GetBean<IGoodsManager>();

      int money = manager.GetGoodsValue<int>(GoodsType.Money);
      int crystalls = manager.GetGoodsValue<int>(GoodsType.Crystalls);

      // Each listener copies the event value into the local. After a change, the manager's value
      // equals the local only if an event fired carrying the new value. If no event fired, money
      // would stay 100 behind and the assertion would fail.
      manager.AddListener(new GoodsEventMoney(), moneyChange => money = (int) moneyChange.GetValue(),
        EventContextType.Scene);
      manager.AddListener(new GoodsEventCrystalls(),
        crystallsChange => crystalls = (int) crystallsChange.GetValue(), EventContextType.Scene);

      manager.Money += 100;
      Assert.That(manager.Money, Is.EqualTo(money));
      Assert.That(manager.Crystalls, Is.EqualTo(crystalls));

      // Two changes in a row: the second event must overwrite the first. The crystal local must
      // end at old + 1000 - 100, or at whatever value clamping produces.
      manager.Crystalls += 1000;
      manager.Crystalls -= 100;
      Assert.That(manager.Money, Is.EqualTo(money));
      Assert.That(manager.Crystalls, Is.EqualTo(crystalls));
      yield return null;
    }

    [UnityTest]
    public IEnumerator Invoke_GoodsManager_ClearEventsOnChangeScene()
    {
      IPreferenceManager preferenceManager =
        Substitute.For<IPreferenceManager>();

      Mocks.Add(preferenceManager);

      preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtWeapons], Arg.Any<List<int>>()).Returns(callInfo => callInfo[1]);
      preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtUpgrades], Arg.Any<Dictionary<int, int[]>>()).Returns(callInfo => callInfo[1]);
      
      IWeaponManager weaponManager = Substitute.For<IWeaponManager>();
      Mocks.Add(weaponManager);

      weaponManager.GetWeapon(Arg.Any<int>(), Arg.Any<int[]>()).Returns(new WeaponConfig());

      yield return LoadScene(FirstSceneName);

      IGoodsManager manager = globalContext.GetBean<IGoodsManager>();

      // Both locals start at 0. The scene listener is expected never to run, so it should still
      // hold 0 when checked.
      int sceneMoney = 0, globalMoney = 0;
      manager.AddListener(new GoodsEventMoney(), moneyChange => sceneMoney = (int) moneyChange.GetValue(),
        EventContextType.Scene);
      // Registered with the Global context type, so it is expected to survive the scene switch
      // below.
      manager.AddListener(new GoodsEventMoney(), moneyChange => globalMoney = (int) moneyChange.GetValue(),
        EventContextType.Global);

      // The manager reference taken before the switch is still used afterwards, so the events come
      // from the same bean.
      yield return LoadScene(SecondSceneName);
      manager.Money += 100;

      // Holds only as long as the manager's money after adding 100 is not 0, because sceneMoney
      // keeps its initial 0.
      Assert.That(sceneMoney, Is.Not.EqualTo(manager.Money));
      Assert.That(globalMoney, Is.EqualTo(manager.Money));
      yield return null;
    }

    [UnityTest]
    public IEnumerator Invoke_GoodsManager_GetBoughtWeapons()
    {
      IPreferenceManager preferenceManager =
        Substitute.For<IPreferenceManager>();

      Mocks.Add(preferenceManager);

      preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtWeapons], Arg.Any<List<int>>()).Returns(callInfo => callInfo[1]);
      preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtUpgrades], Arg.Any<Dictionary<int, int[]>>()).Returns(callInfo => callInfo[1]);

      // No weapon-manager fake is registered here. The count check depends on the default
      // bought-weapon list being non-empty, since the stub hands that default back unchanged.
      yield return LoadScene(FirstSceneName);

      IGoodsManager manager = globalContext.GetBean<IGoodsManager>();
      List<WeaponConfig> bought = manager.GetBoughtWeapons();

      preferenceManager.Received().LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtWeapons], Arg.Any<List<int>>());
      Assert.That(bought.Count, Is.Not.EqualTo(0));
      yield return null;
    }

    [UnityTest]
    public IEnumerator Invoke_GoodsManager_GetBoughtWeaponConfig()
    {
      IPreferenceManager preferenceManager =
        Substitute.For<IPreferenceManager>();

      Mocks.Add(preferenceManager);

      preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtWeapons], Arg.Any<List<int>>()).Returns(callInfo => callInfo[1]);
      preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtUpgrades], Arg.Any<Dictionary<int, int[]>>()).Returns(callInfo => callInfo[1]);
      
      IWeaponManager weaponManager = Substitute.For<IWeaponManager>();
      Mocks.Add(weaponManager);

      weaponManager.GetWeapon(Arg.Any<int>(), Arg.Any<int[]>()).Returns(new WeaponConfig());

      yield return LoadScene(FirstSceneName);

      IGoodsManager manager = globalContext.GetBean<IGoodsManager>();
      // Index 0 must resolve to a config. Index 312 is expected to lie outside the bought list and
      // give null rather than throw.
      WeaponConfig firstWeaponConfig = manager.GetBoughtWeaponConfig(0);
      WeaponConfig lastWeaponConfig = manager.GetBoughtWeaponConfig(312);

      preferenceManager.Received().LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtWeapons], Arg.Any<List<int>>());
      Assert.That(firstWeaponConfig, Is.Not.Null);
      Assert.That(lastWeaponConfig, Is.Null);
      yield return null;
    }

    [UnityTest]
    public IEnumerator Invoke_GoodsManager_AddWeapon()
    {
      IPreferenceManager preferenceManager =
        Substitute.For<IPreferenceManager>();

      Mocks.Add(preferenceManager);

      preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtWeapons], Arg.Any<List<int>>()).Returns(callInfo => callInfo[1]);
      preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtUpgrades], Arg.Any<Dictionary<int, int[]>>()).Returns(callInfo => callInfo[1]);

      yield return LoadScene(FirstSceneName);

      IGoodsManager manager = globalContext.GetBean<IGoodsManager>();

      var weaponID = 3;
      bool weaponWasBought = false;
      // The bought-weapons event carries a List<int> of weapon ids. The flag turns true only if
      // that list already contains id 3 when the event fires.
      manager.AddListener(new GoodsEventBoughtWeapons(), someEvent => { weaponWasBought = ((List<int>) someEvent.GetValue()).Contains(weaponID); }, EventContextType.Scene);

      manager.AddBoughtWeapon(weaponID);

      Assert.That(weaponWasBought, Is.True);
      // Adding a weapon must persist the whole bought list under its key, not only the new id.
      preferenceManager.Received().SaveValue(KeysContainer.GoodsKeys[GoodsType.BoughtWeapons], Arg.Any<List<int>>());
      yield return null;
    }

    [UnityTest]
    public IEnumerator Invoke_GoodsManager_GetWeaponUpgrades()
    {
      IPreferenceManager preferenceManager =
        Substitute.For<IPreferenceManager>();

      Mocks.Add(preferenceManager);

      preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtWeapons], Arg.Any<List<int>>()).Returns(callInfo => callInfo[1]);
      preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtUpgrades], Arg.Any<Dictionary<int, int[]>>()).Returns(callInfo => callInfo[1]);

      yield return LoadScene(FirstSceneName);

      IGoodsManager manager = globalContext.GetBean<IGoodsManager>();
      // Reading levels is expected to load both the saved upgrade dictionary and the set stored
      // under the upgrade key plus "InProgress". The weapon at index 0 must report six levels.
      int[] upgrades = manager.GetWeaponUpgradesLevels(0);
      
      preferenceManager.Received().LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtUpgrades],Arg.Any<Dictionary<int, int[]>>());
      preferenceManager.Received().LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtUpgrades] + "InProgress",Arg.Any<HashSet<UpgradeProgressInfo>>());

      Assert.That(upgrades.Length, Is.EqualTo(6));
      yield return null;
    }

    [UnityTest]
    public IEnumerator Invoke_GoodsManager_ChangeWeaponUpgrades()
    {
      IPreferenceManager preferenceManager =
        Substitute.For<IPreferenceManager>();

      Mocks.Add(preferenceManager);

      preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtWeapons], Arg.Any<List<int>>()).Returns(callInfo => callInfo[1]);
      preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtUpgrades], Arg.Any<Dictionary<int, int[]>>()).Returns(callInfo => callInfo[1]);

      yield return LoadScene(FirstSceneName);

      IGoodsManager manager = globalContext.GetBean<IGoodsManager>();
     

    }
    
    [UnityTest]
    public IEnumerator Invoke_GoodsManager_AddAndRemoveUpgradesFromProgress()
    {
      IPreferenceManager preferenceManager =
        Substitute.For<IPreferenceManager>();

      Mocks.Add(preferenceManager);

      preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtWeapons], Arg.Any<List<int>>()).Returns(callInfo => callInfo[1]);
      preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtUpgrades], Arg.Any<Dictionary<int, int[]>>()).Returns(callInfo => callInfo[1]);
      // The in-progress set is passed through like the other collections, so the manager starts
      // with its own default set. For the Count checks below to hold, that default must be empty.
      preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtUpgrades] + "InProgress", Arg.Any<HashSet<UpgradeProgressInfo>>()).Returns(callInfo=>callInfo[1]);

      yield return LoadScene(FirstSceneName);

      IGoodsManager manager = globalContext.GetBean<IGoodsManager>();
      
      var newUpgradeInfo = new UpgradeProgressInfo(10,3,1305);
      // Adding to the in-progress list must save the whole set with the new entry included. The
      // Arg.Is predicate checks membership, not the set's size.
      manager.AddUpgradeToProgressList(newUpgradeInfo);
      preferenceManager.Received().SaveValue(KeysContainer.GoodsKeys[GoodsType.BoughtUpgrades] + "InProgress", Arg.Is<HashSet<UpgradeProgressInfo>>(hs=>hs.Contains(newUpgradeInfo)));
      
      var upgradesList = manager.GetUpgradesInProgress();
      Assert.That(upgradesList.Count, Is.EqualTo(1));
      Assert.That(upgradesList.Contains(newUpgradeInfo), Is.True);
      
      // Removal is checked only through GetUpgradesInProgress: the count must go back from 1 to 0.
      manager.RemoveUpgradeFromProgressList(newUpgradeInfo);
      
      upgradesList = manager.GetUpgradesInProgress();
      Assert.That(upgradesList.Count, Is.EqualTo(0));
      Assert.That(upgradesList.Contains(newUpgradeInfo), Is.False);
      yield return null;
    }

    [UnityTest]
    public IEnumerator AutoEquip_works()
    {
      // Substitutes here come from the test helper, not from Substitute.For plus Mocks.Add as in
      // the other tests.
      var preferenceManager = Brarorix.Concept.Common.TestHelpers.TestUtils.Mock<IPreferenceManager>();
      preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtWeapons], Arg.Any<List<int>>()).Returns(callInfo => callInfo[1]);
      preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.BoughtUpgrades], Arg.Any<Dictionary<int, int[]>>()).Returns(callInfo => callInfo[1]);
      // Equipped consumables are passed through like the other collections, so the manager starts
      // from its default array.
      preferenceManager.LoadValue(KeysContainer.GoodsKeys[GoodsType.EquipedConsumables], Arg.Any<GoodsType[]>()).Returns(callInfo => callInfo[1]);

      
      var itemManager = Brarorix.Concept.Common.TestHelpers.TestUtils.Mock<IItemManager>();
      // Grenades are marked for in-game use. GoodsType.None has no config and returns null, which
      // the manager must tolerate when it looks up empty slots.
      itemManager.GetItemConfig(GoodsType.Grenades).Returns(new ItemConfig{ItemUsageType = ItemUsageType.UseInGame});
      itemManager.GetItemConfig(GoodsType.None).Returns(callInfo => null);
      
      var weaponManager = Brarorix.Concept.Common.TestHelpers.TestUtils.Mock<IWeaponManager>();
      weaponManager.GetWeapon(Arg.Any<int>(), Arg.Any<int[]>()).Returns(new WeaponConfig());

      yield return LoadScene(FirstSceneName);

      IGoodsManager manager = globalContext.GetBean<IGoodsManager>();

      // Gaining one grenade must save the equipped-consumables array exactly once. Received(1)
      // fails on zero calls and also on repeated saves.
      manager.Grenades += 1;
      preferenceManager.Received(1).SaveValue(KeysContainer.GoodsKeys[GoodsType.EquipedConsumables], Arg.Any<GoodsType[]>());
     
    }
  }
}
