/*
 * Carries a friend candidate, its selection state, an icon texture and a click handler that also
 * receives a flag.
 */
using UnityEngine;
using System;

namespace Jalriren.VO {
	public class FriendCandidatesListItemVO {
		public FriendCandidateVO friendCandidateVO;
		public bool isSelected;
		public Action<FriendCandidateVO, bool> onClick; 
		public Texture2D support_face_icon;
	}
}
