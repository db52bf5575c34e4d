/*
 * Shows the player's own heroine page: a face-scene clip, name, ID, rank, job, passive list and an
 * editable comment, and opens other scenes from its buttons. Load fetches player and passive data
 * first, then loads the scene, calling CreateAssetBundleList before Init. Both methods share
 * _heroineUnitVO: the first sets it and the second reads it. Long-pressing the rank area shows a
 * drop-down with the experience still needed, and releasing hides it. A finished comment edit is
 * sent to the server and then confirmed in a modal window.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.SceneController;
using Scenes.HeroineMenu;
using Jalriren.VO;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using Jalriren.UI;

namespace Jalriren.SceneController
{
	public class HeroineMenuScene : SceneControllerBase
	{
		public override string sceneName
		{
			get
			{
				return "HeroineMenu";
			}
		}

		//写真
		public GameObject heroineFaceScene;
		public Text playerName;
		public Text className;
		public Text id;
		public Text level;
		public Text rankValue;
		public JobKindIcon jobIcon;
		public ColorOutlinedTextButton classChangeButton;
		public ColorOutlinedTextButton skillButton;
		public PassiveList passiveList;
		public InputField comment;
		public GameObject rankDropDownGO;
		public Text rankTextInDropDown;
		public Text requireExpTextInDropDown;
		public LongTap rankAreaLongTap;

		/// <summary>
		/// Set by CreateAssetBundleList and read by Init, so Init only works after that method has
		/// run.
		/// </summary>
		private UnitVO _heroineUnitVO;

		protected override void Awake()
		{
			base.Awake();
			onReturnButtonClickDefault = () => MainMenuSceneController.Load();

			comment.onEndEdit.AddListener((val) =>
			{
				// Ending the edit with Escape keeps the text in the field but sends nothing to the
				// server. Any other end, such as Enter or losing focus, saves it.
				if (Input.GetKeyDown(KeyCode.Escape))
				{
					// Do nothing.
				}
				else
				{
					comment.DeactivateInputField();

					Debug.Log("End edit on enter:" + val);

					App.proxy.playerProxy.UpdateEmotion(0, val, () =>
					{
						var window = ConfirmWindow.Build("確認", "コメントを修正しました。", null, "閉じる");
						WindowManager.OpenWithModal(window);
					});
				}
			});

			classChangeButton.onClick.AddListener(ChangeJobScene.Load);
			rankAreaLongTap.onLongTap = OnLongTapRankArea;
			rankAreaLongTap.onRelease = OnReleaseRankArea;
		}

		public static void Load()
		{
			// One promise per request. All below waits until both callbacks have resolved them, so
			// the scene loads only after both player and passive data have arrived.
			var promises = new RSG.Utils.Promise<string>[]{
				new RSG.Utils.Promise<string>(), 
				new RSG.Utils.Promise<string>()
			};
			App.proxy.playerProxy.LoadSelf(() =>
			{
				promises[0].Resolve("loadSelf succeed");
			});
			App.proxy.passiveProxy.LoadPassives(() =>
			{
				promises[1].Resolve("loadPassives succeed");
			});
			RSG.Utils.Promise<string>.All(promises)
				.Done(results =>
				{
					results.ForEach(r => Debug.Log(r));
					App.sceneLoader.LoadSceneAsync("HeroineMenu", scene =>
					{
						var heroineMenuScene = scene as HeroineMenuScene;
						// Runs in the first callback so the face-scene bundle name is listed
						// before Init, whose SetFaceScene looks the asset up with FindAsset.
						heroineMenuScene.CreateAssetBundleList();
					}, scene =>
					{
						var heroineMenuScene = scene as HeroineMenuScene;
						heroineMenuScene.Init();
					}, true);
				});
		}

		protected override void OnQuitCompleteLocal()
		{
			//移動前に破棄
			base.Dispose ();
		}

		public void CreateAssetBundleList()
		{
			loadAssetBundleNameList.Clear();
			_heroineUnitVO = UnitVO.GetMyUnit();
			//一度assetbundleに保存済みか確認
			AssetBundleVO dummy;
			var image_set = _heroineUnitVO.face_scene_image_path;
			// The path is listed only when the manager already knows a VO for it. Otherwise
			// SetFaceScene finds no asset and returns, leaving heroineFaceScene as it was.
			if (AssetBundleManager.FindVO(image_set, out dummy))
			{
				loadAssetBundleNameList.Add(image_set);
			}
		}

		public void Init()
		{
			SetFaceScene(_heroineUnitVO);
			SetUnitInfo(_heroineUnitVO);
			passiveList.Init(App.core.passiveAbilityVOs, App.core.passiveStatusVOs);
		}

		private void SetFaceScene(UnitVO vo)
		{
			var asset = FindAsset<GameObject>(vo.face_scene_image_path);
			if (asset == null)
			{
				return;
			}
			var movieClip = GameObject.Instantiate(asset);
			if (movieClip != null)
			{
				// Passing false keeps the clone's local position and scale under the holder
				// instead of its world placement.
				movieClip.transform.SetParent(heroineFaceScene.transform, false);
				heroineFaceScene.gameObject.SetActive(true);
			}
			else
			{
				heroineFaceScene.gameObject.SetActive(false);
			}
		}

		private void SetUnitInfo(UnitVO vo)
		{
			var player = App.core.playerVO;
			playerName.text = player.name;
			id.text = "ID:" + player.display_id;
			rankValue.text = player.rank.ToString ();
			level.text = "Lv." + vo.job_level;
			className.text = vo.job_name;
			jobIcon.SetJobKindIcon(vo);
			comment.text = player.emotionVO.emotion_comment;
		}

		public void LoadPlayerNameScene()
		{
			App.sceneLoader.LoadSceneAsync("PlayerName");
		}

		public void OnClickMeritTypeSelect()
		{
			var unit_vo = UnitVO.GetMyUnit();
			MeritTypeSelectSceneController.LoadSceneOfReturnTypeHeroineMenu(unit_vo);
		}

		public void OnClickEditComment()
		{
			Debug.Log ("OnClickEditComment called");
			comment.ActivateInputField();
			comment.Select();
		}

		public void OnLongTapRankArea()
		{
			OpenRankDetailWindow();
		}

		public void OnReleaseRankArea()
		{
			rankDropDownGO.SetActive(false);
		}

		public void OpenRankDetailWindow()
		{
			var playerVO = App.core.playerVO;
			rankDropDownGO.SetActive(true);
			rankTextInDropDown.text = playerVO.rank.ToString();
			// Shows the experience still needed: with next_rank_up_exp 500 and rank_exp 320 the
			// drop-down reads 180.
			requireExpTextInDropDown.text = (playerVO.next_rank_up_exp - playerVO.rank_exp).ToString();
		}
	}
}
