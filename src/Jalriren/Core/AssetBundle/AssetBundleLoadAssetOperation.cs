namespace Jalriren.Core.AssetBundle
{
    /// <summary>
    /// Loading one asset out of a bundle.
    /// </summary>
    public abstract class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
    {
        public abstract UnityEngine.Object GetAsset();

        public abstract bool IsError();

        public T GetAsset<T>() where T : UnityEngine.Object
        {
            return GetAsset() as T;
        }
    }
}
