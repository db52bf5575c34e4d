/*
 * List cell for one unit on the travel screen. UpdateContent binds a UnitsListItemVO: it fills the
 * unit info and rewires the button to the item's callback. It also colours the cell, shows the
 * traveling, returnable or idle parts, and subscribes the time text to the item's elapsed-second
 * counter. The shown time is left_sec minus elapsed seconds, floored at zero.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using Jalriren.UI;
using System;
using UniRx;
using Jalriren.Util;
using Jalriren.Core.AssetBundle;

namespace Scenes.UnitMenu.TravelUnitsList
{
	public class TravelUnitsListItem : TableViewCell<UnitsListItemVO>
	{
		private const float UP_AND_DOWN_BASE_ANCHORED_Y = -25f;
		private UnitVO _unitVO;
		[SerializeField] private Action _updateAllcallBack;
		[SerializeField] private Button _button;
		[SerializeField] private Image _backImage;
		[SerializeField] private GameObject _travelingGO;
		[SerializeField] private GameObject _returnableGO;
		[SerializeField] private GameObject _timeGO;
		[SerializeField] private Text _leftSecText;
		[SerializeField] private RectTransform _returnableRT;
		private IDisposable _returnableTimerSubscription;

		private void Awake()
		{
		}

		private void SubscribeReturnableTimer(UnitsListItemVO unitsListItemVO)
		{
			// A cell can be bound to a new item by another UpdateContent call. The earlier
			// subscription is dropped first so only the current item's counter drives the text.
			DisposeTimerSubscription();
			_returnableTimerSubscription = unitsListItemVO.leftSecFromAPICalled.Select(a =>
			{
				// Example: left_sec 90 with 100 seconds elapsed gives Max(-10, 0) = 0.
				return Utils.ConvertSecToTimeString(Mathf.Max(unitsListItemVO.unitVO.left_sec - a, 0), true, true);
			}).SubscribeToText(_leftSecText);
		}

		private void DisposeTimerSubscription()
		{
			if (_returnableTimerSubscription != null)
			{
				_returnableTimerSubscription.Dispose();
				_returnableTimerSubscription = null;
			}
		}

		public override void UpdateContent(UnitsListItemVO unitsListItemVO)
		{
			_unitVO = unitsListItemVO.unitVO;
			SubscribeReturnableTimer(unitsListItemVO);
			UnitInfoGameObject unitInfo = transform.GetComponent<UnitInfoGameObject>();
			unitInfo.SetData(unitsListItemVO.unitVO, unitsListItemVO.texture);
			// Listeners are cleared so a rebound cell fires only the current item's callback.
			_button.onClick.RemoveAllListeners();
			_button.onClick.AddListener(() =>
			{
				unitsListItemVO.callback(_unitVO);
			});
			SetState();
		}

		private void SetState()
		{
			// Returnable takes precedence over traveling, the same order the scene controller uses
			// for taps.
			if (_unitVO.returnable)
			{
				_travelingGO.SetActive(false);
				_returnableGO.SetActive(true);
				_timeGO.SetActive(false);
				_backImage.color = Utils.ConvertHexToColor(0xFFA6ECFF);
			}
			else if (_unitVO.traveling)
			{
				_travelingGO.SetActive(true);
				_returnableGO.SetActive(false);
				_timeGO.SetActive(true);
				_backImage.color = Utils.ConvertHexToColor(0x4DE070FF);
			}
			else
			{
				_travelingGO.SetActive(false);
				_returnableGO.SetActive(false);
				_timeGO.SetActive(false);
				_backImage.color = Utils.ConvertHexToColor(0xF5E778FF);
			}
		}

		public void DestoryAndDisposeSubscription()
		{
			DisposeTimerSubscription();
			Destroy(gameObject);
		}
	}
}
