using System;
using System.Collections;
using System.Collections.Generic;
using Jalriren.Core.AssetBundle;
using Jalriren.Sound;
using Jalriren.VO;
using UnityEngine;

namespace Jalriren.Core
{
    /// <summary>
    /// Holds the BGM, SE and jingle players and loads their clips from the asset bundles.
    /// It is a child of App and lives across scenes.
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        /// <summary>Bundle name prefixes of the sounds: prefix + lower-case name is the bundle name.</summary>
        public const string bgm_path = "bgm/";
        public const string se_path = "se/";
        public const string jingle_path = "jingle/";

        public static SoundManager Instance { get; private set; }

        public BGMPlayer bgmPlayer;
        public SEPlayer sePlayer;
        public JinglePlayer jinglePlayer;

        /// <summary>Clips being loaded, so that a clip is not loaded twice.</summary>
        readonly HashSet<string> _loading = new HashSet<string>();

        void Awake()
        {
            Instance = this;
            bgmPlayer = new GameObject("BGMPlayer").AddComponent<BGMPlayer>();
            sePlayer = new GameObject("SEPlayer").AddComponent<SEPlayer>();
            jinglePlayer = new GameObject("JinglePlayer").AddComponent<JinglePlayer>();
            bgmPlayer.transform.SetParent(transform, false);
            sePlayer.transform.SetParent(transform, false);
            jinglePlayer.transform.SetParent(transform, false);
        }

        /// <summary>
        /// Switches the BGM, loading the clip first when needed.
        /// </summary>
        public void PlayBGM(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return;
            }
            if (bgmPlayer.IsLoaded(name))
            {
                bgmPlayer.Play(name);
            }
            else
            {
                LoadBGM(name, () => bgmPlayer.Play(name));
            }
        }

        /// <summary>
        /// Plays a sound effect, loading the clip first when needed.
        /// </summary>
        public void PlaySE(string name)
        {
            if (sePlayer.IsLoaded(name))
            {
                sePlayer.Play(name);
            }
            else
            {
                Load(sePlayer, se_path, name, () => sePlayer.Play(name));
            }
        }

        public void LoadBGM(string name, Action onLoaded)
        {
            Load(bgmPlayer, bgm_path, name, onLoaded);
        }

        public void LoadSE(string name)
        {
            Load(sePlayer, se_path, name, null);
        }

        public void LoadJingle(string name)
        {
            Load(jinglePlayer, jingle_path, name, null);
        }

        void Load(SoundPlayer player, string path, string name, Action onLoaded)
        {
            if (player.IsLoaded(name))
            {
                if (onLoaded != null)
                {
                    onLoaded();
                }
                return;
            }
            StartCoroutine(LoadClip(player, path, name, onLoaded));
        }

        /// <summary>
        /// Loads the clip from its bundle, or from Resources under Sound/ when the manifest has none.
        /// </summary>
        IEnumerator LoadClip(SoundPlayer player, string path, string name, Action onLoaded)
        {
            string key = path + name;
            while (_loading.Contains(key))
            {
                yield return null;
            }
            if (!player.IsLoaded(name))
            {
                _loading.Add(key);
                AudioClip clip = null;
                AssetBundleVO vo;
                string bundleName = (path + name).ToLower();
                if (AssetBundleManager.FindVO(bundleName, out vo))
                {
                    var operation = AssetBundleManager.LoadAssetAsync(vo);
                    yield return operation;
                    clip = operation.GetAsset<AudioClip>();
                    AssetBundleManager.UnloadAssetBundle(bundleName);
                }
                if (clip == null)
                {
                    clip = Resources.Load<AudioClip>("Sound/" + path + name);
                }
                player.AddClip(name, clip);
                _loading.Remove(key);
            }
            if (onLoaded != null)
            {
                onLoaded();
            }
        }
    }
}
