/*
 * Dialog created by Build, which instantiates the prefab and fills two texts from a level-up
 * result: learned active names in one and passive names in the other. Null lists are skipped, and
 * the trailing line break is trimmed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Jalriren.Core;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	/// <summary>
	/// Lists what a unit learned on levelling up: actives, passives, and heroine passives (one line per kind
	/// the player's passives hold).
	/// </summary>
	public class LearnedAbilitiesDialog : WindowBase
	{
		[SerializeField]
		private Text _activesText;
		[SerializeField]
		private Text _passivesText;

		public static LearnedAbilitiesDialog Build(GameObject prefab, LevelUpResultUnitVO unit)
		{
			var dialog = Instantiate(prefab).GetComponent<LearnedAbilitiesDialog>();
			dialog.Init(unit);
			return dialog;
		}

		private void Init(LevelUpResultUnitVO unit)
		{
			StringBuilder actives = new StringBuilder();
			if (unit.learnedActiveAbilityVOs != null)
			{
				unit.learnedActiveAbilityVOs.ForEach(a => actives.AppendLine(a.name));
			}
			_activesText.text = actives.ToString().TrimEnd();

			StringBuilder passives = new StringBuilder();
			if (unit.learnedPassiveAbilityVOs != null)
			{
				unit.learnedPassiveAbilityVOs.ForEach(p => passives.AppendLine(p.name));
			}
			if (unit.learnedHeroinePassiveAbilityVOs != null)
			{
				List<PassiveAbilityVO> owned = App.core.passiveAbilityVOs ?? new List<PassiveAbilityVO>();
				// Heroine passives give one line per kind. The line shows the player's first owned
				// passive of that kind, or, if none is owned, the first learned one. So two
				// learned passives of a kind the player already holds show only the owned name.
				foreach (var kind in unit.learnedHeroinePassiveAbilityVOs.GroupBy(p => p.kind))
				{
					PassiveAbilityVO current = owned.FirstOrDefault(p => p.kind == kind.Key);
					passives.AppendLine((current ?? kind.First()).name);
				}
			}
			_passivesText.text = passives.ToString().TrimEnd();
		}

		public void OnClickCloseButton()
		{
			AnimationClose();
		}

		protected override void Dispose()
		{
			base.Dispose();
			Destroy(gameObject);
		}
	}
}
