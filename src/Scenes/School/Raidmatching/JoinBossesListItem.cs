/*
 * A table cell for one boss in the join-boss list. UpdateContent stores the item VO, and SetData
 * draws the name, icon, other-recruit count, first drop item, lamps and watch mark. The watch
 * button toggles the boss's enemyPopVO.code in the saved RaidWatchCodes set, which is capped at
 * five, and saves the set. Both SetData and the toggle call onUpdateResistNum so that the scene's
 * count label stays in step.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Jalriren.UI;
using Scenes.Shared.RaidWatch;
using Jalriren.SceneController;
using Jalriren.VO;
using Jalriren.Core;


namespace Scenes.School.Raidmatching
{
	public class JoinBossesListItem : TableViewCell<PopBossesListItemVO>
	{
		[SerializeField]
		RequirePlayerLamps _requirePlayerLamps;

		[SerializeField]
		Button _button;

		[SerializeField]
		RawImage _iconImage;

		[SerializeField]
		Text _bossNameText;

		[SerializeField]
		Text _rewardItemText;

		[SerializeField]
		Text _otherRecruitNumText;

		[SerializeField]
		Button markButton;

		[SerializeField]
		Sprite markOn;

		[SerializeField]
		Sprite markOff;



		PopBossesListItemVO _popBossesListItemVO;

		public PopBossesListItemVO popBossesListItemVO
		{
			get
			{
				return _popBossesListItemVO;
			}
		}

		public MatchingVO matchingVO
		{
			get
			{
				return _popBossesListItemVO.matchingVO;
			}
		}
			
		public override void UpdateContent(PopBossesListItemVO popBossesListItemVO)
		{
			_popBossesListItemVO = popBossesListItemVO;
			SetData ();
		}

		void SetData()
		{
			_bossNameText.text = matchingVO.enemyUnitVO.name;
			_iconImage.texture = _popBossesListItemVO.iconTexture;
			_otherRecruitNumText.text = matchingVO.other_recruit_num.ToString();

			// Old listeners are removed first, so calling UpdateContent repeatedly does not stack
			// click handlers.
			_button.onClick.RemoveAllListeners ();
			_button.onClick.AddListener (delegate {
				_popBossesListItemVO.onClick(_popBossesListItemVO.matchingVO);
			});

			// One drop item shows its name, and three show the first name plus "...他". With none,
			// the text keeps whatever it held before.
			if (matchingVO.enemyPopVO.drop_items.Count > 0)
			{
				if (matchingVO.enemyPopVO.drop_items.Count == 1)
				{
					_rewardItemText.text = matchingVO.enemyPopVO.drop_items [0].name;
				}
				else
				{
					_rewardItemText.text = matchingVO.enemyPopVO.drop_items [0].name + "...他";
				}
			}

			_requirePlayerLamps.InstantiatePlayerLamps (matchingVO, 0, _popBossesListItemVO.lampTextures);

			if (SavableSingleton<RaidWatchCodes>.Instance.codes.Contains (matchingVO.enemyPopVO.code))
			{
				markButton.image.sprite = markOn;
			}
			else
			{
				markButton.image.sprite = markOff;
			}

			if (_popBossesListItemVO.onUpdateResistNum != null)
			{
				_popBossesListItemVO.onUpdateResistNum ();
			}
		}
		public void OnClickResistButton()
		{
			// Removing a watched code is always allowed. Adding one is refused with a dialog once
			// 5 codes are stored, and in that case nothing is saved.
			if (SavableSingleton<RaidWatchCodes>.Instance.codes.Contains (matchingVO.enemyPopVO.code))
			{
				markButton.image.sprite = markOff;
				SavableSingleton<RaidWatchCodes>.Instance.codes.Remove (matchingVO.enemyPopVO.code);
			}
			else
			{
				if (SavableSingleton<RaidWatchCodes>.Instance.codes.Count >= 5)
				{
					var maxWatchCountDialog = ConfirmWindow.Build("確認", "登録可能数は最大で5つまでとなります。", null, "閉じる");
					WindowManager.OpenWithModal(maxWatchCountDialog, true);
					return;
				}

				markButton.image.sprite = markOn;
				SavableSingleton<RaidWatchCodes>.Instance.codes.Add (matchingVO.enemyPopVO.code);
			}

			// The set is saved after every successful add or remove.
			SavableSingleton<RaidWatchCodes>.Instance.Save();

			if (_popBossesListItemVO.onUpdateResistNum != null)
			{
				_popBossesListItemVO.onUpdateResistNum ();
			}
		}

		public void OnClickDetailButton()
		{
			_popBossesListItemVO.onClickDetailButton (_popBossesListItemVO.matchingVO, _popBossesListItemVO.iconTexture );
		}

		public void Dispose()
		{
			_popBossesListItemVO = null;
			_button.onClick.RemoveAllListeners ();

			Destroy (gameObject);
		}
	}
}
