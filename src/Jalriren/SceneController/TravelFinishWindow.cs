/*
 * Modal for a unit that is traveling, offering to end the trip through the travel proxy's Cancel
 * or Finish. Each runs its callback only after the proxy completes, then closes. Close only
 * closes, and Dispose destroys the window object.
 */
using UnityEngine;
using Jalriren.VO;
using System;
using Jalriren.Core;

namespace Jalriren.SceneController
{
	public class TravelFinishWindow : WindowBase
	{
		private UnitVO _unitVO;
		private Action _cancelCallback;
		private Action _finishCallback;

		public void Initialize(UnitVO unitVO, Action cancelCallback, Action finishCallBack)
		{
			_unitVO = unitVO;
			_cancelCallback = cancelCallback;
			_finishCallback = finishCallBack;
		}

		public void OnClickCancelButton()
		{
			App.proxy.travelProxy.Cancel(_unitVO, () =>
			{
				_cancelCallback();
				AnimationClose();
			});
		}

		public void OnClickFinishButton()
		{
			App.proxy.travelProxy.Finish(_unitVO, () =>
			{
				_finishCallback();
				AnimationClose();
			});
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
