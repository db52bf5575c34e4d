/*
 * Runs the first-download screen. Init creates an AssetDownloader and builds the opening unit
 * cards. When scene entry completes, the download coroutine starts. Update then mirrors download
 * progress into a bar and a percentage, auto-advances the carousel, and resets inner carousels on
 * each page change. The opening units are instantiated from assetBundleNameToAssetMap using the
 * names that BuildLoadAssetBundleNameList adds to loadAssetBundleNameList.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core.AssetBundle;
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.UI;

namespace Jalriren.SceneController {
	/// <summary>
	/// アセット定義にある初回ログイン時に取得するアセットバンドル定義を反映する為の
	/// アセットダウンローダー用シーン
	/// </summary>
	/// <remarks>
	/// 旧AssetDownloaderから反映
	/// </remarks>
	public class AssetBundleDownloadSceneController : SceneControllerBase {
		[SerializeField]
		private Text _path;

		private Text _progressText;
		private Image _progressBar;
		private CarouselRect _carouselRect;
		private float _sec;
		private int _index;

		private AssetDownloader _downloader;

		public override string sceneName {
			get {
				return "AssetBundleDownload";
			}
		}

		public override SceneControllerBase.DisplayType displayType {
			get {
				return SceneControllerBase.DisplayType.Fullscreen;
			}
		}

		public override string bgmName {
			get {
				return bgmNone;
			}
		}

		/// <summary>
		/// The lazy getters look the object up by name once and cache the component for later
		/// frames.
		/// </summary>
		private Text progressText {
			get {
				if(_progressText == null) {
					_progressText = this.FindDeep ("ProgressText", false).GetComponent<Text>();
				}
				return _progressText;
			}
		}

		private Image progressBar {
			get {
				if(_progressBar == null) {
					_progressBar = this.FindDeep ("ProgressBar", false).GetComponent<Image>();
				}
				return _progressBar;
			}
		}

		private CarouselRect carouselRect {
			get {
				if(_carouselRect == null) {
					_carouselRect = this.FindDeep ("CarouselScrollView", false).GetComponent<CarouselRect>();
				}
				return _carouselRect;
			}
		}

		/// <summary>
		/// Subscribing here means Init must have created _downloader before entry completes, or
		/// DownloadAssetBundles has nothing to run.
		/// </summary>
		protected override void OnEnable() {
			base.OnEnable();
			onEnterComplete += DownloadAssetBundles;
		}

		protected override void OnDisable() {
			base.OnDisable();
			onEnterComplete -= DownloadAssetBundles;
		    _downloader.Reset();
		}

		protected override void Update() {
			base.Update();

			// Until Init runs, Update does nothing, including the carousel timer.
			if (_downloader == null) {
				return;
			}

			if (App.Instance.IsDevelopmentBuild) {
				_path.text = _downloader.path;
			} else {
				_path.text = string.Empty;
			}

			if (!_downloader.skipDownload) {
				// 表示を更新
				float progress = _downloader.progress;
				progressBar.fillAmount = progress;

				// A value near zero is shown as a file-check message. Otherwise {0:F} gives two
				// decimals, so 0.4567 displays "45.67%".
				if (progress < 0.001) {
					progressText.text = "ファイルチェック中・・・";
				} else {
					progressText.text = string.Format("{0:F}%", progress * 100f);
				}
			}

			// When the outer page changes, every inner carousel under Content jumps to its last
			// item.
			if (_index != carouselRect.currentItemIndex) {
				// ユニット図鑑スクロール
				var content = this.FindDeep ("Content", true);
				foreach(Transform child in content.transform) {
					var childCarouselRect = child.GetComponentInChildren<CarouselRect> ();
					if(childCarouselRect != null) {
						childCarouselRect.MoveToLast ();
					}
				}

				_index = carouselRect.currentItemIndex;
			}

			// Every changeTime seconds the carousel advances and wraps to the first page after the
			// last. OnMoveScroll restarts the count when the user scrolls.
			if( _sec >= changeTime){
				if(carouselRect.currentItemIndex < carouselRect.content.transform.childCount - 1) {
					carouselRect.MoveToNext ();
				} else {
					carouselRect.MoveToFirst ();
				}
				_sec = 0;
			}

			_sec += Time.deltaTime;
		}

		/// <summary>
		/// Index i-1 pairs with opening_unit_i, so unit 1 gets the first face scene, and so on for
		/// all six.
		/// </summary>
		private string[] buildLoadAsseBundleNameList = {
			AssetBundlePaths.face_scene_path + "c_0_101_0001",
			AssetBundlePaths.face_scene_path + "c_0_201_0001",
			AssetBundlePaths.face_scene_path + "c_0_301_0001",
			AssetBundlePaths.face_scene_path + "c_0_401_0001",
			AssetBundlePaths.face_scene_path + "c_0_501_0001",
			AssetBundlePaths.face_scene_path + "c_0_601_0001",
		};

		private Dictionary<string, AssetBundleLoadAssetOperation> operations = new Dictionary<string, AssetBundleLoadAssetOperation>();
		private float changeTime = 15;

		/// <summary>
		/// Clears old unit cards and instantiates six new ones. Each is placed in
		/// InnerScrollView1..6 with the help font, and its face scene goes under UnitFaceScene.
		/// Both bundles for each index must already be present in assetBundleNameToAssetMap, or the
		/// lookup throws.
		/// </summary>
		public void InitializeOpeningUnits() {
			var content = this.FindDeep ("Content", true);
			foreach(Transform child in content.transform) {
				foreach(Transform unit in child.transform) {
					Destroy(unit.gameObject);
				}
			}

			for (int i = 1; i <= 6; i++) {
				var bundleName = AssetBundlePaths.opening_path + "opening_unit_" + i;

				var unit = GameObject.Instantiate((GameObject)assetBundleNameToAssetMap[bundleName]);
				unit.transform.SetParent(this.FindDeep ("InnerScrollView" + i, false).transform, false);
				unit.GetComponentsInChildren<Text>().ForEach(text=>text.font = SceneLoader.Instance.sceneHelpFont);

				var faceScene = GameObject.Instantiate((GameObject)assetBundleNameToAssetMap[buildLoadAsseBundleNameList[i - 1]]);
				faceScene.transform.SetParent(unit.FindDeep ("UnitFaceScene", false).transform, false);
			}
		}

		public void OnMoveScroll() {
			_sec = 0;
		}

		/// <summary>
		/// Queues each opening unit together with its paired face scene, giving twelve names in
		/// unit/face order.
		/// </summary>
		public void BuildLoadAssetBundleNameList() {
			for (int i = 1; i <= 6; i++) {
				var bundleName = AssetBundlePaths.opening_path + "opening_unit_" + i;
				loadAssetBundleNameList.Add (bundleName);
				loadAssetBundleNameList.Add (buildLoadAsseBundleNameList[i - 1]);
			}
		}

		private void DownloadAssetBundles() {
		    StartCoroutine(_downloader.DownloadAssetBundlesCoroutine());
		}

		/// <summary>
		/// Creates the downloader first, because Update, OnDisable and the entry callback all use
		/// it.
		/// </summary>
		public void Init(bool skipDownload, bool enableChecker) {
		    _downloader = new AssetDownloader(skipDownload, enableChecker);
			progressText.text = string.Empty;
			InitializeOpeningUnits();
		}
	}
}
