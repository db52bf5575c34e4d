/*
 * The job change screen: a carousel of JobInfo pages with matching tabs and a page indicator. Load
 * fetches every heroine job, then loads the scene. CreateAssetBundleList sets _heroineUnitVO and
 * lists the chip and face bundles, and Init pairs tab, page and job by index. The onBeforeEnter
 * handler gives every page the movie clip and face texture and scrolls to the current job.
 * Quitting stops the clips and drops the lists and handlers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.UI;
using Jalriren.SceneController;
using Jalriren.SwfMovieClip;
using Jalriren.VO;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using System.Linq;

namespace Scenes.HeroineMenu
{
	public class ChangeJobScene : SceneControllerBase
	{
		public override string sceneName
		{
			get
			{
				return "ChangeJob";
			}
		}

		public TabGroup tabGroup;
		public CarouselRect carouselRect;
		public UIIndicator indicator;
		public GameObject movieClip = null;

		private UnitVO _heroineUnitVO = null;
		private List<SpriteChangeTab> _tabs;
		private List<JobInfo> _jobInfos;

		protected override void Awake()
		{
			base.Awake();
			onReturnButtonClickDefault = HeroineMenuScene.Load;

			onBeforeEnter += () =>
			{
				// Without the chip asset nothing below runs, so the pages get no movie clip and
				// the carousel keeps its start position.
				var asset = FindAsset<GameObject>(_heroineUnitVO.chip_path);
				if (asset == null)
				{
					return;
				}
				var heroineFaceAsset = FindAsset<GameObject>(_heroineUnitVO.face_scene_image_path);
				Texture2D sceneTextureImage = null;
				if (heroineFaceAsset != null){
					// The face texture is the main texture of the first Image under the face
					// prefab, inactive children included.
					sceneTextureImage = heroineFaceAsset.GetComponentsInChildren<Image>(true).FirstOrDefault().mainTexture as Texture2D;
				}
				foreach (var job in carouselRect.content.GetComponentsInChildren<JobInfo>())
				{
					job.InitMovieClip(asset.GetComponent<MovieClipAsset>());
					job.SetFaceScene(sceneTextureImage);
				}
				// Job kinds count from 1 and pages from 0, so kind 3 scrolls to page 2.
				carouselRect.SetForceIndexPosition(_heroineUnitVO.job_kind - 1);
			};
		}


		public void CreateAssetBundleList()
		{
			loadAssetBundleNameList.Clear();
			_heroineUnitVO = UnitVO.GetMyUnit();
			//一度assetbundleに保存済みか確認
			AssetBundleVO dummy;
			if (AssetBundleManager.FindVO(_heroineUnitVO.chip_path, out dummy))
			{
				loadAssetBundleNameList.Add(_heroineUnitVO.chip_path);
			}

			//顔アイコン
			if (AssetBundleManager.FindVO(_heroineUnitVO.face_scene_image_path, out dummy))
			{
				loadAssetBundleNameList.Add(_heroineUnitVO.face_scene_image_path);
			}
		}

		public static void Load()
		{
			//ジョブリスト生成
			App.proxy.unitProxy.LoadHeroineAllJobs((List<JobMasterVO> jobVOs) => LoadScene(jobVOs));
		}

		private static void LoadScene(List<JobMasterVO> jobVOs)
		{
			App.sceneLoader.LoadSceneAsync("ChangeJob", (SceneControllerBase c) =>
				{
					//このシーンで必要なユニット達を割り出してアセットバンドル
					(c as ChangeJobScene).CreateAssetBundleList();
				},
				(SceneControllerBase c) =>
				{
					(c as ChangeJobScene).Init(jobVOs);
				}, true);
		}

		protected override void OnQuitCompleteLocal()
		{
			for (int i = 0; i < _jobInfos.Count; i++)
			{
				_jobInfos[i].DisposeMovieClip ();
			}
			if (_jobInfos != null)
			{
				_jobInfos.Clear();
				_jobInfos = null;
			}
			if (_tabs != null)
			{
				_tabs.Clear();
				_tabs = null;
			}
			indicator.onChangeCurrentPage = null;
			//移動前に破棄
			Dispose();
		}


		public void Init(List<JobMasterVO> jobVOs)
		{
			// 存在する_tabsはJobInfoと数が一致するので両方回す
			_jobInfos = carouselRect.content.GetComponentsInChildren<JobInfo>().ToList();
			_tabs = tabGroup.GetComponentsInChildren<SpriteChangeTab>().ToList();
			for (int i = 0; i < _tabs.Count; i++)
			{
				// A copy is made on each pass because the lambda would otherwise capture the
				// single loop variable. Every tab would then move to _tabs.Count once the loop
				// ended.
				int tmp_i = i;
				_tabs[i].onSelectedFunction = () =>
				{
					carouselRect.MoveToOptionalIndex(tmp_i);
				};
				// Tab i, page i and jobVOs[i] are matched by position, so both lists need at least
				// as many entries as there are tabs.
				SetJobInfo(_jobInfos[i], jobVOs[i]);
			}

			indicator.onChangeCurrentPage = (page) =>
			{
				tabGroup.SetOptionalTabSelected(page);
				//スクロールした際にムービーを再生する
				_jobInfos[page].OnClickMoveClip();
			};

		}

		private void SetJobInfo(JobInfo jobInfo, JobMasterVO vo)
		{
			jobInfo.Init(_heroineUnitVO, vo);
		}

		
		//通常ムービーの表示画像再生
		public void OnClickMovieClip()
		{
			var heroineMovieClip = movieClip.GetComponent<HeroineMovieClip>();
			heroineMovieClip.GotoAndPlay ("win_f_2");
		}
	}

}
