/*
 * Holds a unit row's unit, texture, reactive remaining-seconds value and tap callback.
 */
using System;
using UnityEngine;
using UniRx;
using Jalriren.VO;

namespace Jalriren.VO {
	public class UnitsListItemVO {
		public UnitVO unitVO;
		public Texture2D texture;
		public ReactiveProperty<float> leftSecFromAPICalled;	// 出陣の終了
		public Action<UnitVO> callback;
	}
}
