/*
 * Lists every enemy catalog entry and counts the rewardable ones. The static Load fetches areas
 * and entries from the enemy catalog proxy and then loads the scene. During the load it first
 * queues each entry's small icon through BuildLoadAsseBundleNameList and then passes the entries
 * to Initialize. onBeforeEnter reads those entries, so Initialize must run before it. It writes
 * the count and spawns one list item per entry using the loaded icons. Dispose has each item
 * destroy itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Jalriren.Core;
using Jalriren.UI;
using Jalriren.Sound;
using Jalriren.Util;
using Jalriren.VO;
using System.Collections.Generic;
using Scenes.School.EnemyCatalog;
using Scenes.Common;

namespace Jalriren.SceneController
{
    /// <summary>
    /// Enemy catalog.
    /// </summary>
    public class EnemyCatalogListSceneController : SceneControllerBase
	{
		#region private member

		List<EnemyCatalogVO> _enemyCatalogVOs;

		#endregion
		#region SerializeField
		[SerializeField]
		GameObject _enemyCatalogsListGO;
		[SerializeField]
		GameObject _enemyCatalogsListItemPrefab;
		[SerializeField]
		Text _completeFractionText;
		[SerializeField]
		GameObject _rewardableTextGO;
		#endregion
		#region override, sealed 

		public override string explainText{ get{ return string.Empty; } }

        public static void Load()
        {
            App.proxy.enemyCatalogProxy.Load((areaVOs, enemyCatalogVOs) =>
            {
                SceneLoader.Instance.LoadSceneAsync("EnemyCatalogList",
                    (controller) => (controller as EnemyCatalogListSceneController).BuildLoadAsseBundleNameList(enemyCatalogVOs),
                    (controller) => (controller as EnemyCatalogListSceneController).Initialize(areaVOs, enemyCatalogVOs));
            });
        }

        protected override void Awake()
		{
			base.Awake();
			this.onBeforeEnter += () => {

				//完成数の設定
				var totalEnemyCatalogVOs = _enemyCatalogVOs.Count;
				// Counts rewardable entries against all entries, so 3 of 10 gives "3/10". The
				// rewardable text shows only when at least one entry is rewardable.
				var rewardEnemyCatalogVOs = _enemyCatalogVOs.Where((enemyCatalogVO) => enemyCatalogVO.rewardable).Count();
				_completeFractionText.text = rewardEnemyCatalogVOs + "/" + totalEnemyCatalogVOs ;
				//受け取りテキストの点滅
				_rewardableTextGO.SetActive(rewardEnemyCatalogVOs > 0);

				//各リストアイテムを初期化
				InstantiateEnemyCatalogsListItems( );

				this.onReturnButtonClickDefault = SchoolSceneController.Load;
			};
			
		}
		#endregion
		#region public method
		public void Initialize(List<AreaVO> areaVOs,  List<EnemyCatalogVO> enemyCatalogVOs)
		{
			this._enemyCatalogVOs = enemyCatalogVOs;
		}

		#endregion
		#region private method

		void InstantiateEnemyCatalogsListItems()
		{
			this._enemyCatalogVOs.ForEach((enemyCatalogVO)=>{
				// Each row gets the entry's small icon from assetBundleNameToAssetMap, which
				// BuildLoadAsseBundleNameList filled for every entry.
				var transform = GameObject.Instantiate (_enemyCatalogsListItemPrefab).transform;
				var enemyCatalogsListItem = transform.GetComponent<EnemyCatalogsListItem>();
				//データの代入
				enemyCatalogsListItem.SetData (enemyCatalogVO, this.assetBundleNameToAssetMap[enemyCatalogVO.monster_small_icon_path] as Texture2D);
				//タップイベントの取得
				enemyCatalogsListItem.onButtonClick = OnClickEnemyCatalogsListItem;
				// Passing false keeps the prefab's local layout values instead of its world
				// position.
				transform.SetParent (this._enemyCatalogsListGO.transform, false);
			});
		}

		#endregion
		#region callback method
		private void OnClickEnemyCatalogsListItem(EnemyCatalogVO enemyCatalogVO)
        {		

		}
		#endregion

		protected override void OnQuitCompleteLocal()
		{
			Dispose ();
		}

		public override void Dispose()
		{
			foreach (Transform chip in this._enemyCatalogsListGO.transform) {
				// Every child of the list must carry EnemyCatalogsListItem, and its Dispose
				// destroys that child's GameObject.
				chip.GetComponent<EnemyCatalogsListItem>().Dispose();
			}
			base.Dispose ();
		}
		public void BuildLoadAsseBundleNameList(List<EnemyCatalogVO> enemyCatalogVOs)
		{
			// Every entry's icon is queued, locked or not, because every list row shows one.
			enemyCatalogVOs.ForEach((enemyCatalogVO)=>{
				loadAssetBundleNameList.Add (enemyCatalogVO.monster_small_icon_path);
			});
		}
	}
}
