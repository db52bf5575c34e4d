using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Jalriren.VO;

namespace Jalriren.Core.AssetBundle
{
    /// <summary>
    /// Asset bundles from the server: the manifest (every bundle's VO), downloads into the cache,
    /// loading assets out of cached bundles, and unloading them.
    /// </summary>
    public static class AssetBundleManager
    {
        public const int MANIFEST_RETRY = 3;
        public const int LOAD_RETRY = 3;

        private static string _baseDownloadingURL;
        private static readonly Dictionary<string, AssetBundleDownloadOperation> _downloadOperations = new Dictionary<string, AssetBundleDownloadOperation>();
        private static readonly Dictionary<string, UnityEngine.AssetBundle> _loadedAssetBundles = new Dictionary<string, UnityEngine.AssetBundle>();

        /// <summary>
        /// Every bundle of the manifest by asset_bundle_name (empty until DownloadManifest).
        /// </summary>
        public static Dictionary<string, AssetBundleVO> AssetBundleVOs = new Dictionary<string, AssetBundleVO>();

        /// <summary>
        /// Root URL of the bundles: the server's "/assetbundles/" unless set.
        /// </summary>
        public static string BaseDownloadingURL
        {
            get { return _baseDownloadingURL ?? ServerConfig.Instance.authServer + "/assetbundles/"; }
            set { _baseDownloadingURL = value; }
        }

        /// <summary>
        /// Fetches the manifest (a JSON array of AssetBundleVO) into AssetBundleVOs, retried MANIFEST_RETRY
        /// times.
        /// </summary>
        public static IEnumerator DownloadManifest()
        {
            for (int attempt = 1; attempt <= MANIFEST_RETRY; attempt++)
            {
                WWW www = new WWW(BaseDownloadingURL + "manifest");
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    try
                    {
                        Dictionary<string, AssetBundleVO> vos = new Dictionary<string, AssetBundleVO>();
                        foreach (AssetBundleVO vo in JsonMapper.ToObject<List<AssetBundleVO>>(www.text))
                        {
                            vos[vo.asset_bundle_name] = vo;
                        }
                        AssetBundleVOs = vos;
                        Debug.Log("AssetBundle manifest: " + vos.Count + " bundles");
                        yield break;
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("AssetBundle manifest unreadable: " + e.Message);
                    }
                }
                else
                {
                    Debug.LogWarning("AssetBundle manifest failed (" + attempt + "/" + MANIFEST_RETRY + "): " + www.error);
                }
                yield return new WaitForSeconds(1f);
            }
            Debug.LogError("AssetBundle manifest could not be fetched from " + BaseDownloadingURL);
        }

        /// <summary>
        /// Starts downloading one bundle into the cache.
        /// </summary>
        public static AssetBundleDownloadOperation DownloadAssetBundleAsync(AssetBundleVO vo)
        {
            AssetBundleDownloadOperation operation = new AssetBundleDownloadOperation(vo);
            _downloadOperations[vo.asset_bundle_name] = operation;
            return operation;
        }

        /// <summary>
        /// Starts again every download that failed; gives the new operations.
        /// </summary>
        public static IEnumerable<AssetBundleDownloadOperation> ErrorDownloadRetry()
        {
            List<AssetBundleDownloadOperation> retries = new List<AssetBundleDownloadOperation>();
            foreach (AssetBundleDownloadOperation failed in _downloadOperations.Values.Where(op => op.IsError()).ToList())
            {
                failed.Abort();
                Debug.LogWarning("AssetBundle download retry: " + failed.assetBundleName + " (" + failed.error + ")");
                retries.Add(DownloadAssetBundleAsync(failed.assetBundleVO));
            }
            return retries;
        }

        /// <summary>
        /// Aborts and forgets every download.
        /// </summary>
        public static void ResetAssetBundleDownloader()
        {
            foreach (AssetBundleDownloadOperation operation in _downloadOperations.Values)
            {
                operation.Abort();
            }
            _downloadOperations.Clear();
        }

        /// <summary>
        /// The manifest entry of a bundle; false when the manifest has no such bundle.
        /// </summary>
        public static bool FindVO(string assetBundleName, out AssetBundleVO vo)
        {
            vo = null;
            if (string.IsNullOrEmpty(assetBundleName) || AssetBundleVOs == null)
            {
                return false;
            }
            return AssetBundleVOs.TryGetValue(assetBundleName, out vo)
                || AssetBundleVOs.TryGetValue(assetBundleName.ToLowerInvariant(), out vo);
        }

        /// <summary>
        /// Loads the VO's bundle and its asset; yield the operation, then GetAsset().
        /// </summary>
        public static AssetBundleLoadAssetOperation LoadAssetAsync(AssetBundleVO vo)
        {
            return new AssetBundleLoadAssetOperationFull(vo);
        }

        /// <summary>
        /// Unloads a loaded bundle; the assets already taken out stay.
        /// </summary>
        public static void UnloadAssetBundle(string assetBundleName)
        {
            UnityEngine.AssetBundle bundle;
            if (assetBundleName != null && _loadedAssetBundles.TryGetValue(assetBundleName, out bundle))
            {
                _loadedAssetBundles.Remove(assetBundleName);
                bundle.Unload(false);
            }
        }

        internal static WWW LoadAssetBundleFromCache(AssetBundleVO vo)
        {
            return WWW.LoadFromCacheOrDownload(BaseDownloadingURL + vo.asset_bundle_name, vo.hash);
        }

        internal static UnityEngine.AssetBundle GetLoadedAssetBundle(string assetBundleName)
        {
            UnityEngine.AssetBundle bundle;
            return _loadedAssetBundles.TryGetValue(assetBundleName, out bundle) ? bundle : null;
        }

        /// <summary>
        /// Keeps a bundle just loaded; when another load kept the same bundle first, that one is given.
        /// </summary>
        internal static UnityEngine.AssetBundle AddLoadedAssetBundle(string assetBundleName, UnityEngine.AssetBundle bundle)
        {
            UnityEngine.AssetBundle loaded;
            if (_loadedAssetBundles.TryGetValue(assetBundleName, out loaded))
            {
                return loaded;
            }
            _loadedAssetBundles[assetBundleName] = bundle;
            return bundle;
        }
    }
}
