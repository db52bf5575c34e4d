/*
 * A sort button for the friend list that remembers the chosen sort across calls to Init. Init
 * sorts the list by the stored type, labels the button and wires it to open a sort window. Picking
 * a sort there re-sorts the list, relabels the button, stores the type and hands the new order to
 * the caller's callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.SceneController;
using Jalriren.VO;
using Jalriren.Core;

namespace Scenes.FriendMenu
{
	[RequireComponent(typeof(Button))]
	public class SortButton : MonoBehaviour
	{
		/// <summary> solt左上の表示テキスト</summary>
		[SerializeField]
		private Text label;
		/// <summary> フレンド一覧引き継ぎダイアログ（暫定）</summary>
		[SerializeField]
		private GameObject dialogPrefab;

		//現在ソート中のソートタイプ（現状ソートは保持）
		private FriendListSortWindow.SortType currentType;

		/// <summary>フレンド一覧初期化</summary>
		/// <param name="a_vos">フレンド一覧</param>
		/// <param name="onChangeSort">ソート内容変更コールバック</param>
		public List<FriendVO> Init(List<FriendVO> a_vos, Action<List<FriendVO>> onChangeSort)
		{
			//現状のソート情報にそってリストをソート
			var sorted_vos = FriendListSortWindow.SortBy(currentType, a_vos);

			//labelを更新
			label.text = FriendListSortWindow.sortTypeLabel[(int)currentType];
			// Old listeners are removed first, so calling Init again replaces the handler instead
			// of opening one window per call.
			GetComponent<Button>().onClick.RemoveAllListeners();
			GetComponent<Button>().onClick.AddListener(() =>
			{
				//ソートのダイアログを開く
				ShowDialog(dialogPrefab, sorted_vos, onChangeSort);
			});

			return sorted_vos;
		}

		/// <summary>
		/// ソートのダイアログ表示
		/// </summary>
		/// <param name="prefab">ダイアログのプレハブ</param>
		/// <param name="a_vos">フレンド一覧</param>
		/// <param name="onChangeSort">ソート内容変更コールバック</param>
		private void ShowDialog(GameObject prefab, List<FriendVO> a_vos, Action<List<FriendVO>> onChangeSort)
		{
			//ソート画面のwindow生成
			var window = FriendListSortWindow.Build(prefab, (FriendListSortWindow.SortType sortType, string labelStr) =>
			{
				//ボタン名を選択されたソート種別に変更
				label.text = labelStr;
				//選択されたソートタイプでオファーリストを並び替え
				var sorted_vos = FriendListSortWindow.SortBy(sortType, a_vos);
				//ボタン情報保持に現在のソートタイプを格納
				currentType = sortType;

				//ソートリストのコールバック実行
				if (onChangeSort != null)
				{
					
					// With a null callback the label and stored type still change, but the new
					// order is passed to no one.
					onChangeSort(sorted_vos);
				}
			});

			WindowManager.OpenWithModal(window);
		}
	}
}
