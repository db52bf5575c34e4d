/*
 * Shows the terms of use and reports agreement. Agreeing closes the window and then calls
 * onClickAgree.
 */
using System;
using Jalriren.Core;
using UnityEngine;

namespace Jalriren.SceneController
{
	public class TermsWindow : WindowBase
	{
		public Action onClickAgree;

		public void OnClickTermsButton()
		{
			App.webView.Show(ServerConfig.Instance.siteHost + "/terms", "利用規約");
		}

		public void OnClickAgreeButton()
		{
			AnimationClose();
			// onClickAgree must be set before the agree button is pressed.
			onClickAgree();
		}

		public void OnClickDisagreeButton()
		{
			AnimationClose();
		}

		protected override void Dispose()
		{
			// The callback is cleared before the window object is destroyed.
			onClickAgree = null;
			base.Dispose();
			Destroy(gameObject);
		}
	}
}
