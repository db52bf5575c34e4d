using System;
using System.Linq;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	public class AssetBundleFirstDownloadSceneController : SceneControllerBase
	{
		/// <summary>
		/// Bundles loaded with the scene; Init reads the opening movie from this list through
		/// assetBundleNameToAssetMap.
		/// </summary>
		readonly string[] buildLoadAsseBundleNameList = new string []
		{
			AssetBundlePaths.opening_movie_bg_path + "opening_movie",
		};

		Text _progressText;
		Image _progressBar;
		AssetDownloader _downloader;
		GameObject _openingMovie;

		public override string sceneName { get { return "AssetBundleFirstDownload"; } }

		public override DisplayType displayType { get { return DisplayType.Fullscreen; } }

		public override string bgmName { get { return "opening_short"; } }

		#region Private fields

		Text progressText { get { if (_progressText == null) { _progressText = this.FindDeep("ProgressText", false).GetComponent<Text>(); } return _progressText; } }

		Image progressBar { get { if (_progressBar == null) { _progressBar = this.FindDeep("ProgressBar", false).GetComponent<Image>(); } return _progressBar; } }

		#endregion

		#region Monobehaviour implements

		protected override void OnEnable()
		{
			base.OnEnable();
			// The download starts only once the scene's enter transition is over.
			onEnterComplete += DownloadAssetBundles;
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			onEnterComplete -= DownloadAssetBundles;
			// Assumes Init has run; otherwise _downloader is null here.
			_downloader.Reset();
		}

		protected override void Update()
		{
			base.Update();

			if (_downloader == null)
			{
				return;
			}

			// When the download is skipped the progress text stays empty.
			if (_downloader.skipDownload == false)
			{
				var progress = _downloader.progress;

				// Show Progress Bar
				progressBar.fillAmount = progress;

				// Show Percentage
				progressText.text = string.Format("{0:F}%", progress * 100);
			}
		}

		#endregion

		void DownloadAssetBundles()
		{
			StartCoroutine(_downloader.DownloadAssetBundlesCoroutine());
		}

		#region Public methods

		public void Init(bool skipDownload, bool enableChecker)
		{
			_downloader = new AssetDownloader(skipDownload, enableChecker);

			progressText.text = string.Empty;

			// The movie can only be built once its bundle is loaded, so this runs when the BGM
			// load step calls it.
			_onLoadBGM = () =>
			{
				_openingMovie = Instantiate((GameObject)assetBundleNameToAssetMap[AssetBundlePaths.opening_movie_bg_path + "opening_movie"]);
				_openingMovie.transform.SetParent(this.FindDeep("PlayMovieArea", true).transform, false);
			};
		}

		public static void Load()
		{
			SceneLoader.Instance.LoadSceneAsync("AssetBundleFirstDownload", (SceneControllerBase c) =>
			{
				// Cast to AssetBundleDownloadSceneController and calls
				// BuildLoadAssetBundleNameList, names that differ from this class and its
				// BuildLoadAsseBundleNameList.
				var sceneController = c as AssetBundleDownloadSceneController;
				sceneController.BuildLoadAssetBundleNameList();
			}, (SceneControllerBase c) =>
			{
				var sceneController = c as AssetBundleFirstDownloadSceneController;
				sceneController.Init(false, false);
			}, true);
		}

		public void BuildLoadAsseBundleNameList()
		{
			for (var i = 0; i < buildLoadAsseBundleNameList.Count(); i++)
			{
				loadAssetBundleNameList.Add(buildLoadAsseBundleNameList[i]);
			}
		}
		#endregion
	}
}
