/*
 * Holds a matching entry for a boss list row, with its icon, lamp textures, click handlers and a
 * resist-number update callback.
 */
using System;
using UnityEngine;
using Jalriren.VO;

namespace Jalriren.VO {
	public class PopBossesListItemVO {
		public MatchingVO matchingVO;
		public Texture2D iconTexture;
		public Texture2D[] lampTextures;
		public Action<MatchingVO> onClick;
		public Action<MatchingVO, Texture2D> onClickDetailButton; 
		public Action onUpdateResistNum;
	}
}
