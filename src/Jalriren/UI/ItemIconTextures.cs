using System.Collections.Generic;
using UnityEngine;

namespace Jalriren.UI
{
	/// <summary>
	/// Item icon textures on a prefab, instantiated per scene and destroyed in its Dispose (the pattern of
	/// EquipmentIconTextures): soul icons by kind, the almighty soul, icons by path and backgrounds by rarity.
	/// </summary>
	public class ItemIconTextures : MonoBehaviour
	{
		// 霊珠: 1 刀, 2 槍, 3 斧, 4 弓, 5 術, 6 回復
		public Texture2D _soulSword;
		public Texture2D _soulSpear;
		public Texture2D _soulAxe;
		public Texture2D _soulBow;
		public Texture2D _soulMagic;
		public Texture2D _soulHeal;
		public Texture2D _soulAlmighty;

		public Texture2D _bgCommon;
		public Texture2D _bgUnCommon;
		public Texture2D _bgRare;
		public Texture2D _bgSuperRare;
		public Texture2D _bgUltraRare;

		/// <summary>
		/// Icons of the items, each named after its icon path.
		/// </summary>
		public Texture2D[] _itemIcons;

		private readonly Dictionary<string, Texture2D> _loaded = new Dictionary<string, Texture2D>();

		public Texture2D GetSoulIconTexture(int soulKind)
		{
			switch (soulKind)
			{
				case 1: return _soulSword;
				case 2: return _soulSpear;
				case 3: return _soulAxe;
				case 4: return _soulBow;
				case 5: return _soulMagic;
				case 6: return _soulHeal;
				default: return _soulAlmighty;
			}
		}

		public Texture2D GetAlmightySoulIconTexture()
		{
			return _soulAlmighty;
		}

		/// <summary>
		/// The icon of an item path: a serialized icon of that name, else a texture loaded once from Resources.
		/// </summary>
		public Texture2D GetIconTexture(string iconPath)
		{
			if (string.IsNullOrEmpty(iconPath))
			{
				return null;
			}
			Texture2D texture;
			if (_loaded.TryGetValue(iconPath, out texture))
			{
				return texture;
			}
			string name = System.IO.Path.GetFileNameWithoutExtension(iconPath);
			if (_itemIcons != null)
			{
				foreach (Texture2D icon in _itemIcons)
				{
					if (icon != null && icon.name == name)
					{
						texture = icon;
					}
				}
			}
			if (texture == null)
			{
				texture = Resources.Load<Texture2D>("ItemIcons/" + name);
			}
			_loaded[iconPath] = texture;
			return texture;
		}

		/// <summary>
		/// Background by rarity 1-5; anything else gives the common one.
		/// </summary>
		public Texture2D GetBgTexture(int rarity)
		{
			switch (rarity)
			{
				case 2: return _bgUnCommon;
				case 3: return _bgRare;
				case 4: return _bgSuperRare;
				case 5: return _bgUltraRare;
				default: return _bgCommon;
			}
		}

		/// <summary>
		/// Releases the textures loaded for item paths.
		/// </summary>
		public void Dispose()
		{
			_loaded.Clear();
		}
	}
}
