/*
 * Play-mode tests that load a scene, get the path manager from the scene context and check its map
 * queries. The direction test moves a sphere one step at a time along GetDirection toward a point
 * near the far corner of the map grid. It does this first after a synchronous rebuild and then
 * after an asynchronous one, yielding one fixed update per step. The sector and height tests check
 * that a point inside the map gives a valid result and that a point at negative coordinates gives
 * -1.
 */
using NUnit.Framework;
using Brarorix.Concept.Round.Path;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test.Integration;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Round.Path.Test {
  public class PathManagerTest : BaseLoadSceneForTest {
    private IPathManager pathManager;

    protected override string SceneName {
      get { return "PathManagerScene"; }
    }

    /// <summary>
    /// The 29-second timeout is the only bound on the two walking loops below, which have no step
    /// limit of their own.
    /// </summary>
    [UnityTest, Timeout(29000)]
    public System.Collections.IEnumerator DirectionsInVectorMap() {
      var waitTime = new WaitForFixedUpdate();
      var endDistance = 2f;
      yield return LoadScene();

      // Called only after LoadScene has been awaited, so the lookup runs against the loaded scene.
      InjectDependencies();
      var target = GameObject.CreatePrimitive(PrimitiveType.Sphere);

      var map = pathManager.LoadMap(SceneName);
      var fromPoint = map.GetSectorCenter(10, 3);
      var middlePoint = map.GetSectorCenter(map.ColumnCount() - 50,
                                            map.RowCount() - 50);
      var toPoint = map.GetSectorCenter(map.ColumnCount() - 10,
                                        map.RowCount() - 10);

      target.transform.position = fromPoint;
      pathManager.RebuildMapForTarget(middlePoint);

      while (Vector3.Distance(target.transform.position, middlePoint)
           > endDistance) {
        var direction = pathManager.GetDirection(target.transform.position);
        // The returned vector is added unscaled, so its length is the distance covered per fixed
        // update.
        target.transform.position += direction;
        yield return waitTime;
      }

      // The rebuild is not awaited, so the loop keeps asking for directions while the rebuild for
      // toPoint may still be running.
      pathManager.RebuildMapAsync(toPoint);
      while (Vector3.Distance(target.transform.position, toPoint)
           > endDistance) {
        var direction = pathManager.GetDirection(target.transform.position);
        target.transform.position += direction;
        yield return waitTime;
      }

      Assert.IsTrue(Vector3.Distance(target.transform.position, toPoint)
                  < endDistance);
    }

    [UnityTest]
    public System.Collections.IEnumerator SectorId() {
      yield return LoadScene();

      InjectDependencies();
      pathManager.LoadMap(SceneName);
      var sector = pathManager.GetSector(Vector3.one * 49f);
      Assert.AreNotEqual(-1, sector);

      sector = pathManager.GetSector(Vector3.one * -50f);
      Assert.IsTrue(sector == -1);
    }

    [UnityTest]
    public System.Collections.IEnumerator SectorHeight() {
      yield return LoadScene();

      InjectDependencies();
      pathManager.LoadMap(SceneName);
      var height = pathManager.GetHeight(Vector3.one * 30f);
      Assert.IsTrue(height != -1f);
    }

    private void InjectDependencies()  {
      pathManager
        = SceneContext.Instance.GetBean<IPathManager>(gameObject: null);
    }
  }
}
