/*
 * Bundles a rental player's id and friend flag with new PlayerVO and UnitVO instances, leaving the
 * face icon and area null.
 */
using LitJson;
using UnityEngine;

namespace Jalriren.VO
{
	public class PlayerRentalVO
	{
		public int player_id = 0;
		public bool is_friend;
        public PlayerVO player_vo = new PlayerVO();
		public UnitVO unit_vo = new UnitVO();
        public Texture2D unit_face_icon = null;
		public AreaVO areaVO = null;
	}
}
