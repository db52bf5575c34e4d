/*
 * Scrolling list of sent mails. Load fetches the outbox and passes it to Initialize once the scene
 * is loaded. scrollView then adds one item per stored mail, so Initialize must have run first.
 * Tapping an item opens the detail scene for that mail.
 */
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	public class OutBoxMailMenuSceneController : SimpleScrollViewSceneController
	{
		public override string sceneName { get { return "OutBoxMailMenu"; } }
		// 説明文
		public override string explainText { get { return string.Empty; } }

		private List<MailVO> _mailVOList;

		public static void Load()
		{
			App.proxy.mailProxy.Outbox((mailVOList) =>
			{
				App.sceneLoader.LoadSceneAsync ("OutBoxMailMenu", (controller) => {
					var c = (controller as OutBoxMailMenuSceneController);
					c.Initialize(mailVOList);
				});
			});
		}

		public void Initialize(List<MailVO> mailVOList)
		{
			this._mailVOList = mailVOList;
		}
		
		public override void scrollView()
		{
			foreach (var mailVO in _mailVOList)
			{
				var scrollItem = addScrollItem();
				var text = scrollItem.GetComponentInChildren<Text>();
				text.text = mailVO.subject;
				if (mailVO.deletion_lock)
				{
					// Markers are appended in a fixed order, lock first: a locked, important mail
					// reads subject(保護)(重要).
					text.text += "(保護)";
				}
				if (mailVO.important)
				{
					text.text += "(重要)";
				}

				var button = scrollItem.GetComponent<Button>();
				// Each listener keeps its own mail reference.
				var vo = mailVO;
				button.onClick.AddListener(() => OnClickMailButton(vo));
			}
		}

		protected override void OnQuitCompleteLocal()
		{
			this.Dispose();
		}

		private void OnClickMailButton(MailVO mailVO)
		{
			SceneLoader.Instance.LoadSceneAsync ("OutBoxMailDetail", (controller) => {
				var c = (controller as OutBoxMailDetailSceneController);
				c.Initialize(mailVO);
			});
		}

		public void OnClickInboxButton()
		{
			InBoxMailMenuSceneController.Load();
		}
	}
}
