/*
 * Asks whether a content or scene bundle is downloaded, optionally starting the download and
 * reporting progress, and takes named objects or the scene out of a bundle.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.NetworkResources
{
    /// <summary>
    /// Downloads content and scene bundles on demand and hands out what they hold.
    /// </summary>
    public interface INetworkResourcesManager : IBean
    {
        bool GetContentBundleDownloadedStatus(string bundleName, bool autoStartDownload = true);
        /// <summary>
        /// The out parameter reports how far the download has got, alongside the status.
        /// </summary>
        bool GetContentBundleDownloadedStatus(string bundleName, out float loadingProgress, bool autoStartDownload = true);
        bool GetSceneBundleDownloadedStatus(string sceneBundleName, bool autoStartDownload = true);
        bool GetSceneBundleDownloadedStatus(string sceneBundleName, out float loadingProgress, bool autoStartDownload = true);
        /// <summary>
        /// T must be a Unity object type.
        /// </summary>
        T GetObjectFromBundle<T>(string bundleName, string objectName) where T : UnityEngine.Object;
        string GetSceneFromBundle(string sceneBundleName);
    }
}
