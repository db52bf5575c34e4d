/*
 * Fills the icon and four texts from one EquipmentVO. A null VO blanks every text, and the null is
 * still passed on to the icon.
 */
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.UI
{
	/// <summary>
	/// The selected equipment: its icon (through EquipmentIcon), name, kind, enchant count and description.
	/// </summary>
	public class EquipmentInfoGameObject : MonoBehaviour
	{
		[SerializeField]
		private EquipmentIcon _equipmentIcon;
		[SerializeField]
		private Text _equipmentName;
		[SerializeField]
		private Text _typeLabel;
		[SerializeField]
		private Text _enchantCount;
		[SerializeField]
		private Text _description;

		public void SetData(EquipmentVO equipmentVO, EquipmentIconTextures textures)
		{
			_equipmentIcon.SetEquipmentIcon(equipmentVO, textures);
			_equipmentName.text = equipmentVO == null ? "" : equipmentVO.name;
			_typeLabel.text = equipmentVO == null ? "" : equipmentVO.equipment_type_label;
			// The enchant text reads as count over maximum, so 2 and 5 give "2/5".
			_enchantCount.text = equipmentVO == null ? "" : equipmentVO.enchant_count + "/" + equipmentVO.max_enchant_count;
			_description.text = equipmentVO == null ? "" : equipmentVO.description;
		}
	}
}
