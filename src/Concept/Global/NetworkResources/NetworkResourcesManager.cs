/*
 * Downloads named asset bundles over the network into a Bundles folder under the persistent data
 * path, reports their progress, and loads objects or scenes out of them. Callers poll the status
 * methods. A first call for a missing bundle starts a download coroutine, later calls report its
 * progress or rethrow its error, and a file on disk counts as done. PostResolved must run first,
 * because it fills the name lookups that every public method uses and hooks scene loading.
 * GetSceneFromBundle keeps the scene bundle and its content bundles loaded until the scene it
 * returned is opened, and then SceneLoad releases them.
 */
using Brarorix.Injectro.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
namespace Brarorix.Concept.Global.NetworkResources
{
    [Singleton]
    public class NetworkResourcesManager : MonoBehaviour, INetworkResourcesManager, IPostResolved, IBean
    {
        /// <summary>
        /// Filled in the inspector; each BundleName must be unique in this array, or PostResolved
        /// throws when it adds the repeated key.
        /// </summary>
        public ContentBundle[] ContentBundles;
        /// <summary>
        /// These are passed wherever a ContentBundle is expected, so they use the same download and
        /// loading state; their names are looked up separately from content bundles.
        /// </summary>
        public SceneBundle[] SceneBundles;

        private readonly Dictionary<string, ContentBundle> contentBundlesDict = new Dictionary<string, ContentBundle>();
        private readonly Dictionary<string, SceneBundle> sceneBundlesDict = new Dictionary<string, SceneBundle>();

        /// <summary>
        /// Path of the scene returned by the last GetSceneFromBundle call, and the bundle it came
        /// from; both stay set until SceneLoad sees that path open, and a newer call replaces them.
        /// </summary>
        private string lastLoadedScene;
        private SceneBundle lastLoadedSceneBundle;

        /// <summary>
        /// GetBundleDirectory creates the folder if it is missing, so the recursive delete still
        /// has a folder to remove when nothing was downloaded yet.
        /// </summary>
        public static void ClearDownloadedBundles()
        {
            Directory.Delete(GetBundleDirectory(), true);
        }

        #region IPostResolved
        public void PostResolved()
        {
            SceneManager.sceneLoaded += SceneLoad;

            // Dictionary.Add throws on a repeated BundleName, so duplicate names stop resolution
            // here instead of one entry hiding another.
            for (int i = 0; i < ContentBundles.Length; i++)
            {
                ContentBundle currentBundle = ContentBundles[i];
                contentBundlesDict.Add(currentBundle.BundleName, currentBundle);
            }

            for (int i = 0; i < SceneBundles.Length; i++)
            {
                SceneBundle currentBundle = SceneBundles[i];
                sceneBundlesDict.Add(currentBundle.BundleName, currentBundle);
            }
        }
        #endregion

        private void OnDestroy()
        {
            SceneManager.sceneLoaded -= SceneLoad;
        }

        #region INetworkResourcesManager
        public bool GetContentBundleDownloadedStatus(string bundleName, bool autoStartDownload = true)
        {
            float loadingProgress;
            return GetContentBundleDownloadedStatus(bundleName, out loadingProgress, autoStartDownload);
        }

        /// <summary>
        /// Only content bundles are searched; an unknown name throws instead of returning false.
        /// </summary>
        public bool GetContentBundleDownloadedStatus(string bundleName, out float loadingProgress, bool autoStartDownload = true)
        {
            if (!contentBundlesDict.TryGetValue(bundleName, out ContentBundle contentBundle))
            {
                throw new Exception($"Bundle with name '{bundleName}' doesn't exist.");
            }

            return GetContentBundleDownloadingStatus(contentBundle, out loadingProgress, autoStartDownload);
        }

