/*
 * Shows the list of players whose units can be borrowed for a chosen area. Load fetches the rental
 * list and opens this scene. One callback registers each unit's face icon path through
 * BuildLoadAssetBundleNameList. The other calls Initialize, which looks up the textures by the
 * same paths, tags every entry with the area and hands the list to the scroll view.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalriren.SceneController;
using Scenes.ExpeditionMenu.Solo;
using Jalriren.VO;
using Jalriren.Core;
using Jalriren.UI;

namespace Jalriren.SceneController
{
	public class PlayerRentalListSceneController : SceneControllerBase
	{
		[SerializeField]
		PlayerRentalListScrollView scrollView;

		public override string sceneName { get { return "PlayerRentalList"; } }

		public override string bgmName { get { return "worldmap"; } }

		public override string explainText { get { return string.Empty; } }

		protected override void Awake()
		{
			base.Awake();

			// The return button goes back to the area list scene.
			onReturnButtonClickDefault = () => 
			{
                App.sceneLoader.LoadSceneAsync("SoloBattleAreaList");
			};
		}

		/// <summary>
		/// プレイヤーレンタルリスト画面の起動
		/// </summary>
		public static void Load(AreaVO vo)
		{
			// プレイヤーレンタルリスト取得
			App.proxy.playerRentalProxy.List(
				(List<PlayerRentalVO> playerRentalVOList) =>
				{
					SceneLoader.Instance.LoadSceneAsync (
                        "PlayerRentalList",
						(SceneControllerBase controller) =>
						{
							// Assumes the loaded scene's controller is this type; both callbacks
							// use the same fetched list.
							var psc = controller as PlayerRentalListSceneController;
							// ローディングアセット名のリスト作成
							psc.BuildLoadAssetBundleNameList (playerRentalVOList);
						},
						(SceneControllerBase controller) => 
						{
							var psc = controller as PlayerRentalListSceneController;
							// 画面初期化
							psc.Initialize (playerRentalVOList, vo);
						},true
					);
				},
				null
			);
		}

		/// <summary>
		/// 画面の初期化
		/// </summary>
		public void Initialize(List<PlayerRentalVO> playerRentalVOList, AreaVO areaVO)
		{
			foreach (PlayerRentalVO vo in playerRentalVOList)
			{
				// The icon is null when no asset is stored under the unit's icon path. The area is
				// stored on each entry so a tapped item can pass it on to party selection.
				vo.unit_face_icon = GetSupportUnitTexture (vo.unit_vo);
                vo.areaVO = areaVO;
			}
			scrollView.Init (playerRentalVOList);
		}

		protected override void OnQuitCompleteLocal ()
		{
			Dispose ();
		}

		/// <summary>
		/// ローディングアセット名のリスト作成
		/// </summary>
		public void BuildLoadAssetBundleNameList(List<PlayerRentalVO> playerRentalVOList)
		{
			foreach (PlayerRentalVO vo in playerRentalVOList)
			{
				this.loadAssetBundleNameList.Add(vo.unit_vo.face_icon_image_path);
			}
		}

		/// <summary>
		/// 支援ユニットのユニットアイコンテクスチャ取得
		/// </summary>
		Texture2D GetSupportUnitTexture(UnitVO unitVO)
		{
			Object asset = null;
			// Keys are the paths added in BuildLoadAssetBundleNameList. If the asset found is not
			// a Texture2D, the cast throws.
			if (this.assetBundleNameToAssetMap.TryGetValue(unitVO.face_icon_image_path, out asset))
			{
				return (Texture2D)asset;
			}
			return null;
		}
	}
}
