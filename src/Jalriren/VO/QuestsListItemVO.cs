/*
 * Holds a quest row's data: the quest, item, equipment and soul icon textures, tap and receive
 * callbacks, and a reactive remaining-seconds value.
 */
using System;
using UniRx;
using Jalriren.UI;
using Jalriren.VO;

namespace Jalriren.VO {
	public class QuestsListItemVO {
		public QuestVO questVO;
		public ItemIconTextures itemIconTextures;
    	public EquipmentIconTextures equipmentIconTextures;
		public SoulIconTextures soulIconTextures;
		public Action<QuestVO> callback;
		public Action callbackReceive;
		public ReactiveProperty<float> leftSecFromAPICalled;	// 任務の終了
	}
}