        /// <summary>
        /// A bundle is done when it is loaded in memory or present as a file on disk, with progress
        /// 1. A running download returns false with its current progress. Otherwise a download is
        /// started if allowed, and the method returns false with progress 0.
        /// </summary>
        public bool GetContentBundleDownloadingStatus(ContentBundle contentBundle, out float loadingProgress, bool autoStartDownload = true)
        {
            loadingProgress = 0;

            if (contentBundle.LoadedBundle != null || BundleExistOnDisk(contentBundle.BundleName))
            {
                loadingProgress = 1f;
                return true;
            }

            if (contentBundle.DownloadingProcess != null)
            {
                // The error is read before Dispose, and the process is cleared so that the next
                // call can start a new download.
                if (contentBundle.DownloadingProcess.error != null)
                {
                    string error = contentBundle.DownloadingProcess.error;
                    contentBundle.DownloadingProcess.Dispose();
                    contentBundle.DownloadingProcess = null;
                    throw new DownloadErrorException(error);
                }

                loadingProgress = contentBundle.DownloadingProcess.progress;
                // Not done until the coroutine has saved the file and cleared the process.
                return false;
            }

            if (autoStartDownload)
            {
                // StartCoroutine runs DownloadContentBundle up to its first yield before
                // returning, so DownloadingProcess is already set and the next call reports
                // progress instead of starting a second download.
                StartCoroutine(DownloadContentBundle(contentBundle));
            }

            return false;
        }

        public bool GetSceneBundleDownloadedStatus(string sceneBundleName, bool autoStartDownload = true)
        {
            float loadingProgress;
            return GetSceneBundleDownloadedStatus(sceneBundleName, out loadingProgress, autoStartDownload);
        }

        public bool GetSceneBundleDownloadedStatus(string sceneBundleName, out float loadingProgress, bool autoStartDownload = true)
        {
            loadingProgress = 0;

            if (!sceneBundlesDict.TryGetValue(sceneBundleName, out SceneBundle sceneBundle))
            {
                throw new Exception($"Scene bundle with name '{sceneBundleName}' doesn't exist.");
            }

            float totalProgress;
            int bundleCount = 1;
            // Progress is the plain average over the scene bundle and each of its content bundles:
            // with the scene bundle at 1 and two content bundles at 0.5 and 0, the result is (1 +
            // 0.5 + 0) / 3 = 0.5.
            bool downloadingIsDone = GetContentBundleDownloadingStatus(sceneBundle, out totalProgress, autoStartDownload);

            // The loop does not stop at the first unfinished bundle, so with autoStartDownload
            // every missing bundle starts downloading in the same call, and a download error from
            // any of them is thrown out of this method.
            for (int i = 0; i < sceneBundle.ContentBundlesNames.Length; i++)
            {
                string currentBundleName = sceneBundle.ContentBundlesNames[i];

                float currentBundleProgress;
                if (!GetContentBundleDownloadedStatus(currentBundleName, out currentBundleProgress, autoStartDownload))
                {
                    downloadingIsDone = false;
                }

                bundleCount++;
                totalProgress += currentBundleProgress;
            }

            loadingProgress = totalProgress / bundleCount;
            return downloadingIsDone;
        }

        /// <summary>
        /// Returns null while the bundle is not yet on disk, and by default that call also starts
        /// the download, so callers can poll this method directly; a downloaded bundle lacking the
        /// named asset throws.
        /// </summary>
        public T GetObjectFromBundle<T>(string bundleName, string objectName) where T : UnityEngine.Object
        {
            bool downloadingIsDone = GetContentBundleDownloadedStatus(bundleName);
            if (!downloadingIsDone)
            {
                return null;
            }

            if (!contentBundlesDict.TryGetValue(bundleName, out ContentBundle contentBundle))
            {
                throw new Exception($"Bundle with name '{bundleName}' doesn't exist.");
            }

            // A bundle already loaded, e.g. held by GetSceneFromBundle for its scene, is used as it
            // is and stays loaded.
            bool bundleWasLoaded = contentBundle.LoadedBundle != null;
            LoadBundleFromDisk(contentBundle);
            T loadedObject = contentBundle.LoadedBundle.LoadAsset<T>(objectName);
            if (!bundleWasLoaded)
            {
                // Unload(false) frees the bundle but leaves the asset just loaded from it usable
                // by the caller.
                contentBundle.LoadedBundle.Unload(false);
            }

            if (loadedObject == null)
            {
                throw new Exception($"Bundle with name '{bundleName}' not contains object with name '{objectName}' ");
            }

            return loadedObject;
        }

