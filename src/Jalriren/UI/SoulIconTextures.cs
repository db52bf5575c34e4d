using Jalriren.Core;
using UnityEngine;

namespace Jalriren.UI
{
	/// <summary>
	/// Soul icons by soul item code (the codes of GameInfoVO). Used straight from the prefab, so nothing here
	/// waits for Awake.
	/// </summary>
	public class SoulIconTextures : MonoBehaviour
	{
		public Texture2D _sword;
		public Texture2D _spear;
		public Texture2D _axe;
		public Texture2D _bow;
		public Texture2D _magic;
		public Texture2D _heal;
		public Texture2D _almighty;

		/// <summary>
		/// The icon of a soul item code; an unknown code gives null.
		/// </summary>
		public Texture2D GetIcon(int soulItemCode)
		{
			var info = App.core.gameInfoVO;
			if (soulItemCode == info.sword_soul_item_code) return _sword;
			if (soulItemCode == info.spear_soul_item_code) return _spear;
			if (soulItemCode == info.axe_soul_item_code) return _axe;
			if (soulItemCode == info.bow_soul_item_code) return _bow;
			if (soulItemCode == info.magic_soul_item_code) return _magic;
			if (soulItemCode == info.heal_soul_item_code) return _heal;
			if (soulItemCode == info.almighty_soul_item_code) return _almighty;
			return null;
		}
	}
}
