/*
 * Modal confirmation for raising a merit ability by one grade. Initialize fills in the icon, the
 * grade label, the cost and the slot usage. It enables Yes only when the ability is upgradable,
 * the held merit exp covers the cost and the total is below the maximum; for example, cost 30 with
 * 25 held leaves Yes disabled. Yes takes the stored callback and clears it before closing, so it
 * runs once at most. No only clears it, and Dispose destroys the window object.
 */
using System;
using Jalriren.UI;
using Jalriren.VO;
using Scenes.ExpeditionMenu.Battle;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	/// <summary>
	/// Confirms raising an ability grade with merit points; onGain runs only on confirm.
	/// </summary>
	public class GainMeritAbilityWindow : WindowBase
	{
		[SerializeField]
		private SkillIcon _skillIcon;
		[SerializeField]
		private Text _abilityName;
		[SerializeField]
		private Text _costText;
		[SerializeField]
		private Text _totalText;
		[SerializeField]
		private Button _yesButton;

		private Action _onGain;

		public void Initialize(MeritActiveAbilityVO vo, int meritExp, UnityEngine.Object abilityIcon, int meritAbilityTotal, int meritAbilityMax, SkillIconAsset skillIconAsset, Action onGain)
		{
			_onGain = onGain;
			_skillIcon.SetData(vo.currentAbility, abilityIcon as Texture2D, skillIconAsset);
			// merit_level is zero-based but grades are shown one-based, so level 2 reads as grade
			// 3→4.
			_abilityName.text = vo.currentAbility.name + " 等級" + (vo.merit_level + 1) + "→" + (vo.merit_level + 2);
			_costText.text = "消費 " + vo.cost + " / 所持 " + meritExp;
			_totalText.text = meritAbilityTotal + "/" + meritAbilityMax;
			_yesButton.interactable = vo.upgradable && meritExp >= vo.cost && meritAbilityTotal < meritAbilityMax;
		}

		public void OnClickYesButton()
		{
			Action onGain = _onGain;
			_onGain = null;
			AnimationClose();
			if (onGain != null)
			{
				onGain();
			}
		}

		public void OnClickNoButton()
		{
			_onGain = null;
			AnimationClose();
		}

		protected override void Dispose()
		{
			base.Dispose();
			Destroy(gameObject);
		}
	}
}
