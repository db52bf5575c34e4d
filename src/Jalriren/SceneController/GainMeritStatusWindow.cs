/*
 * Modal confirmation for raising one merit status by a step. Its numbers come from the
 * MeritStatusesListItem on the row passed in, so that row must carry the component. Yes is enabled
 * only when the row can still gain and the held points cover requirePoint. Yes takes the callback
 * and clears it before closing, so only the first Yes runs it; No just clears it.
 */
using System;
using Scenes.UnitMenu.MeritStatusesList;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	/// <summary>
	/// Confirms raising the status of the selected row with merit points; onGain runs only on confirm.
	/// </summary>
	public class GainMeritStatusWindow : WindowBase
	{
		[SerializeField]
		private Text _statusText;
		[SerializeField]
		private Text _costText;
		[SerializeField]
		private Button _yesButton;

		private Action _onGain;

		public void Initialize(GameObject selectedStatusRow, int meritExp, Action onGain)
		{
			_onGain = onGain;
			MeritStatusesListItem row = selectedStatusRow.GetComponent<MeritStatusesListItem>();
			_statusText.text = row.merit + "/" + row.meritCap + " → " + (row.merit + 1) + "/" + row.meritCap;
			_costText.text = "消費 " + row.requirePoint + " / 所持 " + meritExp;
			_yesButton.interactable = row.AbleToGain() && meritExp >= row.requirePoint;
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
