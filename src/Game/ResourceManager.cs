/*
 * Loads a prefab synchronously from an AssetBundle file under StreamingAssets/HotFixRes. The
 * shared instance comes from Core.Singleton.
 */
using System.IO;
using UnityEngine;

namespace Game
{
    public class ResourceManager : Core.Singleton<ResourceManager>
    {
        /// <summary>
        /// The bundle is the asset's folder under StreamingAssets/HotFixRes.
        /// </summary>
        public GameObject LoadPrefab_Sync(string path, string assetName)
        {
            // Cuts assetName off the end of path and drops the trailing slash, so path
            // "ui/dialog/PopUp" with asset "PopUp" opens bundle "ui/dialog".
            string folder = path.Substring(0, path.Length - assetName.Length).TrimEnd('/');
            AssetBundle bundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, "HotFixRes", folder));
            return bundle.LoadAsset<GameObject>(assetName);
        }
    }
}
