/*
 * Downloads asset bundles that are missing from the local cache, reports progress, then moves on
 * to the next scene. DownloadAssetBundlesCoroutine fetches the manifest and groups uncached
 * bundles by each key in AssetBundlePaths.all. It starts downloads in batches of up to eight and
 * waits for each batch, retrying failed ones until a shared retry limit is reached. The progress,
 * path and count properties read fields that the coroutine updates, so a UI can poll them between
 * frames; Reset clears the counts before reuse.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using Jalriren.VO;

namespace Jalriren.SceneController
{
	/// <summary>
	/// アセットダウンロードクラス
	/// </summary>
	public class AssetDownloader
	{
		private const uint PARALLEL_DONWLOAD_COUNT = 8;
		private readonly bool _skipDownload;
		private readonly bool _enableChecker;

		private string _path = string.Empty;
		private int _loadedAssetBundleCount;
		private int _maxAssetBundleCount;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public AssetDownloader(bool skipDownload, bool enableChecker)
		{
			_skipDownload = skipDownload;
			_enableChecker = enableChecker;

			if (skipDownload)
			{
				// When skipping, path holds a fixed display text from the start, because the
				// category loop that normally updates it never runs.
				_path = "スキップします";
			} else {
				_path = string.Empty;
			}
		}

		/// <summary>
		/// スキップ設定（外部から参照のみ）
		/// </summary>
		public bool skipDownload
		{
			get
			{
				return _skipDownload;
			}
		}

		/// <summary>
		/// 分類表示名称
		/// </summary>
		public string path
		{
			get
			{
				return _path;
			}
		}

		/// <summary>
		/// 取得済みAssetBundleカウント
		/// </summary>
		public int loadedAssetBundleCount
		{
			get
			{
				return _loadedAssetBundleCount;
			}
		}

		/// <summary>
		/// ダウンロード対象数
		/// </summary>
		public int maxAssetBundleCount
		{
			get
			{
				return _maxAssetBundleCount;
			}
		}

		/// <summary>
		/// 現在の進捗
		/// </summary>
		public float progress
		{
			get
			{
				if (_maxAssetBundleCount == 0)
				{
					return 0.0f;
				}
				// Adds one to the loaded count before dividing: 3 of 10 gives (3+1)/10 = 0.4, and
				// 10 of 10 gives 1.1, which is clamped to 1 below; with no target bundles it stays
				// 0.
				float f = (float)(_loadedAssetBundleCount + 1) / (float)_maxAssetBundleCount;
		
				if (f > 1.0f)
				{
					f = 1.0f;
				}
				return f;
			}
		}

		/// <summary>
		/// 再利用時用リセット
		/// </summary>
		public void Reset()
		{
			_loadedAssetBundleCount = 0;
			_maxAssetBundleCount = 0;
		}

		/// <summary>
		/// ダウンロード対象リストを分割
		/// </summary>
		public static List<List<string>> DivideAssetNameList( List<string> loadAssetBundleNameList )
		{
			// Pairs each name with its index and groups by index / 4, so ten names give groups of
			// 4, 4 and 2 in their original order; an empty list gives an empty result.
			return loadAssetBundleNameList
				.Select((v, i) => new { v, i })
				.GroupBy(v => v.i / 4)
				.Select(g => g.Select(v => v.v).ToList())
				.ToList();
		}

		/// <summary>
		/// 渡されたAssetBundleをリストにして、ロードが終了したら渡されたDictionaryにAssetを格納してリターンする
		/// </summary>
		public static System.Collections.IEnumerator LoadAssetBundlesAsyncInternal( List<string> list, Dictionary<string, Object> outAssets )
		{
			var operationList = new List<AssetBundleLoadAssetOperationFull>();
			var assetBundleNameToOperation = new Dictionary<string, AssetBundleLoadAssetOperation>();
			var loadAssetBundleVOList = AssetBundleManager.AssetBundleVOs.Values.Where( vo => list.Contains(vo.asset_bundle_name) ).ToList();
			foreach (AssetBundleVO vo in loadAssetBundleVOList)
			{
				AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync(vo);
				assetBundleNameToOperation.Add(vo.asset_bundle_name, operation);
				operationList.Add(operation as AssetBundleLoadAssetOperationFull);
			}
			// Both conditions must hold for every operation before any asset is read; an empty
			// list passes at once.
			while (
				!(operationList.All(op => op.request != null) && operationList.All(op => op.IsDone()))
				)
			{
				yield return null;
			}
			foreach (KeyValuePair<string, AssetBundleLoadAssetOperation> pair in assetBundleNameToOperation)
			{
				var name = pair.Key;
				var operation = pair.Value;
				// Add throws if outAssets already holds this bundle name; each bundle is unloaded
				// right after its asset is taken.
				outAssets.Add(name, operation.GetAsset());
				AssetBundleManager.UnloadAssetBundle(name);
			}
		}

		/// <summary>
		/// アセットバンドルのダウンロード
		/// </summary>
		public System.Collections.IEnumerator DownloadAssetBundlesCoroutine()
		{
			var chapter0AssetBundleNameList = new string[] {
				"opening_short",
				"opening_movie",
				"opening_unit_1",
				"opening_unit_2",
				"opening_unit_3",
				"opening_unit_4",
				"opening_unit_5",
				"opening_unit_6",
				"c_0_101_0001",
				"c_0_201_0001",
				"c_0_301_0001",
				"c_0_401_0001",
				"c_0_501_0001",
				"c_0_601_0001",
			};

			// Keeps the screen awake during the download; the skip path and the completed path set
			// it back to SystemSetting.
			Screen.sleepTimeout = SleepTimeout.NeverSleep;

			Debug.logger.LogWarning("Warning", "AssetBundleManager.BaseDownloadingURL : "+AssetBundleManager.BaseDownloadingURL);

			var downloadManifestOperation = AssetBundleManager.DownloadManifest();
			yield return downloadManifestOperation;

			if (_skipDownload)
			{
				// ダウンロードスキップ
				Screen.sleepTimeout = SleepTimeout.SystemSetting;

				if (_enableChecker)
				{
					// AssetBundleチェック画面へ
					SceneLoader.Instance.LoadSceneAsync("AssetBundleCheck");
				} else
				if (App.core.playerVO.is_tutorial)
				{
					// チュートリアルに入るために必要なアセットのDLチェック
					TutorialManager.Instance.LoadSceneByStep();
				} else {
					// メインメニューへ
					MainMenuSceneController.Load(SceneLoader.Instance.SetPlayerUnitImageInOverlayAsync);
				}
				yield break;
			}

			// A bundle counts as missing when its name and hash pair is not in Unity's cache; this
			// count becomes the progress target.
			var notDownloadedList = 
				AssetBundleManager.AssetBundleVOs.Values.Where( vo => !Caching.IsVersionCached(vo.asset_bundle_name, vo.hash)).ToArray();
			
			// テストのためにレートを上げる
			Application.targetFrameRate = 60;

			yield return null;
			
			// 分類毎に取得
			_maxAssetBundleCount = notDownloadedList.Count();
			Debug.logger.LogWarning("Warning", "download required count : " + _maxAssetBundleCount);
			
			var errorRetryCount = 0;
			
			var duplicateCount = 0;
			var duplicateExCount = 0;

			var keyList = AssetBundlePaths.all;
			foreach (var key in keyList)
			{
				_path = key.Replace("/", " ").Replace("_", " ");

				var operationList = new List<AssetBundleDownloadOperation>();
				var downloadOperationDictionary = new Dictionary<string, AssetBundleDownloadOperation>();	// 連動して取得されてるアセットを除外するためDictionary

				// Matching is by substring, so a bundle whose name contains more than one key is
				// selected under each of them.
				var width = notDownloadedList.Where(vo => vo.asset_bundle_name.Contains(key)).ToList();
				var max = width.Count();
				for (int i = 0; i < max; i++)
				{
					var vo = width[i];

					// 分類別アセットバンドルのVOリストから、データロード時取得の該当アセットがあったら、１を加算して次へ
					if (chapter0AssetBundleNameList.Contains(vo.asset_name))
					{
						duplicateExCount++;
						continue;
					}

					var downloadOperation = AssetBundleManager.DownloadAssetBundleAsync(vo);
					operationList.Add(downloadOperation);
					downloadOperationDictionary.Add (downloadOperation.assetBundleName, downloadOperation);
					
					// The batch is waited on once it holds eight operations or the last index is
					// reached; for example, 19 bundles give batches of 8, 8 and 3.
					if (downloadOperationDictionary.Count >= 8 || i >= max - 1)
					{
						// 最大同時DL数に達するか、クエリ済み一覧を処理し終えたら、処理完了を待つ
						while (true)
						{
							duplicateCount = operationList.Count(op => op.IsDone());
							// operationList keeps every operation for this key across batches, so
							// finished ones from earlier batches keep counting toward progress.
							_loadedAssetBundleCount = duplicateCount + duplicateExCount;

							// ダウンロードリストにエラーが無いか確認、あったらエラー後リトライのループへ、無かったら元のループへ
							if (downloadOperationDictionary.Values.All(op => op.IsDone())) {
								// エラーなくダウンロード完了したら
								break;
							}

							// もしエラーがないか確認
							var errorOperation = downloadOperationDictionary.Values.Where(op => op.IsError());
							if (errorOperation.Any())	// エラーが無かったらcontinue
							{
								// エラーのあったものをリトライ
								var retryOperations = AssetBundleManager.ErrorDownloadRetry();
								foreach(var item in retryOperations)
								{
									// Retried operations replace their entries by bundle name, so
									// the next done check watches the new ones.
									downloadOperationDictionary[item.assetBundleName] = item;
								}

								// リトライした数チェック
								errorRetryCount++;

								// リトライ回数オーバーチェック
								if(errorRetryCount >= 5)
								{
									// リトライ回数オーバー
									AssetBundleManager.ResetAssetBundleDownloader();

									// エラーウィンドウ表示
									var errorWindow = ConfirmWindow.Build( "エラー"
											,"規定回数以上のダウンロードエラーが発生しました。\nタイトル画面に戻ります。"
											, () => {
												TapStartSceneController.Load();
											}
											, "閉じる");
									// errorRetryCount is never reset, so the fifth retry round
									// across the whole download, not per batch, ends it here; the
									// window's close button returns to the title scene.
									WindowManager.OpenWithModal( errorWindow, true );
									yield break;
								}
							}
							// 以下リトライ or エラーなしの場合
							yield return null;
						}
						downloadOperationDictionary.Clear();
					}
				}

				// After each key, every bundle matched for it, whether downloaded or not, is added
				// to the running total shown as loaded.
				duplicateExCount += max;
				duplicateCount = 0;
				_loadedAssetBundleCount = duplicateExCount;

				yield return null;
			}

			_loadedAssetBundleCount = _maxAssetBundleCount;
			
			// 最後にレート戻す
			Application.targetFrameRate = 30;
			
			yield return  new WaitForSeconds(0.2f);
			
			Screen.sleepTimeout = SleepTimeout.SystemSetting;

			// The next scene is chosen the same way as on the skip path: the checker scene when it
			// is enabled, otherwise tutorial step loading, otherwise the main menu.
			if (_enableChecker)
			{
				// AssetBundleチェック画面へ
				SceneLoader.Instance.LoadSceneAsync("AssetBundleCheck");
			} else
			if (App.core.playerVO.is_tutorial)
			{
				// チュートリアルに入るために必要なアセットのDLチェック
				TutorialManager.Instance.LoadSceneByStep();
			} else {
				// メインメニューへ
				MainMenuSceneController.Load(SceneLoader.Instance.SetPlayerUnitImageInOverlayAsync);
			}
		}
	}
}
