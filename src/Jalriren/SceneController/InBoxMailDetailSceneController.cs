/*
 * Opens a received mail. Load asks the mail proxy to open the mail by id; when the proxy answers,
 * it loads the InBoxMailDetail scene and passes the returned mail to the new controller.
 * Initialize then fills and shows the detail view. The return button goes back to the inbox list,
 * and quitting disposes the controller.
 */
using UnityEngine;
using UnityEngine.UI;

using Jalriren.VO;
using Jalriren.SceneController;

namespace Jalriren.SceneController
{
	public class InBoxMailDetailSceneController : SceneControllerBase {
		public Scenes.MailMenu.InBox.MailDetail mailDetail;

		public override string sceneName { get { return "InBoxMailDetail"; } }

		public override string explainText { get { return string.Empty; } }

		public static void Load(MailVO mailVO) {
			Core.App.proxy.mailProxy.Open(mailVO.id, (MailVO retMailVO) => {
				Core.SceneLoader.Instance.LoadSceneAsync("InBoxMailDetail", controller => {
					var inboxMailDetailController = controller as InBoxMailDetailSceneController;
					inboxMailDetailController.Initialize(retMailVO);
				});
			});
		}

		public void Initialize(MailVO mailVO) {
			mailDetail.Init(mailVO);
			mailDetail.gameObject.SetActive(true);
		}

		protected override void Awake() {
			base.Awake();
			onReturnButtonClickDefault = () => {
				InBoxMailMenuSceneController.Load();
			};
		}

		protected override void OnQuitCompleteLocal() {
			this.Dispose();
		}
	}
}