        /// <summary>
        /// Returns null until the scene bundle and all its content bundles are downloaded. After
        /// that it loads all of them, including every asset of the content bundles, and returns the
        /// first scene path in the scene bundle for the caller to open with SceneManager.
        /// </summary>
        public string GetSceneFromBundle(string sceneBundleName)
        {
            bool downloadingIsDone = GetSceneBundleDownloadedStatus(sceneBundleName);
            if (!downloadingIsDone)
            {
                return null;
            }

            if (!sceneBundlesDict.TryGetValue(sceneBundleName, out SceneBundle sceneBundle))
            {
                throw new Exception($"Scene bundle with name '{sceneBundleName}' doesn't exist.");
            }

            LoadBundleFromDisk(sceneBundle);

            for (int i = 0; i < sceneBundle.ContentBundlesNames.Length; i++)
            {
                string currentBundleName = sceneBundle.ContentBundlesNames[i];
                ContentBundle contentBundle = contentBundlesDict[currentBundleName];
                LoadBundleFromDisk(contentBundle);
                // Loading every asset now keeps those assets in memory for the scene, which
                // SceneLoad relies on when it unloads the bundles with false.
                contentBundle.LoadedBundle.LoadAllAssets();
            }

            // Only the first scene in the bundle is used; a bundle with no scene would throw an
            // index error here.
            lastLoadedScene = sceneBundle.LoadedBundle.GetAllScenePaths()[0];
            lastLoadedSceneBundle = sceneBundle;
            return lastLoadedScene;
        }
        #endregion

        #region Private

        /// <summary>
        /// The path is returned with a trailing slash so callers can append the bundle name
        /// directly; the folder is created on any call that finds it missing.
        /// </summary>
        private static string GetBundleDirectory()
        {
            string bundleDirectory = $"{Application.persistentDataPath}/Bundles";
            if (!Directory.Exists(bundleDirectory))
            {
                Directory.CreateDirectory(bundleDirectory);
            }

            return $"{bundleDirectory}/";
        }

        /// <summary>
        /// The WWW is stored on the bundle before the first yield so status calls can read its
        /// progress and error. On error it stays stored for GetContentBundleDownloadingStatus to
        /// report and clear. On success the bytes are written to disk before the process is
        /// cleared, so the bundle always counts as either downloading or on disk.
        /// </summary>
        private IEnumerator DownloadContentBundle(ContentBundle bundle)
        {
            WWW www = new WWW(bundle.BundleURL);
            bundle.DownloadingProcess = www;

            yield return www;
            if (www.error != null)
            {
                yield return null;
                yield break;
            }

            SaveBundleInFolder(bundle.BundleName, www.bytes);
            www.Dispose();
            bundle.DownloadingProcess = null;
        }

        /// <summary>
        /// The file's presence alone counts as downloaded; the file is written only after a
        /// download has completed.
        /// </summary>
        private bool BundleExistOnDisk(string bundleName)
        {
            string bundlePath = $"{GetBundleDirectory()}{bundleName}";
            return File.Exists(bundlePath);
        }

        private void LoadBundleFromDisk(ContentBundle bundle)
        {
            // The engine does not load a bundle's file a second time while it is loaded.
            if (bundle.LoadedBundle != null)
            {
                return;
            }

            string bundlePath = $"{GetBundleDirectory()}{bundle.BundleName}";
            bundle.LoadedBundle = AssetBundle.LoadFromFile(bundlePath);
        }

        private void SaveBundleInFolder(string bundleName, byte[] bytes)
        {
            string bundlePath = $"{GetBundleDirectory()}{bundleName}";
            File.WriteAllBytes(bundlePath, bytes);
        }

        /// <summary>
        /// Only the scene handed out by GetSceneFromBundle is matched, by path, and any other scene
        /// load is ignored; both fields are reset so the bundles are released only once.
        /// </summary>
        private void SceneLoad(Scene scene, LoadSceneMode loadSceneMode)
        {
            if (lastLoadedScene != null && scene.path == lastLoadedScene)
            {
                // The scene bundle and the content bundles are released without destroying the
                // assets loaded from them, which the opened scene uses.
                lastLoadedSceneBundle.LoadedBundle.Unload(false);

                for (int i = 0; i < lastLoadedSceneBundle.ContentBundlesNames.Length; i++)
                {
                    string currentBundleName = lastLoadedSceneBundle.ContentBundlesNames[i];
                    ContentBundle contentBundle = contentBundlesDict[currentBundleName];
                    contentBundle.LoadedBundle.Unload(false);
                }

                lastLoadedScene = null;
                lastLoadedSceneBundle = null;
            }
        }
        #endregion
    }
}
