/*
 * Pairs a unit with the item to use on it, plus a texture and a callback.
 */
using UnityEngine;
using System;
using Jalriren.VO;

namespace Jalriren.VO {
	public class UseTargetUnitsListItemVO {
		public UnitVO unitVO;
		public ItemVO itemVO;
		public Texture2D texture;
		public Action<UnitVO> callback;
	}
}
