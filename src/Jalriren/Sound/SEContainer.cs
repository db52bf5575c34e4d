using System.Linq;
using Jalriren.Core;
using UnityEngine;

namespace Jalriren.Sound
{
	/// <summary>
	/// On a prefab: the names of the sound effects that prefab plays.
	/// </summary>
	public class SEContainer : MonoBehaviour
	{
		[SerializeField] string[] _seNames = new string[0];

		/// <summary>
		/// Plays every sound effect it holds.
		/// </summary>
		public void PlaySE()
		{
			foreach (var seName in _seNames)
			{
				SoundManager.Instance.PlaySE(seName);
			}
		}

		/// <summary>
		/// Plays the held sound effect of that name (or ending with it); one it does not hold is played by that name.
		/// </summary>
		public void PlaySEByName(string seName)
		{
			var held = _seNames.FirstOrDefault(n => n == seName) ?? _seNames.FirstOrDefault(n => n.EndsWith(seName));
			SoundManager.Instance.PlaySE(held ?? seName);
		}
	}
}
