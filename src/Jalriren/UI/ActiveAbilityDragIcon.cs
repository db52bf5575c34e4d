/*
 * Drag icon for an active ability. SetData fills the required SkillIcon, grays it when the ability
 * cannot be equipped, and records the source slot. A pointer-down opens the ability's tooltip
 * before the base class attaches the icon.
 */
using UnityEngine;
using Jalriren.VO;
using Jalriren.UI;

namespace Jalriren.UI
{
	[RequireComponent(typeof(SkillIcon))]
	public class ActiveAbilityDragIcon : DragIcon
	{
		#region PrivateVariables

		[SerializeField]
		private SkillIcon _skillIcon;
		[SerializeField]
		private Material _graySceleMat;

		private ActiveAbilityVO _activeAbilityVO;
		private int _inEquipSlot;

		#endregion

		public ActiveAbilityVO activeAbilityVO { get { return _activeAbilityVO; } }
		public int inEquipSlot { get { return _inEquipSlot; } }

		public void SetData(ActiveAbilityVO activeAbilityVO, Texture2D texture, Scenes.ExpeditionMenu.Battle.SkillIconAsset skillIconAsset, bool ableToEquip, int inEquipSlot = -1)
		{
			_activeAbilityVO = activeAbilityVO;
			_skillIcon.SetData(_activeAbilityVO, texture, skillIconAsset);
			if(!ableToEquip) _skillIcon.SetMaterial(_graySceleMat);
			// Defaults to -1; stored as given and read back through inEquipSlot.
			this._inEquipSlot = inEquipSlot;
		}

		public void SetDragIcon(System.Action onClick = null, System.Action onRelease = null, bool release_Immediately = false)
		{
			// release_Immediately becomes the base attached flag, so the click and release
			// callbacks are the start and end callbacks.
			Initialize(onClick, onRelease, release_Immediately);
		}

		#region Override

		protected override void OnPointerDownInternal()
		{
			Jalriren.SceneController.ToolTipManager.Open(ActiveAbilityToolTip.Build(_activeAbilityVO, true), true);
		}

		#endregion
	}
}
