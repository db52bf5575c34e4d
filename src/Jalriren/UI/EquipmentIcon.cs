/*
 * Fills an equipment slot's three images from an EquipmentVO and an EquipmentIconTextures set.
 * Awake finds the rarity mark and the icon among the children and takes the background from this
 * object, so SetEquipmentIcon only works after Awake. A missing VO or texture set hides the icon
 * and the rarity mark. Otherwise rarity picks the mark and the background, and type together with
 * equipment_type picks the icon sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;

namespace Jalriren.UI
{
	// <summary>
	// Equipment VO から表示物を総合してアイコンを構成する
	// </summary>
	public class EquipmentIcon : MonoBehaviour
	{
		#region PrivateVariables

		private EquipmentVO _equipmentVO;

		private Image _rarityIcon;
		private Image _icon;
		private Image _back;

		#endregion

		#region МonoBehaviour

		private void Awake()
		{
			// Find to Image
			_rarityIcon = this.transform.FindDeep("RarityIcon").GetComponent<Image>();
			_icon = this.transform.FindDeep("Icon").GetComponent<Image>();
			_back = this.transform.GetComponent<Image>();
		}

		#endregion

		#region PublicMethod

		// <summary>
		// EquipmentVOをセットするとEquipmentIconを設定する統括メソッド
		// </summary>
		public void SetEquipmentIcon(EquipmentVO equipmentVO, EquipmentIconTextures textures)
		{
			if(_rarityIcon == null || _icon == null || _back == null)
			{
				Debug.logger.LogError("Error", "Please Fix EquipmentIcon");
			}
			_equipmentVO = equipmentVO;

			if(_equipmentVO == null || textures == null)
			{
				// The background switches to common only when textures exist; with a null texture
				// set it keeps whatever sprite it had.
				_icon.enabled = false;
				_rarityIcon.enabled = false;
				if(textures != null) _back.sprite = textures._bgCommon;
				return;
			}
			else
			{
				_icon.enabled = true;
				_rarityIcon.enabled = true;
			}

			// setRarity & back
			SetRarityIconAndBack(textures);

			// setIcon
			SetIcon(textures);
		}

		#endregion

		#region PrivateMethod

		// <summary>
		// Raritiyに応じて、Iconとbackgroundを切り替える
		// </summary>
		private void SetRarityIconAndBack(EquipmentIconTextures textures)
		{
			// Rarities 1 to 5 each pick their own mark and background; any other value, such as 0
			// or 7, gets the ultra rare pair.
			switch(_equipmentVO.rarity)
			{
				case 1:
					_rarityIcon.sprite = textures._iconCommon;
					_back.sprite = textures._bgCommon;
					break;
				case 2:
					_rarityIcon.sprite = textures._iconUnCommon;
					_back.sprite = textures._bgUnCommon;
					break;
				case 3:
					_rarityIcon.sprite = textures._iconRare;
					_back.sprite = textures._bgRare;
					break;
				case 4:
					_rarityIcon.sprite = textures._iconSuperRare;
					_back.sprite = textures._bgSuperRare;
					break;
				case 5:
					_rarityIcon.sprite = textures._iconUltraRare;
					_back.sprite = textures._bgUltraRare;
					break;
				default:
					_rarityIcon.sprite = textures._iconUltraRare;
					_back.sprite = textures._bgUltraRare;
					break;
			}
		}

		// <summary>
		// typeとequipment_typeに応じてIconを切り替える
		// </summary>
		private void SetIcon(EquipmentIconTextures textures)
		{
           // Combinations not listed here leave the icon's previous sprite in place, for example
           // type 2 with equipment_type 3, or any type outside 1 to 6.
           switch(_equipmentVO.type)
			{
				// 武器系 type == 1
				case 1:
					if(_equipmentVO.equipment_type == 1)
					{
						_icon.sprite = textures._sword;
					}
					else if(_equipmentVO.equipment_type == 2)
					{
						_icon.sprite = textures._spear;
					}
					else if(_equipmentVO.equipment_type == 3)
					{
						_icon.sprite = textures._axe;
					}
					else if(_equipmentVO.equipment_type == 4)
					{
						_icon.sprite = textures._bow;
					}
					else if(_equipmentVO.equipment_type == 5)
					{
						_icon.sprite = textures._magic;
					}
					break;
				// 盾 type == 2
				case 2:
					if(_equipmentVO.equipment_type == 1)
					{
						_icon.sprite = textures._shieldHeavy;
					}
					else if(_equipmentVO.equipment_type == 2)
					{
						_icon.sprite = textures._shieldLight;
					}
					break;
				// 上半身
				case 3:
					// For upper body, arm and lower body, equipment_type 2 is heavy and 1 is
					// light, the reverse of the shield numbering.
					if(_equipmentVO.equipment_type == 2)
					{
						_icon.sprite = textures._armorHeavy;
					}
					else if(_equipmentVO.equipment_type == 1)
					{
						_icon.sprite = textures._armorLight;
					}
					else if(_equipmentVO.equipment_type == 3)
					{
						_icon.sprite = textures._armorCloth;
					}
					break;
				// 腕
				case 4:
					if(_equipmentVO.equipment_type == 2)
					{
						_icon.sprite = textures._armHeavy;
					}
					else if(_equipmentVO.equipment_type == 1)
					{
						_icon.sprite = textures._armLight;
					}
					else if(_equipmentVO.equipment_type == 3)
					{
						_icon.sprite = textures._armCloth;
					}
					break;
				// 下半身
				case 5:
					if(_equipmentVO.equipment_type == 2)
					{
						_icon.sprite = textures._lowerHeavy;
					}
					else if(_equipmentVO.equipment_type == 1)
					{
						_icon.sprite = textures._lowerLight;
					}
					else if(_equipmentVO.equipment_type == 3)
					{
						_icon.sprite = textures._lowerCloth;
					}
					break;
				// アクセサリ
				case 6:
					// Accessories use a single sprite whatever their equipment_type.
					_icon.sprite = textures._accessory;
					break;
			}
		}

        #endregion
	}
}
