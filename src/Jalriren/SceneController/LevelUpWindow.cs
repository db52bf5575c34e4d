/*
 * Result window for one unit's level-up. It shows the unit header, the number of levels gained,
 * the status differences and one line per learned ability, with actives first, then passives, then
 * heroine passives. Null lists add nothing; Close animates out and Dispose destroys the window.
 */
using System.Collections.Generic;
using System.Text;
using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	/// <summary>
	/// The level-up result of one unit: levels gained, the status changes and the abilities learned.
	/// </summary>
	public class LevelUpWindow : WindowBase
	{
		[SerializeField]
		private UnitInfoGameObject _unitInfo;
		[SerializeField]
		private Text _levelUpText;
		[SerializeField]
		private DetailStatuses _diffStatuses;
		[SerializeField]
		private Text _learnedText;

		public void Initialize(UnitVO unitVO, int levelupTimes, DetailStatusesVO diffStatuses, List<ActiveAbilityVO> learnedActives, List<PassiveAbilityVO> learnedPassives, List<PassiveAbilityVO> learnedHeroinePassives, Texture2D faceIcon)
		{
			_unitInfo.SetData(unitVO, faceIcon);
			_levelUpText.text = "レベルが" + levelupTimes + "上がりました";
			_diffStatuses.Initialize(diffStatuses, null, 0);
			StringBuilder learned = new StringBuilder();
			if (learnedActives != null)
			{
				learnedActives.ForEach(a => learned.AppendLine(a.name + "を覚えました"));
			}
			if (learnedPassives != null)
			{
				learnedPassives.ForEach(p => learned.AppendLine(p.name + "を覚えました"));
			}
			if (learnedHeroinePassives != null)
			{
				learnedHeroinePassives.ForEach(p => learned.AppendLine(p.name + "を覚えました"));
			}
			// TrimEnd drops the line break AppendLine leaves after the last entry, and leaves an
			// empty text when nothing was learned.
			_learnedText.text = learned.ToString().TrimEnd();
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
