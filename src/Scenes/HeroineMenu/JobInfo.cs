/*
 * One carousel page describing a target job: its texts, icon, passive and active skills, required
 * item, a movie clip and a change button that opens the confirmation window. Init must come first,
 * since InitMovieClip, OnClickChangeButton and OnClickMoveClip read the job it stores.
 * SetFaceScene stores the texture that is passed on to that window.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.SwfMovieClip;
using Jalriren.UI;

namespace Scenes.HeroineMenu
{
	public class JobInfo : MonoBehaviour
	{
		public Text jobName;
		public JobKindIcon jobKindIcon;
		public Text description;
		public PassiveList passiveList;
		public GameObject itemPrefab;
		public Text passiveDescription;
		public Text fromJobName;
		public Text fromLevel;
		public JobKindIcon fromJobKindIcon;
		public Text toJobName;
		public Text toJobLevel;
		public JobKindIcon toJobKindIcon;
		public HeroineMovieClip movieClip;
		public RawImage stand;
		public Text itemName;
		public Text itemNum;
		public ColorOutlinedTextButton changeButton;

		public GameObject dialogPrefab;

		private JobMasterVO _jobVO;
		private UnitVO _unitVO;
		private Texture2D _faceScene;

		public void Init(UnitVO unitVO, JobMasterVO jobVO)
		{
			_jobVO = jobVO;
			_unitVO = unitVO;
			jobName.text = jobVO.name;
			jobKindIcon.SetJobKindIconFromJobKind(jobVO.kind);

			description.text = jobVO.description;
			fromJobName.text = unitVO.job_name;
			fromLevel.text = "Lv." + unitVO.job_level;
			fromJobKindIcon.SetJobKindIcon(unitVO);

			toJobName.text = jobVO.name;
			toJobKindIcon.SetJobKindIconFromJobKind(jobVO.kind);
			toJobLevel.text = "Lv." + jobVO.lv;
			itemName.text = jobVO.name + "の証";

			//アイテム確認
			var noOpenResource = App.core.importantItemVOs.Where(vo => 
				vo.code == jobVO.open_item_code);
			// The button is enabled only when the player holds an important item whose code equals
			// the job's open_item_code and the job is not the current one. Without the item, the
			// count shows a red zero.
			if (noOpenResource.Any())
			{
				itemNum.text = "1/1";
				if(jobVO.is_current_job)
					changeButton.interactable = false;
				else
					changeButton.interactable = true;
			}
			else
			{
				itemNum.text = "<color=#f00000>0</color>/1";
				changeButton.interactable = false;
			}

			passiveDescription.text = string.Empty;

			passiveList.Init(passives: jobVO.passive_master, actives: jobVO.active_master);

			// The stand colour is indexed by job kind, so COLOR_JOB needs an entry at every kind
			// used.
			stand.color = UIConstValues.COLOR_JOB[jobVO.kind];
		}

		public void InitMovieClip(MovieClipAsset asset)
		{
			movieClip.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
			movieClip.Initialize(asset);
			// The clip's frame label is built from the kind, so kind 3 plays win_f_3.
			movieClip.GotoAndPlay("win_f_" + _jobVO.kind);
		}

		public void SetFaceScene(Texture2D face_scene)
		{
			_faceScene = face_scene;
		}

		public void DisposeMovieClip ()
		{
			movieClip.Stop();
			// Only the CanvasSwfMovieClip component is destroyed, not the GameObject holding the
			// clip.
			var canvas = movieClip.GetComponent<CanvasSwfMovieClip>();
			if (canvas != null)
			{
				GameObject.Destroy(canvas);
			}
		}

		public void OnClickChangeButton()
		{
			Debug.Log("JobInfo.OnClickChangeButton called jobKind:" + _jobVO.kind);
			var window = ChangeJobDialog.Build(dialogPrefab, _unitVO, _jobVO, _faceScene);
			WindowManager.OpenWithModal(window);
		}

		//ムービー画像再生
		public void OnClickMoveClip()
		{
			movieClip.GotoAndPlay ("win_f_" + _jobVO.kind);
		}
	}
}
