/*
 * A window shown after a job change succeeds, with the new job's name, icon, level and the
 * heroine's face texture. Confirming closes it and calls HeroineMenuScene.Load, which refetches
 * player and passive data before showing the heroine page.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.UI;
using Jalriren.VO;
using Jalriren.Core;
using Jalriren.SwfMovieClip;
using Jalriren.SceneController;

namespace Scenes.HeroineMenu
{
    public class ChangeJobResultDialog : WindowBase
	{
		public Text level;
		public JobKindIcon icon;
		public Text jobName;
		public RawImage faceScene;
		public Button confirmButton;

		protected override void Awake()
		{
			base.Awake();
			confirmButton.onClick.AddListener(() =>
			{
				AnimationClose();
				HeroineMenuScene.Load();
			});
		}

		public static ChangeJobResultDialog Build(GameObject prefab, JobMasterVO jobVO, Texture2D faceScene)
		{
			var window = UnityEngine.Object.Instantiate(prefab).GetComponent<ChangeJobResultDialog>();
			window.Init(jobVO, faceScene);
			return window;
		}

		public void Init(JobMasterVO jobVO, Texture2D a_faceScene)
		{
			jobName.text = jobVO.name;
			icon.SetJobKindIconFromJobKind(jobVO.kind);
			level.text = "Lv." + jobVO.lv;

			faceScene.texture = a_faceScene;
		}

		protected override void Dispose()
		{
			base.Dispose();
			// Each Build instantiates a new copy of the prefab, so the closed copy is destroyed
			// here.
			UnityEngine.Object.Destroy(gameObject);
		}
	}
}
