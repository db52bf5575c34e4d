/*
 * Holds the unit summary shown for an equipment's owner and can overwrite itself field by field
 * from another instance.
 */
using Jalriren.VO;

namespace Jalriren.VO {
	public class EquipmentUnitInfoVO
	{
		public string name;
		public int job_kind;
		public string face_icon_image_path;
		public bool player_unit_flg;

		public void Copy(EquipmentUnitInfoVO a_equipmentUnitInfoVO){
			name = a_equipmentUnitInfoVO.name;
			job_kind = a_equipmentUnitInfoVO.job_kind;
			face_icon_image_path = a_equipmentUnitInfoVO.face_icon_image_path;
			player_unit_flg = a_equipmentUnitInfoVO.player_unit_flg;
		}
	}
}
