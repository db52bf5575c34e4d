/*
 * Instantiates effect prefabs under a lazily created manager object, keeps them in a list, and
 * runs one coroutine per effect that waits for the first Animator found to pass the end of its
 * layer-0 state. Each coroutine then optionally destroys the effect and calls back.
 * ClearAllEffects empties the list, which makes each waiting coroutine return without a callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Jalriren.Effect
{
	/// <summary>
	/// 演出エフェクトの再生
	/// - プレハブを生成し、アニメーションが最後まで再生されたら完了コールバックを呼ぶ
	/// </summary>
	public class EffectManager : MonoBehaviour
	{
		private static EffectManager _instance;

		/// <summary>
		/// 再生中のエフェクト
		/// </summary>
		private readonly List<GameObject> _playingEffects = new List<GameObject>();

		private static EffectManager Instance
		{
			get
			{
				if (_instance == null)
				{
					GameObject go = new GameObject("EffectManager");
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<EffectManager>();
				}
				return _instance;
			}
		}

		/// <summary>
		/// エフェクトを再生する
		/// </summary>
		/// <param name="prefab">エフェクトのプレハブ</param>
		/// <param name="onComplete">再生完了時に呼ばれる</param>
		/// <param name="destroyOnComplete">再生完了時にエフェクトを破棄するか</param>
		public static void PlayEffect(GameObject prefab, Action onComplete, bool destroyOnComplete = true)
		{
			GameObject effect = Instantiate(prefab);
			effect.transform.SetParent(Instance.transform, false);
			Instance._playingEffects.Add(effect);
			Instance.StartCoroutine(Instance.WaitForEnd(effect, onComplete, destroyOnComplete));
		}

		/// <summary>
		/// 再生中のエフェクトをすべて止めて破棄する（完了コールバックは呼ばない）
		/// </summary>
		public static void ClearAllEffects()
		{
			if (_instance == null)
			{
				return;
			}
			_instance.StopAllEffects();
		}

		private void StopAllEffects()
		{
			foreach (GameObject effect in _playingEffects)
			{
				Destroy(effect);
			}
			_playingEffects.Clear();
		}

		private IEnumerator WaitForEnd(GameObject effect, Action onComplete, bool destroyOnComplete)
		{
			Animator animator = effect.GetComponentInChildren<Animator>();
			// Waits one frame before the state time is read; without an animator the effect counts
			// as done after this frame.
			yield return null;
			while (effect != null && animator != null && animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
			{
				yield return null;
			}
			if (effect == null || !_playingEffects.Remove(effect))
			{
				yield break;
			}
			// With destroyOnComplete false the effect stays under the manager but is no longer in
			// the list, so ClearAllEffects won't remove it.
			if (destroyOnComplete)
			{
				Destroy(effect);
			}
			if (onComplete != null)
			{
				onComplete();
			}
		}
	}
}
