/*
 * Describes one raid room member row: display order, the raid player, unit icons keyed by string,
 * joined, self and selected flags, and click and kick handlers, the kick handler also taking an
 * integer.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalriren.VO;

namespace Jalriren.VO {
	public class RoomMembersListItemVO {
		public int order;
		public RaidPlayerVO raidPlayerVO;
		public Dictionary<string, Texture2D> unitIconTextureDic = new Dictionary<string, Texture2D>();
		public bool isJoin;		// 参加者か否か
		public bool isSelf;		// 自分自身か否か
		public bool isSelected;
		public System.Action<RaidPlayerVO, bool> onClick; 
		public System.Action<RaidPlayerVO, int> onClickKickButton; 
	}
}
