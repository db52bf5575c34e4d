/*
 * Holds invitation state: flags, a parent player and child players, whose list starts empty rather
 * than null.
 */
using System.Collections.Generic;

namespace Jalriren.VO {
	public class InvitationVO {
		public bool senario_invalid;
		public bool invited;
		public PlayerVO parent_player;
		public List<PlayerVO> child_players = new List<PlayerVO>();
		public int first_num;
		public int second_num;
	}
}
