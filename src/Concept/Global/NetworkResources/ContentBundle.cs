/*
 * Serializable descriptions of downloadable asset bundles: name, URL, loaded bundle and WWW
 * download, plus content bundle names for scene bundles.
 */
using System;
using UnityEngine;

namespace Brarorix.Concept.Global.NetworkResources
{
    [Serializable]
    public class ContentBundle
    {
        public string BundleName;
        public string BundleURL;
        [HideInInspector]
        public AssetBundle LoadedBundle;
        public WWW DownloadingProcess;
    }

    [Serializable]
    public class SceneBundle : ContentBundle
    {
        public string[] ContentBundlesNames;
    }
}
