/*
 * Shows the number of ranks gained and the added max AP. On close, the window leaves the manager,
 * then runs the caller's onClose, then destroys itself.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	/// <summary>
	/// The player's rank-up notice; closing it runs onClose (the next dialogs).
	/// </summary>
	public class RankUpWindow : WindowBase
	{
		[SerializeField]
		private Text _rankText;
		[SerializeField]
		private Text _maxApText;

		private Action _onClose;

		public void Initialize(int upRankNum, int upMaxAp, Action onClose)
		{
			_rankText.text = "ランクが" + upRankNum + "上がりました";
			_maxApText.text = "最大AP +" + upMaxAp;
			_onClose = onClose;
		}

		public void OnClickCloseButton()
		{
			AnimationClose();
		}

		protected override void Dispose()
		{
			base.Dispose();
			// The callback is cleared before it runs, so a second Dispose finds null and cannot
			// call it again.
			Action onClose = _onClose;
			_onClose = null;
			if (onClose != null)
			{
				onClose();
			}
			Destroy(gameObject);
		}
	}
}
