/*
 * Holds the inspector-assigned sprites for equipment icons, rarity marks and rarity backgrounds.
 * On Awake it builds texture lookups from them: a map from fixed asset paths to icon textures,
 * plus rarity-indexed arrays for backgrounds and marks. EquipmentIcon reads the sprite fields
 * directly, while the Get methods return textures and only work after Awake. Unknown paths give
 * null, and out-of-range rarities fall back to the common background texture.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Jalriren.UI
{
	public class EquipmentIconTextures : MonoBehaviour
	{
		/// <summary>
		/// The path constants serve only as keys for _dict; nothing here loads files from them.
		/// </summary>
		private const string prefix = "/assets/belongings/";
		public const string ICON_PATH_WEAPON_1 = prefix + "weapon_1.png";
		public const string ICON_PATH_WEAPON_2 = prefix + "weapon_2.png";
		public const string ICON_PATH_WEAPON_3 = prefix + "weapon_3.png";
		public const string ICON_PATH_WEAPON_4 = prefix + "weapon_4.png";
		public const string ICON_PATH_WEAPON_5 = prefix + "weapon_5.png";
		public const string ICON_PATH_ARMOR_SHIELD_1 = prefix + "armor_shield_1.png";
		public const string ICON_PATH_ARMOR_SHIELD_2 = prefix + "armor_shield_2.png";
		public const string ICON_PATH_ARMOR_UPPER_1 = prefix + "armor_upper_1.png";
		public const string ICON_PATH_ARMOR_UPPER_2 = prefix + "armor_upper_2.png";
		public const string ICON_PATH_ARMOR_UPPER_3 = prefix + "armor_upper_3.png";
		public const string ICON_PATH_ARM_1 = prefix + "armor_arm_1.png";
		public const string ICON_PATH_ARM_2 = prefix + "armor_arm_2.png";
		public const string ICON_PATH_ARM_3 = prefix + "armor_arm_3.png";
		public const string ICON_PATH_LOWER_1 = prefix + "armor_lower_1.png";
		public const string ICON_PATH_LOWER_2 = prefix + "armor_lower_2.png";
		public const string ICON_PATH_LOWER_3 = prefix + "armor_lower_3.png";
		public const string ICON_PATH_ACCESSORY_1 = prefix + "armor_accessory_1.png";

		private Dictionary<string, Texture2D> _dict;
		private Texture2D[] _bgArray;
		private Texture2D[] _rarityIconArray;
		public Sprite _bgCommon;
		public Sprite _bgUnCommon;
		public Sprite _bgRare;
		public Sprite _bgSuperRare;
		public Sprite _bgUltraRare;
		public Sprite _iconCommon;
		public Sprite _iconUnCommon;
		public Sprite _iconRare;
		public Sprite _iconSuperRare;
		public Sprite _iconUltraRare;

		public Sprite _sword;
		public Sprite _spear;
		public Sprite _axe;
		public Sprite _bow;
		public Sprite _magic;
		public Sprite _shieldHeavy;
		public Sprite _shieldLight;
		public Sprite _armorHeavy;
		public Sprite _armorLight;
		public Sprite _armorCloth;
		public Sprite _armHeavy;
		public Sprite _armLight;
		public Sprite _armCloth;
		public Sprite _lowerHeavy;
		public Sprite _lowerLight;
		public Sprite _lowerCloth;
		public Sprite _accessory;

		private void Awake()
		{
			// Every sprite field must be assigned before Awake, because its texture is read here.
			_dict = new Dictionary<string, Texture2D>() 
			{
				{ ICON_PATH_WEAPON_1, _sword.texture},
				{ ICON_PATH_WEAPON_2, _spear.texture},
				{ ICON_PATH_WEAPON_3, _axe.texture},
				{ ICON_PATH_WEAPON_4, _bow.texture},
				{ ICON_PATH_WEAPON_5, _magic.texture},
				{ ICON_PATH_ARMOR_SHIELD_1, _shieldHeavy.texture},
				{ ICON_PATH_ARMOR_SHIELD_2, _shieldLight.texture},
				{ ICON_PATH_ARMOR_UPPER_1, _armorLight.texture},
				{ ICON_PATH_ARMOR_UPPER_2, _armorHeavy.texture},
				{ ICON_PATH_ARMOR_UPPER_3, _armorCloth.texture},
				{ ICON_PATH_ARM_1, _armHeavy.texture},
				{ ICON_PATH_ARM_2, _armLight.texture},
				{ ICON_PATH_ARM_3, _armCloth.texture},
				{ ICON_PATH_LOWER_1, _lowerHeavy.texture},
				{ ICON_PATH_LOWER_2, _lowerLight.texture},
				{ ICON_PATH_LOWER_3, _lowerCloth.texture},
				{ ICON_PATH_ACCESSORY_1, _accessory.texture},
			};

			// Index 0 repeats the common background, so rarity values 1 to 5 index the array
			// directly.
			_bgArray = new Texture2D[] 
			{
				_bgCommon.texture,
				_bgCommon.texture,
				_bgUnCommon.texture,
				_bgRare.texture,
				_bgSuperRare.texture,
				_bgUltraRare.texture
			};

			_rarityIconArray = new Texture2D[]
			{
				_iconCommon.texture,
				_iconUnCommon.texture,
				_iconRare.texture,
				_iconSuperRare.texture,
				_iconUltraRare.texture
			};
		}

		public Texture2D GetIconTexture(string iconPath)
		{
			Texture2D result = null;
			// A path that is not in the map leaves result null; a null path makes the dictionary
			// throw.
			_dict.TryGetValue(iconPath, out result);
			return result;
		}

		public Texture2D GetBgTexture(int rarity)
		{
			// Valid rarities are 1 to 5: rarity 3 gives the rare background, while 0 or 6 gives
			// the common one.
			if(rarity <= 0 || rarity >= _bgArray.Length) return _bgCommon.texture;
			return _bgArray[rarity];
		}

		public Texture2D GetRarityIcon(int rarity)
		{
			// Marks have no placeholder slot, so rarity shifts down by one. Rarity 1 reads index
			// 0, while rarity 6 reads index 5, which is out of range and returns the common
			// background texture.
			int arrayNumber = rarity - 1;
			if(arrayNumber < 0 || arrayNumber >= _rarityIconArray.Length) return _bgCommon.texture;
			return _rarityIconArray[arrayNumber];
		}
	}
}
