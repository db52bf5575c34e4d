/*
 * Holds a matching entry for a joinable room row, with unit icons keyed by string, seconds left
 * since the API call, lamp textures and click handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Jalriren.VO;

namespace Jalriren.VO {
	public class JoinRoomsListItemVO {
		public MatchingVO matchingVO;
		public Dictionary<string, Texture2D> unitIconTextureDic = new Dictionary<string, Texture2D>();
		public int leftSecFromAPICalled;
		public Texture2D[] lampTextures;
		public Action<MatchingVO> onClick;
		public Action<MatchingVO, Texture2D> onClickDetailButton; 
	}
}
