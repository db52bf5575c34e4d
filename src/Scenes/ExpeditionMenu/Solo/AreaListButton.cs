/*
 * Drives one row of the solo area list from an AreaVO. Init picks one of two layouts: an area
 * whose start story code is above zero becomes a story row whose button plays that story. Any
 * other area becomes a battle row: its button checks action points and opens the rental list, and
 * its icon toggles a detail panel. Both layouts then choose a background and new/complete marks
 * from achieved_times. The last AreaVO given to Init is kept in _areaVO, which the click handlers
 * and the pointer icon swaps read when they run.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Linq;
using Jalriren.VO;
using Jalriren.Util;
using UnityEngine.Events;
using Jalriren.Core;
using Jalriren.SceneController;
using UniRx;

namespace Scenes.ExpeditionMenu.Solo
{
	public class AreaListButton : MonoBehaviour
	{
		[SerializeField]
		Texture2D bgCompleted;
		[SerializeField]
		Texture2D bgNew;
		[SerializeField]
		Texture2D bgStoryCompleted;
		[SerializeField]
		Texture2D bgStoryNew;
		[SerializeField]
		Texture2D normalIcon;
		[SerializeField]
		Texture2D normalIconDown;
		[SerializeField]
		Texture2D bossIcon;
		[SerializeField]
		Texture2D bossIconDown;
		[SerializeField]
		Button woodButton;
		[SerializeField]
		RawImage bg;
		[SerializeField]
		RawImage icon;
		[SerializeField]
		GameObject underPanel;
		[SerializeField]
		GameObject storyText;
		[SerializeField]
		Text fieldName;
		[SerializeField]
		GameObject newMark;
		[SerializeField]
		GameObject completeMark;
		[SerializeField]
		Text point;
		[SerializeField]
		Text pointValue;
		[SerializeField]
		Text partyNum;
		[SerializeField]
		GameObject detail;
		[SerializeField]
		Text detailInfo;
		[SerializeField]
		Text enemy;

		/// <summary>
		/// True while the detail panel is open; Init resets it, so the row starts collapsed.
		/// </summary>
		bool detailState = false;
		bool _isEvent = false;
		AreaVO _areaVO;

		public void Init(AreaVO areaVO, bool isEvent = false, System.Action<System.Collections.Generic.List<Jalriren.VO.AreaVO>, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>, bool> firstStoryEndCallBack = null)
		{
			detailState = false;
            _isEvent = isEvent;

            _areaVO = areaVO;
            // A positive start_story_code marks a story row; zero or below falls through to the
            // battle layout.
            if (_areaVO.start_story_code > 0)
            {  
                //クリック処理
                if (woodButton != null)
                {
                    // Clearing first keeps a repeated Init from stacking a second click handler on
                    // the same button.
                    woodButton.onClick.RemoveAllListeners();
                    woodButton.onClick.AddListener
                    (
                        () => {  
                            // Reads the _areaVO field at click time, so it acts on the area from
                            // the most recent Init.
                            OnClickStoryButtonCallback(_areaVO, firstStoryEndCallBack);
                        }
                    );
                }

                //icon非表示
                icon.gameObject.SetActive(false);
                // Story rows have no icon, cost or detail area; only the story text is shown.
                underPanel.SetActive(false);
                //ストーリー文を表示
                if (storyText != null)
                {
                    storyText.SetActive(true);
                }
            }
            else
            {
                //クリック処理
                if (woodButton != null)
                {
                    woodButton.onClick.RemoveAllListeners();
                    woodButton.onClick.AddListener
                    (
                        () => {  
                            OnClickButtonCallback(_areaVO);
                        }
                    );
                }

                //icon表示切替
                icon.gameObject.SetActive(true);
                // Kind 1 gets the normal icon and any other kind the boss icon; OnPointerDown and
                // OnPointerUp swap it with its pressed variant.
                icon.texture = GetIcon(_areaVO);

                underPanel.SetActive(true);
                if (storyText != null)
                {
                    storyText.SetActive(false);
                }

                //  icon detail開く/閉じる
                Button iconButton = icon.GetComponent<Button>();
                if (iconButton != null)
                {
                    iconButton.onClick.AddListener 
                    (
                        () => {
                            
                            // Each click flips between collapsed (detail hidden, preferred height
                            // 104) and expanded (detail shown, preferred height 300); detailState
                            // records which one is showing.
                            if (detailState) {  
                                if (detail != null)
                                    detail.SetActive(false);
                                GetComponent<LayoutElement>().preferredHeight = 104f;
                                detailState = false;
                            } else {  
                                if (detail != null)
                                    detail.SetActive(true);
                                GetComponent<LayoutElement>().preferredHeight = 300f;
                                detailState = true;
                            }

                            Debug.Log("area name:" + _areaVO.name);

                        }
                    );
                }

                if (pointValue != null)
                {
                    // With a separate value label, the cost shows only the number plus its unit,
                    // and its color follows the player's action points. Without that label, the
                    // full cost sentence goes into point and is not recolored.
                    pointValue.text = _areaVO.required_ap.ToString() + "ポイント";

                    //状態が変化した時だけUIを変更するので、管理側であるAreaListButton内でステータスを監視する。
                    this.ObserveEveryValueChanged(_ => App.core.playerVO.ap)
                    .Subscribe(_ => {
                        
                        // UniRx checks ap every frame and runs this only when the value changes.
                        // For example, with required_ap 5, ap 4 shows red, and ap rising to 5
                        // turns it white.
                        if (App.core.playerVO.ap < _areaVO.required_ap)
                        {
                            this.pointValue.color = UnityEngine.Color.red;
                        }
                        else
                        {
                            this.pointValue.color = UnityEngine.Color.white;
                        }
                    });
                }
                else
                {
                    point.text = "消費行動力 " + _areaVO.required_ap + "ポイント";
                }
                partyNum.text = "最大パーティ " + _areaVO.unit_num + "人";
                detailInfo.text = _areaVO.description;
                if (enemy != null)
                {
                    // Aggregate throws on an empty sequence, hence the count check. Names are
                    // joined by single spaces, so [A, B] gives "A B"; an empty list shows the
                    // fixed placeholder label instead.
                    if (_areaVO.enemy_names.Count > 0)
                    {
                        enemy.text = _areaVO.enemy_names.Aggregate((a, b) => a + " " + b);
                    }
                    else
                    {
                        enemy.text = "敵の名前";
                    }
                }
            }

            // bg //ストーリーだった場合は別のボタン表示
            if (_areaVO.start_story_code > 0)
            {
                // Four backgrounds: story or battle row, each in a new variant (achieved_times 0)
                // or a completed variant (any other count).
                if (_areaVO.achieved_times == 0)
                    bg.texture = bgStoryNew;
                else bg.texture = bgStoryCompleted;
            }
            else if (_areaVO.achieved_times == 0)
                bg.texture = bgNew;
            else bg.texture = bgCompleted;


            if (newMark != null)
            {
                // completeMark is switched only when newMark is assigned, and here the two are
                // always set opposite each other.
                if (_areaVO.achieved_times == 0) {  
                    newMark.SetActive(true);
                    completeMark.SetActive(false);
                } else {  
                    newMark.SetActive(false);
                    completeMark.SetActive(true);
                }
            }

            fieldName.text = _areaVO.name;

            // After Init the row is laid out collapsed with the detail panel hidden, matching
            // detailState being reset above.
            GetComponent<LayoutElement>().preferredHeight = 104f;
            if (detail != null) 
                detail.SetActive(false);
		}

		Texture2D GetIcon(AreaVO areaVO)
		{
			if (areaVO.kind == 1) {
				return normalIcon;
			}
			return bossIcon;
		}

		Texture2D GetDownIcon(AreaVO areaVO)
		{
            if (areaVO.kind == 1) {
				return normalIconDown;
			}
			return bossIconDown;
		}

		void OnClickButtonCallback(AreaVO vo)
		{
            // The button stays clickable even when action points are short, so the check happens
            // here. With required_ap 5, ap 4 opens the modal notice, while ap 5 goes on to the
            // rental list for this area.
            if (App.core.playerVO.ap < vo.required_ap)
            {
                WindowManager.OpenWithModal(ConfirmWindow.Build("確認", "行動力が不足しています", null, "閉じる") , true);
            }
            else
            {
                PlayerRentalListSceneController.Load(vo);
            }

		}

        void OnClickStoryButtonCallback(AreaVO vo, System.Action<System.Collections.Generic.List<Jalriren.VO.AreaVO>, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>, bool> firstStoryEndCallBack)
        {

            // The story is fetched by its code first; what follows playback depends on whether the
            // story grants a reward or opens areas.
            App.proxy.storyProxy.StoryScenes(vo.start_story_code, new System.Action<Jalriren.VO.StoryVO>
                    (
                        (Jalriren.VO.StoryVO storyVO) => 
                            {
                                if (storyVO.is_achieve_reward ||  storyVO.open_areas.Count > 0)
                                {
                                    StoryManager.Instance.storyPlay(storyVO, () => {

                                        // After a rewarding or area-opening story, the current
                                        // region's areas are fetched again, with the event flag
                                        // given to Init. The caller then gets the refreshed list
                                        // together with the opened areas and the reward flag.
                                        // Without a callback, the fetched list is only logged.
                                        App.proxy.fieldProxy.GetRegions(App.core.currentRegionVO.id, _isEvent, new System.Action<List<AreaVO>>(
                                        (List<AreaVO> areaVOs) => {
                                                Debug.Log(areaVOs.Count);
                                                
                                                if (firstStoryEndCallBack != null)
                                                {
                                                    //オープンエリアから追加したストーリーを押した時はオープンエリアから呼んだコールバックを呼ぶ
                                                    firstStoryEndCallBack(areaVOs, storyVO.open_areas, storyVO.is_achieve_reward);
                                                }
                                            })
                                        );

                                        });
                                }
                                else
                                {
                                    // A story with neither a reward nor opened areas just reloads
                                    // the area list scene once it finishes.
                                    StoryManager.Instance.storyPlay(storyVO, ()=>{ 
                                    
                                        SceneLoader.Instance.LoadSceneAsync("SoloBattleAreaList");
            				
                                    });
                                }
                            }
                    )
                );
        }

		public void OnPointerUp()
		{
			icon.texture = GetIcon(_areaVO);
		}

		public void OnPointerDown()
		{
			// Shows the pressed icon variant for the area's kind; OnPointerUp restores the normal
			// one.
			icon.texture = GetDownIcon(_areaVO);
		}

	}
}
