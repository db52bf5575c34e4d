using System.Collections;

namespace Jalriren.Core.AssetBundle
{
    /// <summary>
    /// A bundle operation a coroutine can wait on (yield return op): it moves on each time it is asked.
    /// </summary>
    public abstract class AssetBundleLoadOperation : IEnumerator
    {
        public object Current
        {
            get { return null; }
        }

        /// <summary>
        /// Advances the operation; false once it has finished, done or failed.
        /// </summary>
        public bool MoveNext()
        {
            return Update();
        }

        public void Reset()
        {
        }

        /// <summary>
        /// Advances the operation; true while it is still running.
        /// </summary>
        public abstract bool Update();

        public abstract bool IsDone();
    }
}
