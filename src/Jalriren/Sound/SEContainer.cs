using System.Linq;
using Jalriren.Core;
using UnityEngine;

namespace Jalriren.Sound
{
	/// <summary>
	/// プレハブに付けて、そのプレハブが鳴らす効果音の名前を持つ
	/// </summary>
	public class SEContainer : MonoBehaviour
	{
		[SerializeField] string[] _seNames = new string[0];

		/// <summary>
		/// 持っている効果音をすべて鳴らす
		/// </summary>
		public void PlaySE()
		{
			foreach (var seName in _seNames)
			{
				SoundManager.Instance.PlaySE(seName);
			}
		}

		/// <summary>
		/// 名前（またはその名前で終わるもの）の効果音を鳴らす。持っていなければその名前のまま鳴らす
		/// </summary>
		public void PlaySEByName(string seName)
		{
			var held = _seNames.FirstOrDefault(n => n == seName) ?? _seNames.FirstOrDefault(n => n.EndsWith(seName));
			SoundManager.Instance.PlaySE(held ?? seName);
		}
	}
}
