/*
 * Runs once the injected fields are set: it listens for scene loads and waits for the first
 * additive one. That scene's path map is loaded and rebuilt before the scenario starts. One
 * GameplayEventsProcessor, created on first request, holds the round's kill, headshot and money
 * counts and the current listeners. Those listeners are the wait tasks on this object, for the
 * whole round, and the running child step, for as long as it runs. The roundEnded flag is shared
 * by the step chain and EndRound: once set, no further step starts and no second result is
 * stashed.
 */
using System.Collections;
using System.Linq;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Menu.Result;
using Brarorix.Concept.Round.Boss;
using Brarorix.Concept.Round.Environment;
using Brarorix.Concept.Round.GameStatus;
using Brarorix.Concept.Round.GameUI;
using Brarorix.Concept.Round.Path;
using Brarorix.Concept.Round.Pedestrians;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Scenario.Tasks;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;

namespace Brarorix.Concept.Round.Scenario
{
    /// <summary>
    /// Runs the round. Once the round's location scene is loaded beside the round scene it loads
    /// the location's path map, rebuilds it for the enemies' target and starts the location's
    /// parts, then runs its child tasks one after another. The wait tasks on
    /// its own object watch the whole round and end it: a win or a loss is stashed with the
    /// round's reward, the game view closes and the result scene loads.
    /// </summary>
    [Singleton]
    [PostResolveDependency]
    public class ScenarioManager : MonoBehaviour, IScenarioManager, IPostResolved
    {
        [Inject] private InjectroContext context;
        [Inject] private ILoadSceneManager loadSceneManager;
        [Inject] private IPathManager pathManager;
        [Inject] private IInfoStashManager infoStashManager;
        [Inject] private IGoodsManager goodsManager;
        [Inject] private IWeaponManager weaponManager;
        [Inject] private IGameStatusManager gameStatusManager;
        [Inject] private IPlayerManager playerManager;
        [Inject] private IGameView gameView;
        [Inject] private IEnvironmentManager environmentManager;
        [Inject] private IPedestrianManager pedestrianManager;
        [Inject] private IBossManager bossManager;

        [SelectiveString("SceneNames")]
        [SerializeField] private string resultScene;
        [Tooltip("Seconds from the round's end to the result scene")]
        [SerializeField] private float resultDelay = 3f;
        [SerializeField] private Transform playerStartTransform;
        [SerializeField] private float multikillTime = 3f;
        [SerializeField] private int killPoints = 1;
        [SerializeField] private int headShotPoints = 1;
        [SerializeField] private int multikillPoints = 1;

        private GameplayEventsProcessor eventsProcessor;
        private Scene location;
        private BaseTask[] tasks;
        private int currentTask = -1;
        private bool roundEnded;

        public void PostResolved()
        {
            // Registered here because loadSceneManager is an injected field; every later scene
            // load reaches OnSceneLoad, which filters them.
            loadSceneManager.AddListener(new LoadSceneEvent(), OnSceneLoad, EventContextType.Scene);
        }

        /// <summary>
        /// The overridden weapons of the round when it has them, else the player's equipped ones.
        /// </summary>
        public WeaponConfig[] GetActualWeapons()
        {
            var overridedWeapons = infoStashManager.GetOverridedWeaponsInfo();
            // A null or empty stash falls back to the equipped weapons; each stashed entry is
            // rebuilt by the weapon manager with its upgrades.
            if (overridedWeapons != null && overridedWeapons.Length > 0)
            {
                return overridedWeapons.Select(info => weaponManager.GetWeapon(info.WeaponID, info.WeaponUpgrades)).ToArray();
            }

            return goodsManager.GetEquippedWeapons();
        }

        public Transform GetPlayerStartTransform()
        {
            return playerStartTransform;
        }

        /// <summary>
        /// The enemies go for the player.
        /// </summary>
        public Vector3 GetEnemyTargetPosition()
        {
            return playerManager.GetCurrentPlayerPosition();
        }

        public IGameplayEvents GetEventsProcessor()
        {
            // Created lazily, so tasks asking before StartScenario and StartScenario itself share
            // one processor; multikillTime is read at that first call.
            return eventsProcessor ?? (eventsProcessor = new GameplayEventsProcessor(context, multikillTime));
        }

