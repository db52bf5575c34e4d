using UnityEngine;
using Jalriren.VO;

namespace Jalriren.Core.AssetBundle
{
    /// <summary>
    /// The download of one bundle into the cache (WWW.LoadFromCacheOrDownload, versioned by the VO's hash).
    /// </summary>
    public class AssetBundleDownloadOperation : AssetBundleLoadOperation
    {
        public string assetBundleName;
        public readonly AssetBundleVO assetBundleVO;
        private WWW _www;

        public AssetBundleDownloadOperation(AssetBundleVO vo)
        {
            assetBundleVO = vo;
            assetBundleName = vo.asset_bundle_name;
            _www = AssetBundleManager.LoadAssetBundleFromCache(vo);
        }

        public string error
        {
            get { return _www != null && _www.isDone ? _www.error : null; }
        }

        public override bool Update()
        {
            return _www != null && !_www.isDone;
        }

        /// <summary>
        /// Finished without error.
        /// </summary>
        public override bool IsDone()
        {
            return _www != null && _www.isDone && string.IsNullOrEmpty(_www.error);
        }

        /// <summary>
        /// Finished with an error (it needs AssetBundleManager.ErrorDownloadRetry), or aborted.
        /// </summary>
        public bool IsError()
        {
            return _www == null || (_www.isDone && !string.IsNullOrEmpty(_www.error));
        }

        public void Abort()
        {
            if (_www != null)
            {
                _www.Dispose();
                _www = null;
            }
        }
    }
}
