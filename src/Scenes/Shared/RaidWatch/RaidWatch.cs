/*
 * Slide-up panel that lists the raid enemies saved in RaidWatchCodes and still available from the
 * server. Opening it through the toggle button loads the list. Closing it destroys the items. If
 * no codes are saved, it shows a prompt instead of a list. Which prompt appears depends on whether
 * the player can raid yet, and its button closes the panel and opens another scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.VO;
using Jalriren.UI;
using Jalriren.SceneController;
using Jalriren.Core.AssetBundle;


namespace Scenes.Shared.RaidWatch {
    public class RaidWatch : MonoBehaviour {
        /// <summary>
        /// These anchored y positions show the panel or move it below the screen.
        /// </summary>
        private const float OPEN_POS_Y = 105;
        private const float CLOSE_POS_Y = -450;
        private const int MAX_RESIST_NUM = 5;

        [SerializeField]
        private GameObject _listContentGO;

        [SerializeField]
        private RaidWatchButton raidWatchButton;

        [SerializeField]
        private Text resistNum;

        [SerializeField]
        private Button updateButton;

        [SerializeField]
        private GameObject recommendation;

        [SerializeField]
        private GameObject listItemPrefab;

        private bool _openState = false;

        public void Load() {
            if (!RaidWatchCodes.Instance.codes.Any()) {
                StartRecomend();
                return;
            }
            raidWatchButton.Disable();
            // The button stays disabled while the request is pending, so it cannot be toggled
            // again. Both the success and the error callback re-enable it.
            App.proxy.matchingProxy.LoadOpenPossibleEnemyList(1, OnLoad, (WWW www) => {
                raidWatchButton.Enable();
            });
        }

        void OnLoad(List<MatchingVO> vo) {
            UpdateList(vo);
            raidWatchButton.Enable();
        }

        void StartRecomend() {
            if (App.core.playerVO.IsEnableRaid()) {
                RecommendResistRaidCodes();
            } else {
                RecommendSoloBattle();
            }
        }

        void Start() {
            raidWatchButton.Init(OnClickRaidWatchButton);
            updateButton.onClick.AddListener(Load);
        }

        public void OnClickRaidWatchButton() {
            RectTransform rectTransform = GetComponent<RectTransform>();
            Vector2 pos = rectTransform.anchoredPosition;
            // The toggle is computed from the old state before flipping it, and the arrow is
            // rotated 180 degrees to match.
            rectTransform.anchoredPosition = !_openState ? new Vector2(pos.x, OPEN_POS_Y) : new Vector2(pos.x, CLOSE_POS_Y);
            _openState = !_openState;

            Image image = raidWatchButton.gameObject.FindDeep<Image>("Image");
            image.GetRectTransform ().Rotate (0, 0, 180);

            if (_openState) {
                Load();
            } else {
                CleanList();
            }
        }

        public void Close() {
            if (_openState) {
                OnClickRaidWatchButton();
            }
        }

        private void CleanList() {
            // Removes the first saved code equal to 0, if any.
            RaidWatchCodes.Instance.codes.Remove(0);
            // Iterating a RectTransform walks its children. Destroy is deferred, so the
            // enumeration is not disturbed.
            foreach(RectTransform rt in _listContentGO.GetRectTransform()) {
                rt.GetComponent<RaidWatchListItem>().Dispose();
                Destroy(rt.gameObject);
            }
            CloseRecommendation();
        }


        void UpdateList(List<MatchingVO> vos) {
            CleanList();
            var targetCodes = RaidWatchCodes.Instance.codes;
            if (targetCodes.Count == 0) {
                Debug.logger.LogWarning("Warning", "[RaidWatch.UpdateList] RaidWatchCodes.Instance.codes.Count == 0");
                resistNum.text = "0/" + MAX_RESIST_NUM;
                StartRecomend();
                return;
            }
            // Keeps only the saved codes the server still returns, in server order, and adds a
            // list item for each match while ToList runs. For example, saved [3,7,9] with results
            // for 7, 4 and 3 gives codes [7,3] and "2/5". A code returned twice is kept twice.
            RaidWatchCodes.Instance.codes = vos
                                                .Where(vo => targetCodes.Contains(vo.enemyPopVO.code))
                                                .Select(vo => {
                    AddListItem(vo);
                    return vo.enemyPopVO.code;
                })
                                                .ToList();
            RaidWatchCodes.Instance.Save();
            resistNum.text = RaidWatchCodes.Instance.codes.Count + "/" + MAX_RESIST_NUM;
        }

        void AddListItem(MatchingVO vo) {
            RaidWatchListItem item = Instantiate(listItemPrefab).GetComponent <RaidWatchListItem>();
            item.Init(vo, this);
            item.transform.SetParent(_listContentGO.transform, false);
        }

        void RecommendResistRaidCodes() {
            recommendation.SetActive (true);
            recommendation.GetComponentInChildren <Text>().text = "協力戦がまだ登録されていません。\n協力戦の参加募集画面で登録をしましょう。";
            var button = recommendation.GetComponentInChildren<ColorOutlinedTextButton>();
            button.GetComponentInChildren<Text>().text = "登録しに行く";
            // Old listeners are cleared first, so showing the prompt again does not stack
            // handlers.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => {
                OnClickRaidWatchButton();
                JoinBossListSceneController.Load();
            });
        }

        void RecommendSoloBattle() {
            recommendation.SetActive (true);
            recommendation.GetComponentInChildren <Text>().text = "協力戦がまだ解放されていません。\n物語を進めて協力戦を開放しましょう。";
            var button = recommendation.GetComponentInChildren<ColorOutlinedTextButton>();
            button.GetComponentInChildren<Text>().text = "遠征に行く";
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => {
                OnClickRaidWatchButton();
	  				SoloBattleRegionListScene.Load ();
            });
        }

        void CloseRecommendation() {
            recommendation.SetActive (false);
        }
    }
}
