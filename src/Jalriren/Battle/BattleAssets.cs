/*
 * Collects the battle's asset keys (each effect's path, or the effect chip path plus its name, and
 * a skill icon key for every ability of every party unit) and loads them one at a time in a
 * coroutine. Each asset is kept in a dictionary by its key, and its bundle is unloaded right
 * after. onLoaded runs once the list is done. Keys with no bundle entry, or whose asset comes back
 * null, are skipped and leave no entry. GetAsset looks assets up by the same key, and Clear stops
 * a running load and empties the cache.
 */
using System.Collections;
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using Jalriren.VO;
using UnityEngine;

namespace Jalriren.Battle
{
    /// <summary>
    /// 戦闘で使う素材 (エフェクトと、パーティのスキルアイコン) をアセットバンドルから読み込んで持っておく。
    /// キーはバンドル名 (例: AssetBundlePaths.skill_icon_path + icon_name)。
    /// </summary>
    public class BattleAssets : MonoBehaviour
    {
        private static BattleAssets _instance;

        private readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

        private Coroutine _loading;

        public static BattleAssets Instance
        {
            get
            {
                // Created on first use on a DontDestroyOnLoad object, so loaded assets survive
                // scene changes until Clear.
                if (_instance == null)
                {
                    var go = new GameObject("BattleAssets");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<BattleAssets>();
                }
                return _instance;
            }
        }

        /// <summary>エフェクトと、現在の戦闘のパーティのスキルアイコンを読み込んでから onLoaded を呼ぶ。</summary>
        public void LoadAssetBundle(List<BattleEffectVO> effects, System.Action onLoaded)
        {
            var keys = new List<string>();
            if (effects != null)
            {
                foreach (var effect in effects)
                {
                    keys.Add(string.IsNullOrEmpty(effect.path) ? AssetBundlePaths.effect_chip_path + effect.name : effect.path);
                }
            }
            var battleVO = App.core.currentBattleVO;
            if (battleVO != null && battleVO.battle_partyVOs != null)
            {
                foreach (var party in battleVO.battle_partyVOs)
                {
                    foreach (var unitVO in party.unitVOs)
                    {
                        if (unitVO.active_abilities == null)
                        {
                            continue;
                        }
                        foreach (var ability in unitVO.active_abilities)
                        {
                            keys.Add(AssetBundlePaths.skill_icon_path + ability.icon_name);
                        }
                    }
                }
            }
            _loading = StartCoroutine(LoadCoroutine(keys, onLoaded));
        }

        private IEnumerator LoadCoroutine(List<string> keys, System.Action onLoaded)
        {
            foreach (var key in keys)
            {
                // Keys already cached, including repeats earlier in the same list, are not loaded
                // again.
                if (_assets.ContainsKey(key))
                {
                    continue;
                }
                AssetBundleVO vo;
                // The lower-case key is tried first, then the key as given. A key matching neither
                // is skipped silently.
                if (!AssetBundleManager.FindVO(key.ToLower(), out vo) && !AssetBundleManager.FindVO(key, out vo))
                {
                    continue;
                }
                var operation = AssetBundleManager.LoadAssetAsync(vo);
                yield return operation;
                var asset = operation.GetAsset();
                if (asset != null)
                {
                    _assets[key] = asset;
                }
                // The bundle is unloaded once its asset is taken; the asset itself stays in the
                // dictionary.
                AssetBundleManager.UnloadAssetBundle(vo.asset_bundle_name);
            }
            _loading = null;
            if (onLoaded != null)
            {
                onLoaded();
            }
        }

        /// <summary>読み込み済みの素材。なければ null。</summary>
        public T GetAsset<T>(string key) where T : Object
        {
            Object asset;
            // A missing key, or an asset that is not a T, gives null.
            return _assets.TryGetValue(key, out asset) ? asset as T : null;
        }

        public void Clear()
        {
            // Stopping the coroutine here means onLoaded for that load never runs.
            if (_loading != null)
            {
                StopCoroutine(_loading);
                _loading = null;
            }
            _assets.Clear();
        }
    }
}
