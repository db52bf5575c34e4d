/*
 * A confirmation window for a job change that shows the current job beside the target job. Build
 * instantiates the prefab and calls Init, which wires the yes button. Yes sends the change request
 * with the job kind and closes the window at once. When the server answers, a result window opens
 * with the same job and face texture.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.UI;
using Jalriren.VO;
using Jalriren.Core;
using Jalriren.SceneController;

namespace Scenes.HeroineMenu
{
    public class ChangeJobDialog : WindowBase
	{
		public Text fromLevel;
		public JobKindIcon fromIcon;
		public Text fromName;
		public Text toLevel;
		public JobKindIcon toIcon;
		public Text toName;
		public Button yesButton;
		public Button noButton;

		public GameObject resultDialogPrefab;

		protected override void Awake()
		{
			base.Awake();
			noButton.onClick.AddListener(AnimationClose);
		}

		public static ChangeJobDialog Build(GameObject prefab, UnitVO unitVO, JobMasterVO jobVO, Texture2D faceScene)
		{
			var window = UnityEngine.Object.Instantiate(prefab).GetComponent<ChangeJobDialog>();
			window.Init(unitVO, jobVO, faceScene);
			return window;
		}

		public void Init(UnitVO unitVO, JobMasterVO jobVO, Texture2D faceScene)
		{
			fromName.text = unitVO.job_name;
			fromLevel.text = "Lv." + unitVO.job_level;
			fromIcon.SetJobKindIcon(unitVO);

			toName.text = jobVO.name;
			toIcon.SetJobKindIconFromJobKind(jobVO.kind);
			toLevel.text = "Lv." + jobVO.lv;

			// Init adds this listener without removing any, so it suits one call per instance, as
			// Build makes.
			yesButton.onClick.AddListener(() =>
			{
				App.proxy.unitProxy.JobChange(jobVO.kind, () =>
				{
					OnChangeJob(jobVO, faceScene);
				});
				AnimationClose();
			});
		}

		private void OnChangeJob(JobMasterVO jobVO, Texture2D faceScene)
		{
			var window = ChangeJobResultDialog.Build(resultDialogPrefab, jobVO, faceScene);

			WindowManager.OpenWithModal(window);

		}

		protected override void Dispose()
		{
			base.Dispose();
			UnityEngine.Object.Destroy(gameObject);
		}
	}
}
