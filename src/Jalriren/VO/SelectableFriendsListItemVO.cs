/*
 * Pairs a friend with a selection flag and a click handler that receives a flag.
 */
using UnityEngine;
using System;

namespace Jalriren.VO {
	public class SelectableFriendsListItemVO {
		public FriendVO friendVO;
		public bool isSelected;
		public Action<FriendVO, bool> onClick; 
	}
}
