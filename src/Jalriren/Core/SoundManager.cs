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
    /// BGM・効果音・ジングルの各プレイヤーを持ち、クリップをアセットバンドルから読み込んで渡す。
    /// App の子として作られ、シーンをまたいで残る。
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        /// <summary>サウンドのアセットバンドル名の接頭辞（接頭辞 + 名前の小文字がバンドル名）</summary>
        public const string bgm_path = "bgm/";
        public const string se_path = "se/";
        public const string jingle_path = "jingle/";

        public static SoundManager Instance { get; private set; }

        public BGMPlayer bgmPlayer;
        public SEPlayer sePlayer;
        public JinglePlayer jinglePlayer;

        /// <summary>読み込み中のクリップ名（同じクリップを二重に読まない）</summary>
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
        /// BGM を切り替える。未読み込みなら読み込んでから鳴らす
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
        /// BGM を止める（フェードアウト）
        /// </summary>
        public void StopBGM(float fadeDuration)
        {
            bgmPlayer.FadeOutAll(fadeDuration);
        }

        /// <summary>
        /// 効果音を鳴らす。未読み込みなら読み込んでから鳴らす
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
        /// クリップをアセットバンドルから読み、なければ Resources の Sound/ 以下から読む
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
