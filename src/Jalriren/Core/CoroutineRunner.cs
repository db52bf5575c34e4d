using System.Collections;
using UnityEngine;

namespace Jalriren.Core
{
    /// <summary>
    /// Runs the coroutines of classes that are not behaviours (ServerConfig): a hidden object kept across
    /// scene loads, made on first use.
    /// </summary>
    public class CoroutineRunner : MonoBehaviour
    {
        private static CoroutineRunner _instance;

        public static Coroutine Run(IEnumerator routine)
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("CoroutineRunner");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<CoroutineRunner>();
            }
            return _instance.StartCoroutine(routine);
        }
    }
}
