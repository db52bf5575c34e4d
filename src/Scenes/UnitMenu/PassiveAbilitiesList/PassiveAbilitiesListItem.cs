/*
 * Shows one row of a passive ability list with the ability's name, or a not-equipped label when
 * the VO is null, and marks abilities already set. Taps are reported to onClick. A long tap opens
 * a tooltip and sets a flag, so the button click that follows a long press is swallowed instead of
 * selecting the row.
 */
using System;
using Jalriren.UI;
using Jalriren.UI.ListItem;
using Jalriren.Util;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.SceneController;

namespace Scenes.UnitMenu.PassiveAbilitiesList
{
	public class PassiveAbilitiesListItem : ListItemBase
	{
		#region Variables & Properties

		/// <summary>
		/// Receives the row's VO, which is null for the not-equipped row.
		/// </summary>
		public Action<PassiveAbilityVO> onClick;

		[SerializeField]
		private LongTap _longTap;
		[SerializeField]
		private Image _longTapFrame;
		[SerializeField]
		private Image _equippingIcon;
		[SerializeField]
		private Image _blackFilterImage;
		[SerializeField]
		private Button _button;

		private bool _longTapped;
		private PassiveAbilityVO _passiveAbilityVO;
		public PassiveAbilityVO passiveAbilityVO{
			get{
				return _passiveAbilityVO;
			}
		}
		/// <summary>
		/// When set from longTappable, the equipped marker and dim filter stay hidden even for set
		/// abilities.
		/// </summary>
		private bool _inEquippingObject;
		#endregion

		#region MonoBehaviour Cycle Functions

		void Awake()
		{
			// The listener is registered once here, so repeated SetData calls do not stack
			// listeners.
			_button.onClick.AddListener (OnButtonClick);
		}
		#endregion

		#region ListItemBase Functions
		public void SetData (PassiveAbilityVO passiveAbilityVO,bool longTappable = false)
		{
			_passiveAbilityVO = passiveAbilityVO;
			_inEquippingObject = longTappable;
			var nameText = this.transform.FindDeep("PassiveAbilityNameText").GetComponent<Text>();
			nameText.text = _passiveAbilityVO == null ? "装備していません" : _passiveAbilityVO.name;
			if(_passiveAbilityVO != null && _passiveAbilityVO.is_set && !_inEquippingObject){
				_equippingIcon.enabled = true;
				_blackFilterImage.enabled = true;
			}else{
				_equippingIcon.enabled = false;
				_blackFilterImage.enabled = false;
			}
			if(_passiveAbilityVO == null || _passiveAbilityVO.unit_owner){
				nameText.color = Color.white;
			}else{
				nameText.color = Utils.ConvertHexToColor(0x38ff41ff);
			}
			// SetData always installs this tooltip handler and replaces any handler set earlier
			// through SetOnLongTapCallBack, so call that method afterwards to override it.
			_longTap.onLongTap = () => {
				_longTapped = true;
				_longTapFrame.enabled = true;
				var toolTip = PassiveAbilityToolTip.Build(_passiveAbilityVO);
				// Closing the tooltip clears both the frame and the flag, so later clicks work
				// again.
				toolTip.onBeforeClose = () => {_longTapFrame.enabled = false;_longTapped = false;};
				ToolTipManager.Open(toolTip);
			};
		}

		/// <summary>
		/// A handler installed here does not set _longTapped, so clicks after it are not swallowed.
		/// </summary>
		public void SetOnLongTapCallBack(Action action){
			_longTap.onLongTap = action;
		}
		#endregion
		#region Event

		public void OnButtonClick()
		{
			// After a long tap the click is consumed and the flag reset; with no onClick set, a
			// click does nothing.
			if (onClick != null && !_longTapped) {
				onClick (_passiveAbilityVO);
			} else if (_longTapped) {
				_longTapped = false;
			}
		}
		#endregion
	}

}
