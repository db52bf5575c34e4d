/*
 * Shows a unit's details before it is sent traveling. When leave is pressed, it asks the travel
 * proxy to send the unit off, then shows the unit's leave message in a balloon and shrinks the
 * main panel away. After that, the next mouse click runs the caller's callback and closes the
 * window. Initialize must run before the leave button is used. The face scene copy added by
 * SetUnitFaceScene is destroyed in Dispose along with the window.
 */
using Jalriren.VO;
using System;
using Jalriren.Core;
using Jalriren.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	public class BeforeTravelWindow : WindowBase
	{
		/// <summary>
		/// Set only inside the Leave completion handler, so Update ignores clicks until the proxy
		/// has reported the unit gone.
		/// </summary>
		private bool _seeYou = false;
		private UnitVO _unitVO;
		private Action _callback;
		[SerializeField] private GameObject _unitFaceSceneParentGO;
		[SerializeField] private GameObject _mainGO;
		[SerializeField] private GameObject _unitInfoGO;
		[SerializeField] private GameObject _balloonGO;

		protected override void Awake()
		{
			base.Awake();
			_mainGO = transform.FindDeep("Main", false);
			_unitInfoGO = _mainGO.FindDeep("UnitInfo", false);
			_balloonGO = transform.FindDeep("UnitFaceSceneArea", false).FindDeep("Balloon", true);
		}

		public void Update()
		{
			if (_seeYou && Input.GetMouseButtonDown(0))
			{
				_callback();
				AnimationClose();
			}
		}

		public void Initialize(UnitVO unitVO, Action callback)
		{
			_unitVO = unitVO;
			_callback = callback;
			_unitInfoGO.GetComponent<UnitInfoGameObject>().SetData(unitVO, null);
		}

		public void SetUnitFaceScene(GameObject unitFaceSceneGO)
		{
			Transform unitFaceSceneTransform = Instantiate(unitFaceSceneGO).transform;
			unitFaceSceneTransform.SetParent(_unitFaceSceneParentGO.transform, false);
		}

		public void OnClickLeaveButton()
		{
			if (_unitVO == null)
			{
				return;
			}
			App.proxy.travelProxy.Leave(_unitVO, () =>
			{
				_seeYou = true;
				_balloonGO.FindDeep("Text", true).GetComponent<Text>().text = _unitVO.messageTravelLeave;
				_balloonGO.SetActive(true);
				_mainGO.transform.scaleTo(0.2f, 0.5f).setOnCompleteHandler((tween) =>
				{
					_mainGO.SetActive(false);
				});
			});
		}

		public void OnClickLeaveCancelButton()
		{
			AnimationClose();
		}

		protected override void Dispose()
		{
			base.Dispose();
			foreach (Transform child in _unitFaceSceneParentGO.transform)
			{
				Destroy(child.gameObject);
			}
			Destroy(gameObject);
		}
	}
}
