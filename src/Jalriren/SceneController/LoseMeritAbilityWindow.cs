/*
 * Modal confirmation for lowering a merit ability by one grade. Yes is enabled only when the
 * ability reports it is downgradable, and no cost is checked. Yes takes and clears the callback
 * before closing so it runs once; No just clears it, and Dispose destroys the window.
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
	/// Confirms lowering an ability grade; onLose runs only on confirm.
	/// </summary>
	public class LoseMeritAbilityWindow : WindowBase
	{
		[SerializeField]
		private SkillIcon _skillIcon;
		[SerializeField]
		private Text _abilityName;
		[SerializeField]
		private Text _totalText;
		[SerializeField]
		private Button _yesButton;

		private Action _onLose;

		public void Initialize(MeritActiveAbilityVO vo, UnityEngine.Object abilityIcon, int meritAbilityTotal, int meritAbilityMax, SkillIconAsset skillIconAsset, Action onLose)
		{
			_onLose = onLose;
			_skillIcon.SetData(vo.currentAbility, abilityIcon as Texture2D, skillIconAsset);
			// Grades are merit_level + 1, so this shows the current grade and the one below it:
			// level 2 reads grade 3→2.
			_abilityName.text = vo.currentAbility.name + " 等級" + (vo.merit_level + 1) + "→" + vo.merit_level;
			_totalText.text = meritAbilityTotal + "/" + meritAbilityMax;
			_yesButton.interactable = vo.downgradable;
		}

		public void OnClickYesButton()
		{
			Action onLose = _onLose;
			_onLose = null;
			AnimationClose();
			if (onLose != null)
			{
				onLose();
			}
		}

		public void OnClickNoButton()
		{
			_onLose = null;
			AnimationClose();
		}

		protected override void Dispose()
		{
			base.Dispose();
			Destroy(gameObject);
		}
	}
}
