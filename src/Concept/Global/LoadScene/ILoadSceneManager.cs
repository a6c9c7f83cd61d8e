using Brarorix.Concept.Common;
using Brarorix.Injectro.Core;
using UnityEngine.SceneManagement;

namespace Brarorix.Concept.Global.LoadScene {
	/// <summary>
	/// Loads scenes by name, built in or downloaded, and raises scene load and unload events.
	/// </summary>
	public interface ILoadSceneManager : IEventController<SceneEvent>, IBean {
		void LoadSceneAsync(string sceneName, LoadSceneMode loadSceneMode = LoadSceneMode.Single, bool activateAfterLoad = false);
		bool SceneIsReady(string sceneName, bool autoStartDownload = true);
		bool SceneIsReady(string sceneName, out float downloadingProgress, bool autoStartDownload = true);
	}
}
