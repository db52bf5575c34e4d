using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.SceneController;

namespace Jalriren.Effect
{
	/// <summary>
	/// エフェクトテスト
	/// </summary>
	public class EffectTestSceneController : SceneControllerBase
	{
		/// <summary>
		/// エフェクトプレハブのリスト
		/// </summary>
		[SerializeField] private GameObject[] _effectPrefabs = null;

		/// <summary>
		/// 入力エフェクト名
		/// </summary>
		[SerializeField] private InputField _inputField = null;

		/// <summary>
		/// シーン種別
		/// </summary>
		public override DisplayType displayType
		{
			get { return DisplayType.Main; }
		}

		/// <summary>
		/// シーン名
		/// </summary>
		public override string sceneName
		{
			get { return "EffectTest"; }
		}

		/// <summary>
		/// BGM名称
		/// </summary>
		public override string bgmName
		{
			get { return bgmNone; }
		}

		/// <summary>
		/// エフェクト再生ボタンタップハンドラー
		/// </summary>
		public void OnClickPlay()
		{
			// Matches by exact prefab name. With no match, Play gets null and only logs an error.
			var prefab = _effectPrefabs.Where(p => p.name == _inputField.text).FirstOrDefault();
			Play(prefab);
		}

		/// <summary>
		/// 先頭エフェクト再生ボタンタップハンドラー
		/// </summary>
		public void OnClick0Play()
		{
			var prefab = _effectPrefabs.FirstOrDefault();
			Play(prefab);
		}

		/// <summary>
		/// エフェクト再生
		/// </summary>
		private void Play(GameObject prefab)
		{
			if (prefab == null)
			{
				Debug.logger.LogError("Error", "プレハブが存在しません。");
				return;
			}
			// The last argument is passed as true. Completion is only logged.
			EffectManager.PlayEffect(prefab, () => Debug.logger.Log("再生完了"), true);
		}
	}
}
