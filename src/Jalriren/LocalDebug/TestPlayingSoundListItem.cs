using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.LocalDebug
{
	/// <summary>
	/// A row of the sound test screen showing one sound started there (or that nothing started).
	/// </summary>
	public class TestPlayingSoundListItem : MonoBehaviour
	{
		[SerializeField]
		private Text _nameText;

		public Sound.Sound sound { get; private set; }

		public void Initialize(Sound.Sound sound)
		{
			this.sound = sound;
			_nameText.text = sound == null ? "(not played)" : sound.name;
		}
	}
}
