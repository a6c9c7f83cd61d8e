/*
 * Loads Unity scenes by name from a fixed static pool that marks each scene as built in (true) or
 * delivered in a downloadable bundle (false). Each public entry point first checks the pool. For
 * bundle scenes it asks INetworkResourcesManager whether the bundle is downloaded and, if so,
 * which scene name to load from it. The LoadingProcess coroutine then opens the injected loading
 * view, runs SceneManager.LoadSceneAsync, can make the new scene active, and closes the view.
 * Unity's sceneLoaded and sceneUnloaded callbacks are forwarded as LoadSceneEvent and
 * UnloadSceneEvent through an EventController to listeners added with AddListener. PostResolved
 * hooks these callbacks and OnDestroy removes them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.Loading;
using Brarorix.Concept.Global.NetworkResources;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Brarorix.Concept.Global.LoadScene {
	/// <summary>
	/// Базовый класс для всех событий, связанных со сценами.
	/// </summary>
    public abstract class SceneEvent : BaseEvent
    {
		/// <summary>
		/// OnSceneLoad and OnSceneUnload set this to the scene that Unity passed to the callback.
		/// </summary>
		public Scene Scene;
	}

	///<summary> Класс события подгрузки сцены. </summary>
    public class LoadSceneEvent : SceneEvent {
		/// <summary>
		/// Copied from the mode given by sceneLoaded, so listeners can tell a Single load from an
		/// Additive one.
		/// </summary>
		public LoadSceneMode Mode;
	}

	/// <summary>
	/// Класс события выгрузки сцены.
	/// </summary>
	public class UnloadSceneEvent : SceneEvent { }

	/// <summary>
	/// Загрузчик сцены на основе Unity assetbundle.
	/// </summary>
	[Singleton]
	public class LoadSceneManager : MonoBehaviour, ILoadSceneManager, IPostResolved {
		#region Public Methods

		/// <summary>
		/// Returns a new array of the pool keys. It includes bundle scenes that may not be
		/// downloaded yet.
		/// </summary>
		public static string[] GetAvailableScenes() {
			return LoadSceneManager.scenesPool.Keys.ToArray();
		}

        /// <summary>
        /// 加载场景并会开启过场动画
        /// </summary>
        public void LoadSceneAsync(string sceneName, LoadSceneMode loadSceneMode = LoadSceneMode.Single, bool activateAfterLoad = false) {
			// A name missing from the pool is logged by HaveSceneInPool and otherwise ignored.
			// Nothing is loaded and no error reaches the caller.
			if(!this.HaveSceneInPool(sceneName)) {
				return;
			}

			// A bundle scene whose bundle is not downloaded also returns silently, so callers that
			// need feedback should check SceneIsReady first.
			if(!LoadSceneManager.scenesPool[sceneName] && !this.networkResourcesManager.GetSceneBundleDownloadedStatus(sceneName)) {
				return;
			}

			if(LoadSceneManager.scenesPool[sceneName])
				this.StartCoroutine(this.LoadingProcess(sceneName, loadSceneMode, activateAfterLoad));
			else {
				// Bundle scenes load under the name the network manager returns, not under the
				// pool key.
				string scene = this.networkResourcesManager.GetSceneFromBundle(sceneName);

				this.StartCoroutine(this.LoadingProcess(scene, loadSceneMode, activateAfterLoad));
			}
		}

		/// <summary>
		/// Makes the same pool and download checks as LoadSceneAsync, querying download status only
		/// for bundle scenes, and then calls LoadSceneAsync, which checks again.
		/// </summary>
		public void TryLoadScene(string sceneName, LoadSceneMode loadSceneMode = LoadSceneMode.Single, bool activateAfterLoad = false) {
			if(!this.HaveSceneInPool(sceneName)) {
				return;
			}

			if(LoadSceneManager.scenesPool[sceneName])
				this.LoadSceneAsync(sceneName, loadSceneMode, activateAfterLoad);
			else {
				if(this.networkResourcesManager.GetSceneBundleDownloadedStatus(sceneName))
					this.LoadSceneAsync(sceneName, loadSceneMode, activateAfterLoad);
			}
		}

		/// <summary>
		/// Convenience overload that throws away the download progress.
		/// </summary>
		public bool SceneIsReady(string sceneName, bool autoStartDownload = true) {
			float unused;

			return this.SceneIsReady(sceneName, out unused, autoStartDownload);
		}

		public bool SceneIsReady(string sceneName, out float downloadingProgress, bool autoStartDownload = true) {
			// The progress is set before any return, so the out value is always assigned. A
			// built-in scene returns true with progress 0.
			downloadingProgress = 0f;

			if(!this.HaveSceneInPool(sceneName)) {
				return false;
			}

			if(LoadSceneManager.scenesPool[sceneName]) {
				return true;
			}

			// For bundle scenes, both the ready state and the progress come from the network
			// manager, and autoStartDownload is passed on unchanged.
			return this.networkResourcesManager.GetSceneBundleDownloadedStatus(sceneName, out downloadingProgress, autoStartDownload);
		}

		#endregion

		#region Private Methods

		#region Event Controller

		/// <summary>
		/// Listeners use the Scene context unless the caller chooses another.
		/// </summary>
		public void AddListener(SceneEvent baseEvents, System.Action<SceneEvent> action, EventContextType eventContextType = EventContextType.Scene) {
			this.eventController.AddListener(baseEvents, action, eventContextType);
		}

		public void RemoveListener(SceneEvent baseEvent, System.Action<SceneEvent> action, EventContextType eventContextType = EventContextType.Scene) {
			this.eventController.RemoveListener(baseEvent, action, eventContextType);
		}

		#endregion

		/// <summary>
		/// Unity calls this through sceneUnloaded once PostResolved has subscribed it.
		/// </summary>
		private void OnSceneUnload(Scene scene) {
			this.eventController.RaiseEvent(new UnloadSceneEvent {Scene = scene});
		}

		/// <summary>
		/// Unity calls this through sceneLoaded, so it also fires for scenes loaded without this
		/// class.
		/// </summary>
		private void OnSceneLoad(Scene scene, LoadSceneMode mode) {
			this.eventController.RaiseEvent(new LoadSceneEvent {Scene = scene, Mode = mode});
		}

		/// <summary>
		/// Every public entry point starts with this check, so an unknown name is logged once per
		/// call.
		/// </summary>
		private bool HaveSceneInPool(string sceneName) {
			if(!LoadSceneManager.scenesPool.ContainsKey(sceneName)) {
				Debug.LogFormat("Don't have scene {0} in scenes pool.", sceneName);
				return false;
			}
			return true;
		}

        /// <summary>
        /// 加载场景协程
        /// </summary>
        private IEnumerator LoadingProcess(string sceneName, LoadSceneMode loadSceneMode, bool activateAfterLoad) {
	       
			// The view opens before loading starts, and waiting for the end of the frame lets it
			// appear before LoadSceneAsync begins work.
			this.loadingView.Open();
			yield return new WaitForEndOfFrame();

			AsyncOperation load = SceneManager.LoadSceneAsync(sceneName, loadSceneMode);

			// Checks the operation once per frame until Unity reports that it is done.
			while(load.isDone == false) {
				yield return null;
			}

			if(activateAfterLoad) {
				// GetSceneByName only finds loaded scenes, which is why this runs after the load
				// has finished. It matters mostly for Additive loads, where the new scene is not
				// made active on its own.
				SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
			}

			// The view closes only when the coroutine reaches the end, after a finished load.
			this.loadingView.Close();
		}
		#region Fields

		/// <summary>
		/// Возможные сцены:
		/// Ключ - имя сцены, значение - внутренняя\внешняя сцена
		/// </summary>

		private static readonly Dictionary<string, bool> scenesPool = new Dictionary<string, bool> {
			{"TestScene1", true},
			{"TestScene2", false},
			{ "InitScene", true},
			//RoundScene
			{"RoundMainT1_Tutorial", true },
			{"RoundMainT1_1", true },
			{"RoundMainT1_2", true },
			{"RoundMainT1_3", true },
			{"RoundMainT1_4", true },
			{"RoundMainT1_5", true },
			{"RoundMainT1_6", true },
			{"RoundMainT1_7", true},
			{"RoundMainT1_8", true},
			{"RoundMainT1_9", true},
			{"RoundMainT1_10", true},
			{"RoundMainT1_11", true},
			{"RoundMainT1_12", true},
			{"RoundMainT1_13", true},
			{"RoundMainT1_14", true},
			{"RoundMainT1_15", true},
			{"RoundMainT1_16", true},
			{"RoundMainT1_17", true},
			{"RoundMainT1_18", true},
			{"RoundMainT1_19", true},
			{"RoundMainT1_20", true},
			{"RoundMainT1_21", true},
			{"RoundMainT1_22", true},
			{"RoundMainT1_23", true},
			{"RoundMainT1_24", true},
			{"RoundMainT1_Boss", true},
			
			{"RoundSupportT1_1", true},
			{"RoundSupportT1_2", true},
			{"RoundSupportT1_3", true},
			{"RoundSupportT1_4", true},
			{"RoundSupportT1_5", true},
			//LocationScene
			{"LocationSceneAlpha", true},
			{"LocationSceneAlphaInteriorHall", true},
			{"LocationSceneAlphaInteriorRoom", true},
			//RewardedChallenge
			{"ChallengeScenario", true},
			//Menu
			{"Menu", true},
		};

		/// <summary>
		/// Created in the constructor, so it already exists when PostResolved and the listener
		/// methods use it.
		/// </summary>
		private readonly EventController<SceneEvent> eventController;

		[Inject]
		private INetworkResourcesManager networkResourcesManager;

		[Inject]
		private ILoadingView loadingView;

		#endregion

		public LoadSceneManager() {
			// Passes this manager as the owner of the event controller.
			this.eventController = new EventController<SceneEvent>(this, false);
		}

		/// <summary>
		/// Called after injection. This is the only place the Unity scene callbacks are subscribed,
		/// so no events are raised before it runs.
		/// </summary>
		public void PostResolved() {
			this.eventController.SubscribeOnSceneUnload();

			SceneManager.sceneUnloaded += this.OnSceneUnload;
			SceneManager.sceneLoaded += this.OnSceneLoad;
		}

		/// <summary>
		/// Removes the static SceneManager handlers so Unity does not call back into a destroyed
		/// object.
		/// </summary>
		private void OnDestroy() {
			SceneManager.sceneUnloaded -= this.OnSceneUnload;
			SceneManager.sceneLoaded -= this.OnSceneLoad;
		}

        #endregion
    }
}
