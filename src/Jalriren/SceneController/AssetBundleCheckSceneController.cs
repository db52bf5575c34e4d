/*
 * Lets a developer step through every built asset bundle in one category and see each one on
 * screen. A button handler picks a bundle path. The matching bundle records are then handed to a
 * coroutine, one at a time. For each record the coroutine loads the asset, unloads its bundle,
 * shows the asset, waits CHECK_INTERVAL_SEC, and then clears it before the next. Textures go to
 * the shared RawImage, prefabs are instantiated under a parent object, and sprite-sheet chips are
 * wrapped in movie clips and played. A progress label reports the last finished item, and a final
 * message appears when the category is done.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Jalriren.VO;
using System.Collections.Generic;
using Jalriren.Core.AssetBundle;
using Jalriren.SwfMovieClip;
using Jalriren.Core;

namespace Jalriren.SceneController {
	/// <summary>
	/// Asset bundle check scene controller.
	/// AssetBundleがすべて正常にビルドされているか、中身を表示して確認するシーン。
	/// これは開発時のデバッグ用のコンポーネントであり、ゲームには全く影響しないので、ビルドする際はアタッチしないこと。
	/// </summary>
	public class AssetBundleCheckSceneController : SceneControllerBase {

		[SerializeField]
		RawImage image;
		[SerializeField]
		GameObject bgParent;
		[SerializeField]
		GameObject enemyChipParent;
		[SerializeField]
		GameObject spriteSheetParent;
		[SerializeField]
		GameObject prefabParent;
		[SerializeField]
		Text progress;

		// 各項目間の待機時間
		static float CHECK_INTERVAL_SEC = 1.0f;

		public override string sceneName {
			get {
				return "AssetBundleCheck";
			}
		}

		public override DisplayType displayType {
			get {
				return DisplayType.Fullscreen;
			}
		}

		public override string bgmName {
			get {
				return bgmNone;
			}
		}

		#region ZipUtils

		/// <summary>
		/// Matches by substring, not prefix: every registered bundle whose name contains the path
		/// anywhere is returned, in the dictionary's value order.
		/// </summary>
		List<AssetBundleVO> GetFilteredVOList(string path) {
			return AssetBundleManager.AssetBundleVOs.Values
				.ToArray()
				.Where((vo) => {
					return vo.asset_bundle_name.Contains(path);
				})
				.ToList();
		}

		/// <summary>
		/// Texture checkers call this to size the RawImage for their asset. It also reactivates the
		/// image, because the prefab and chip checkers hide it.
		/// </summary>
		void ResizeImage(int width, int height) {
			var rt = image.GetComponent<RectTransform>();
			rt.sizeDelta = new Vector2(width, height);
			image.gameObject.SetActive(true);
		}

		#endregion

		#region Checkers

		void CheckFaceIcon() {
			ResizeImage(128, 128);
			Check(AssetBundlePaths.face_icon_path, (asset) => {
				image.texture = asset as Texture2D;
			}, () => {
				image.texture = Texture2D.blackTexture;
			});
		}

		void CheckFacePaper() {
			ResizeImage(160, 462);
			Check(AssetBundlePaths.face_paper_path, (asset) => {
				image.texture = asset as Texture2D;
			}, () => {
				image.texture = Texture2D.blackTexture;
			});
		}

		void CheckMonsterSmallIcon() {
			ResizeImage(128, 128);
			Check(AssetBundlePaths.monster_small_icon_path, (asset) => {
				image.texture = asset as Texture2D;
			}, () => {
				image.texture = Texture2D.blackTexture;
			});
		}

		void CheckSkillIcon() {
			ResizeImage(128, 128);
			Check(AssetBundlePaths.skill_icon_path, (asset) => {
				image.texture = asset as Texture2D;
			}, () => {
				image.texture = Texture2D.blackTexture;
			});
		}

		/// <summary>
		/// Boss and enemy chips share enemyChipParent. Each item is instantiated there and removed
		/// by the dispose callback before the next one loads.
		/// </summary>
		void CheckBossChip() {
			image.gameObject.SetActive(false);
			Check(AssetBundlePaths.boss_chip_path, (asset) => {
				var go = asset as GameObject;
				var svgGo = GameObject.Instantiate(go);
				svgGo.transform.SetParent(enemyChipParent.transform, false);
			}, () => {
				DestroyAllChildren(enemyChipParent);
			});
		}

		void CheckEnemyChip() {
			image.gameObject.SetActive(false);
			Check(AssetBundlePaths.enemy_chip_path, (asset) => {
				var go = asset as GameObject;
				var svgGo = GameObject.Instantiate(go);
				svgGo.transform.SetParent(enemyChipParent.transform, false);
			}, () => {
				DestroyAllChildren(enemyChipParent);
			});
		}

		void CheckPrefab(string path, GameObject parent) {
			image.gameObject.SetActive(false);
			Check(path, (asset) => {
				var go = asset as GameObject;
				var svgGo = GameObject.Instantiate(go);
				svgGo.transform.SetParent(parent.transform, false);
			}, () => {
				DestroyAllChildren(parent);
			});
		}

		void CheckFaceScene() {
			CheckPrefab(AssetBundlePaths.face_scene_path, prefabParent);
		}

		/// <summary>
		/// Destroy is deferred to the end of the frame, so removing children while iterating the
		/// transform does not disturb the loop.
		/// </summary>
		void DestroyAllChildren(GameObject go) {
			foreach (Transform child in go.transform) {
				Destroy(child.gameObject);
			}
		}

		/// <summary>
		/// The chip prefab is not instantiated directly. Its MovieClipAsset feeds a new
		/// ShikihimeMovieClip on a fresh RawImage object, which CheckChara then animates.
		/// </summary>
		void CheckCharChip() {
			image.gameObject.SetActive(false);
			StartCoroutine(CheckChara(AssetBundlePaths.char_chip_path, (asset) => {
				var go = asset as GameObject;
				var svgGo = new GameObject("CharChip");
				svgGo.AddComponent<CanvasRenderer>();
				svgGo.AddComponent<RawImage>();
				var mc = svgGo.AddComponent<ShikihimeMovieClip>();
				svgGo.transform.SetParent(spriteSheetParent.transform, false);
				mc.Initialize(go.GetComponent<MovieClipAsset>());
				return mc;
			}, () => {
				DestroyAllChildren(spriteSheetParent);
			}));
		}

		/// <summary>
		/// Like CheckCharChip, but uses EffectMovieClip and gives it a sound name built from the
		/// asset name. An asset named "fire" gets "se_fire".
		/// </summary>
		void CheckEffectChip() {
			image.gameObject.SetActive(false);
			StartCoroutine(CheckEffect(AssetBundlePaths.effect_chip_path, (asset, assetName) => {
				var go = asset as GameObject;
				var svgGo = new GameObject("EffectChip");
				svgGo.AddComponent<CanvasRenderer>();
				svgGo.AddComponent<RawImage>();
				var mc = svgGo.AddComponent<EffectMovieClip>();
				svgGo.transform.SetParent(spriteSheetParent.transform, false);
				mc.Initialize(go.GetComponent<MovieClipAsset>());
				mc.SetSEName("se_" + assetName);
				return mc;
			}, () => {
				DestroyAllChildren(spriteSheetParent);
			}));
		}

		void CheckFieldMapBg() {
			CheckPrefab(AssetBundlePaths.field_map_bg_path, bgParent);
		}

		void CheckFieldMapObject() {
			CheckPrefab(AssetBundlePaths.field_map_object_path, prefabParent);
		}

		void CheckFieldMapPart() {
			CheckPrefab(AssetBundlePaths.field_map_part_path, prefabParent);
		}

		/// <summary>
		/// Tilts the menu camera and hides the fullscreen background so the 3D field is visible.
		/// The onFinish callback undoes these exact offsets once every field has been shown.
		/// </summary>
		void CheckBattleField() {
			this.image.gameObject.SetActive(false);
			var cam = App.Instance.FindDeep("MenuCamera", false);
			cam.transform.position = new Vector3(0,12,-34);
			cam.transform.Rotate(new Vector3(20, 0, 0));
			App.sceneLoader.fullscreenBackgroundImageGO.SetActive(false);
			// Captured by both lambdas, so dispose destroys the instance created for the current
			// item.
			GameObject go = null;
			StartCoroutine(CheckCoroutine(new[] { AssetBundlePaths.battle_field_path }, (assets) => {
				var prefab = assets [0] as GameObject;
				go = GameObject.Instantiate(prefab);
			}, () => {
				Destroy(go);
				go = null;
			}, () => {
				cam.transform.position = new Vector3(0,0,-10);
				cam.transform.Rotate(new Vector3(-20, 0, 0));
				App.sceneLoader.fullscreenBackgroundImageGO.SetActive(true);
				this.image.gameObject.SetActive(true);
			}));
		}

		/// <summary>
		/// Single-path convenience: the path is wrapped into a one-element array and the first
		/// loaded asset is unwrapped for onLoaded.
		/// </summary>
		void Check(string path, System.Action<UnityEngine.Object> onLoaded, System.Action onDispose) {
			StartCoroutine(CheckCoroutine(new[] { path }, (assets) => {
				onLoaded(assets[0]);
			}, onDispose));
		}

		void Check(string[] paths, System.Action<UnityEngine.Object[]> onLoaded, System.Action onDispose) {
			StartCoroutine(CheckCoroutine(paths, onLoaded, onDispose));
		}

		/// <summary>
		/// The first path drives the loop. For each record of the first path, every path's list
		/// contributes its first record whose bundle name contains that record's asset_name. With
		/// paths {"a/","b/"} and an asset_name of "x01", one bundle from "a/" and one from "b/" are
		/// loaded together and passed to onLoaded. If the first path matches nothing, First()
		/// throws. If another path has no match for a name, that loop's First() throws.
		/// </summary>
		IEnumerator CheckCoroutine(string[] paths, System.Action<UnityEngine.Object[]> onLoaded, System.Action onDispose, System.Action onFinish = null) {
			var targetVOListList = new List<List<AssetBundleVO>>();
			// 関連するすべてのAsset Bundleを順に表示する
			foreach (var path in paths) {
				targetVOListList.Add(GetFilteredVOList(path));
			}

			var max_count = targetVOListList.First().Count;
			var progress_count = 0;
			foreach (var currentVO in targetVOListList.First()) {
				// 最初のVOのasset_nameフィールドの名前でfilterをかけてrelatedなAssetBundleVOを取得
				var relatedVOList = new List<AssetBundleVO>();
				foreach (var targetVOList in targetVOListList) {
					relatedVOList.Add(
						targetVOList.Where((vo) => {
							return vo.asset_bundle_name.Contains(currentVO.asset_name);
						}).First()
					);
				}

				// すべてのfilterをかけたあとのVOリストのやつをすべてダウンロード
				var assetList = new List<Object>();
				foreach (var vo in relatedVOList) {
					Debug.Log("name : " + vo.asset_name + " " + progress_count + "/" + max_count);

					var operation = AssetBundleManager.LoadAssetAsync(vo);
					// Waits for the load operation to finish before its asset is read.
					yield return StartCoroutine(operation);

					var asset = operation.GetAsset();
					assetList.Add(asset);

					AssetBundleManager.UnloadAssetBundle(vo.asset_bundle_name);
				}

				// Called only after all related bundles for this item are loaded, so onLoaded
				// receives assets in the same order as paths.
				onLoaded(assetList.ToArray());

				yield return new WaitForSeconds(CHECK_INTERVAL_SEC);

				onDispose();

				// 題名代わりに1回目のイテレータで現在読み込んでいるRelatedVOの名前を表示する
				UpdateProgress(relatedVOList.First().asset_name, progress_count, max_count);

				progress_count++;
			}

			if (onFinish != null) {
				onFinish();
			}

			Debug.Log("Check complete!");
			// Slashes in the first path become spaces, so "a/b/" is shown as "a b ".
			UpdateProgress("Check complete! " + paths.First().Replace('/', ' '), progress_count, max_count);
		}

		/// <summary>
		/// Handles character chips one bundle at a time. After onLoaded builds the clip, it plays
		/// walk_f, attack_f and win_f in sequence, each waiting for the previous to complete. Only
		/// then does the interval wait begin.
		/// </summary>
		IEnumerator CheckChara(string path, System.Func<UnityEngine.Object, UnitMovieClip> onLoaded, System.Action onDispose) {
			var targetVOList = GetFilteredVOList(path);

			var max_count = targetVOList.Count;
			var progress_count = 0;
			foreach (var vo in targetVOList) {
				Debug.Log("name : " + vo.asset_name + " " + progress_count + "/" + max_count);

				var operation = AssetBundleManager.LoadAssetAsync(vo);
				yield return StartCoroutine(operation);

				var asset = operation.GetAsset();
				AssetBundleManager.UnloadAssetBundle(vo.asset_bundle_name);

				var mc = onLoaded(asset);
				// A null clip skips the animations but still waits, disposes and advances
				// progress.
				if (mc != null) {
					yield return StartCoroutine(PlayCharacter(mc, "walk_f"));
					yield return StartCoroutine(PlayCharacter(mc, "attack_f"));
					yield return StartCoroutine(PlayCharacter(mc, "win_f"));
				} else {
					Debug.logger.LogError("Error", "[ERROR] asset_bundle_name:" + vo.asset_bundle_name);
				}

				yield return new WaitForSeconds(CHECK_INTERVAL_SEC);

				onDispose();

				UpdateProgress(vo.asset_name, progress_count, max_count);

				progress_count++;
			}

			Debug.Log("Check complete!");
			UpdateProgress("Check complete! " + path.Replace('/', ' '), progress_count, max_count);
		}

		/// <summary>
		/// Each frame, polls a flag set by the clip's completion callback. The coroutine ends only
		/// once that callback has run.
		/// </summary>
		IEnumerator PlayCharacter(UnitMovieClip mc, string motion) {
			var finish = false;
			mc.GotoAndPlay(motion, false, () => {
				finish = true;
			});
			while (!finish) {
				yield return null;
			}
		}

		/// <summary>
		/// Same flow as CheckChara, but passes the asset name to onLoaded and plays the single
		/// EffectMovieClip.MotionLabel motion.
		/// </summary>
		IEnumerator CheckEffect(string path, System.Func<UnityEngine.Object, string, EffectMovieClip> onLoaded, System.Action onDispose) {
			var targetVOList = GetFilteredVOList(path);

			var max_count = targetVOList.Count;
			var progress_count = 0;
			foreach (var vo in targetVOList) {
				Debug.Log("name : " + vo.asset_name + " " + progress_count + "/" + max_count);

				var operation = AssetBundleManager.LoadAssetAsync(vo);
				yield return StartCoroutine(operation);

				var asset = operation.GetAsset();
				AssetBundleManager.UnloadAssetBundle(vo.asset_bundle_name);

				var mc = onLoaded(asset, vo.asset_name);
				if (mc != null) {
					yield return StartCoroutine(PlayEffect(mc));
				} else {
					Debug.logger.LogError("Error", "[ERROR] asset_bundle_name:" + vo.asset_bundle_name);
				}

				yield return new WaitForSeconds(CHECK_INTERVAL_SEC);

				onDispose();

				UpdateProgress(vo.asset_name, progress_count, max_count);

				progress_count++;
			}

			Debug.Log("Check complete!");
			UpdateProgress("Check complete! " + path.Replace('/', ' '), progress_count, max_count);
		}

		IEnumerator PlayEffect(EffectMovieClip mc) {
			var finish = false;
			mc.GotoAndPlay(EffectMovieClip.MotionLabel, false, () => {
				finish = true;
			});
			while (!finish) {
				yield return null;
			}
		}

		#endregion

		#region UI Columns

		/// <summary>
		/// Writes "label count/max" to the progress text.
		/// </summary>
		void UpdateProgress(string path, int progress_count, int max_count) {
			progress.text = path + " " + progress_count + "/" + max_count;
		}

		/// <summary>
		/// Each click starts a new coroutine. A click during a running check runs alongside it,
		/// using the same image and parents.
		/// </summary>
		public void OnClickCheckFaceIcon() {
			CheckFaceIcon();
		}

		public void OnClickCheckFacePaper() {
			CheckFacePaper();
		}

		public void OnClickCheckSkillIcon() {
			CheckSkillIcon();
		}

		public void OnClickCheckMonsterSmallIcon() {
			CheckMonsterSmallIcon();
		}

		public void OnClickCheckFaceScene() {
			CheckFaceScene();
		}

		public void OnClickCheckBossChip() {
			CheckBossChip();
		}

		public void OnClickCheckEnemyChip() {
			CheckEnemyChip();
		}

		public void OnClickCheckCharChip() {
			CheckCharChip();
		}

		public void OnClickCheckEffectChip() {
			CheckEffectChip();
		}

		public void OnClickFieldMapBg() {
			CheckFieldMapBg();
		}

		public void OnClickFieldMapObject() {
			CheckFieldMapObject();
		}

		public void OnClickFieldMapPart() {
			CheckFieldMapPart();
		}

		public void OnClickBattleField() {
			CheckBattleField();
		}

		/// <summary>
		/// Players still in the tutorial go back to the tutorial's current step. All other players
		/// return to the main menu, with the overlay unit image set by the load callback.
		/// </summary>
		public void OnClickExitButton() {
			if (App.core.playerVO.is_tutorial) {
				TutorialManager.Instance.LoadSceneByStep();
			} else {
				MainMenuSceneController.Load(SceneLoader.Instance.SetPlayerUnitImageInOverlayAsync);
			}
		}

		#endregion

	}
}