        private void OnSceneLoad(SceneEvent sceneEvent)
        {
            // Only an additive load is taken as the location, and none once the steps have been
            // collected.
            if (((LoadSceneEvent) sceneEvent).Mode != LoadSceneMode.Additive || tasks != null)
            {
                return;
            }

            location = sceneEvent.Scene;
            // The rebuild centres on the player's position when the map finishes loading;
            // StartScenario runs only from the rebuild's callback.
            pathManager.LoadMapAsync(location.name, () => pathManager.RebuildMapAsync(GetEnemyTargetPosition(), StartScenario));
        }

        private void StartScenario()
        {
            environmentManager.InitEnvironmentObjects();
            // GetComponentsInChildren skips inactive objects by default, so only directors under
            // active objects are played.
            environmentManager.PlayTimelines(location.GetRootGameObjects().SelectMany(root => root.GetComponentsInChildren<PlayableDirector>()).ToArray());
            pedestrianManager.Init();
            gameView.Open();

            // Makes sure the processor exists, since the field is used directly below.
            GetEventsProcessor();
            foreach (var waitTask in GetComponents<BaseWaitTask>())
            {
                eventsProcessor.AddListener(waitTask);
                // These wait tasks are never removed as listeners; whichever finishes turns its
                // GoodWaitCondition into a win or a loss.
                waitTask.StartTask(task => EndRound(((BaseWaitTask) task).GoodWaitCondition));
            }

            // Only direct children, in hierarchy order; a child without a BaseTask is skipped.
            tasks = transform.Cast<Transform>().Select(child => child.GetComponent<BaseTask>()).Where(task => task != null).ToArray();
            StartNextTask();
        }

        /// <summary>
        /// Starts the next task, whose finish starts the one after it; after the last one the
        /// scenario's end is an event of its own.
        /// </summary>
        private void StartNextTask()
        {
            // After the round has ended, a finishing step starts nothing more.
            if (roundEnded)
            {
                return;
            }

            // currentTask starts at -1: with three steps, calls one to three start indices 0 to 2,
            // and the fourth raises ScenarioEnd. With no steps, ScenarioEnd is raised at once.
            if (++currentTask == tasks.Length)
            {
                eventsProcessor.ScenarioEnd();
                return;
            }

            var task = tasks[currentTask];
            // Added before StartTask so that a step finishing inside OnStart is found and removed
            // by OnTaskFinished, which then starts the next step within the same call.
            eventsProcessor.AddListener(task);
            task.StartTask(OnTaskFinished);
        }

        private void OnTaskFinished(BaseTask task)
        {
            // Removed first so a finished step hears no events raised by the next step's start.
            eventsProcessor.RemoveListener(task);
            StartNextTask();
        }

        private void EndRound(bool win)
        {
            // Several wait tasks may finish; only the first decides the result.
            if (roundEnded)
            {
                return;
            }

            roundEnded = true;
            infoStashManager.SetRoundStatus(win ? RoundStatus.Win : RoundStatus.Lose);
            infoStashManager.SetRewardForRound(GetReward());
            if (!win)
            {
                bossManager.PlayerLose();
            }

            gameView.Close();
            StartCoroutine(LoadResultScene());
        }

        private MissionReward GetReward()
        {
            int kills = gameStatusManager.GetKillCount();
            int headShots = gameStatusManager.GetHeadshotCount();
            int multikills = eventsProcessor.GetMultikillCount();
            // With 10 kills, 3 headshots, a best streak of 4 and all points at 1, this gives 10, 3
            // and 4, then the money and the raw counts.
            return new MissionReward(kills * killPoints, headShots * headShotPoints, multikills * multikillPoints,
                gameStatusManager.GetCollectedMoneyCount(), kills, headShots, multikills, 0);
        }

        private IEnumerator LoadResultScene()
        {
            // WaitForSeconds uses scaled time, so a time scale of 0 holds the load back.
            yield return new WaitForSeconds(resultDelay);
            loadSceneManager.LoadSceneAsync(resultScene);
        }
    }
}
