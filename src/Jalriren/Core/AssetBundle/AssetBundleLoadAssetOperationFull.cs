/*
 * Drives one asset load as a small state machine that is advanced by polling Update. If
 * AssetBundleManager already holds the bundle, the asset request starts at once. Otherwise a
 * cached-or-downloaded WWW is polled until it finishes; on success its bundle goes through
 * AddLoadedAssetBundle and the request starts on the bundle that comes back. A failed WWW is
 * restarted up to LOAD_RETRY times, then its error is kept and the operation stops. The request
 * getter, IsDone, IsError and GetAsset all call Update first, so reading any of them also moves
 * the load on.
 */
using System;
using UnityEngine;
using Jalriren.VO;

namespace Jalriren.Core.AssetBundle
{
    /// <summary>
    /// Loads the VO's bundle (from the cache, or downloading it, retried AssetBundleManager.LOAD_RETRY
    /// times), then requests its asset vo.asset_name of type vo.GetAssetType().
    /// </summary>
    public class AssetBundleLoadAssetOperationFull : AssetBundleLoadAssetOperation
    {
        private readonly AssetBundleVO _vo;
        private WWW _www;
        /// <summary>
        /// Counts restarts only: with LOAD_RETRY at 3 a bundle gets four attempts, the first plus
        /// three retries.
        /// </summary>
        private int _retry;
        private AssetBundleRequest _request;
        /// <summary>
        /// Set only once the retries are used up; from then on Update returns false without reading
        /// _www.
        /// </summary>
        private string _error;

        public AssetBundleLoadAssetOperationFull(AssetBundleVO vo)
        {
            _vo = vo;
            UnityEngine.AssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(vo.asset_bundle_name);
            if (bundle != null)
            {
                StartRequest(bundle);
            }
            else
            {
                _www = AssetBundleManager.LoadAssetBundleFromCache(vo);
            }
        }

        /// <summary>
        /// The asset request: null until the bundle is loaded.
        /// </summary>
        public AssetBundleRequest request
        {
            get
            {
                Update();
                return _request;
            }
        }

        public string assetBundleName
        {
            get { return _vo.asset_bundle_name; }
        }

        private void StartRequest(UnityEngine.AssetBundle bundle)
        {
            // A VO with no asset type falls back to UnityEngine.Object, so any asset with that
            // name matches.
            Type type = _vo.GetAssetType() ?? typeof(UnityEngine.Object);
            _request = bundle.LoadAssetAsync(_vo.asset_name, type);
        }

        public override bool Update()
        {
            // This check must come first: once a request exists, _www has been set to null, and
            // the reads below would fail.
            if (_request != null)
            {
                return !_request.isDone;
            }
            if (_error != null)
            {
                return false;
            }
            if (!_www.isDone)
            {
                return true;
            }
            if (string.IsNullOrEmpty(_www.error))
            {
                // The returned bundle, not _www.assetBundle, is used, so two loads of one name
                // share the first kept bundle.
                UnityEngine.AssetBundle bundle = AssetBundleManager.AddLoadedAssetBundle(_vo.asset_bundle_name, _www.assetBundle);
                _www.Dispose();
                _www = null;
                StartRequest(bundle);
                return !_request.isDone;
            }
            if (_retry < AssetBundleManager.LOAD_RETRY)
            {
                _retry++;
                Debug.LogWarning("AssetBundle " + _vo.asset_bundle_name + ": " + _www.error + ", retry " + _retry);
                // The new WWW is polled from the next Update; returning true keeps a waiting
                // coroutine looping.
                _www = AssetBundleManager.LoadAssetBundleFromCache(_vo);
                return true;
            }
            _error = _www.error;
            Debug.LogError("AssetBundle " + _vo.asset_bundle_name + " can't be loaded: " + _error);
            return false;
        }

        /// <summary>
        /// Finished: the asset is there, or the load failed.
        /// </summary>
        public override bool IsDone()
        {
            return !Update();
        }

        public override bool IsError()
        {
            Update();
            return _error != null;
        }

        public override UnityEngine.Object GetAsset()
        {
            // The request getter runs Update before _request is read, so one GetAsset call can
            // itself advance the load.
            return request != null && _request.isDone ? _request.asset : null;
        }
    }
}
