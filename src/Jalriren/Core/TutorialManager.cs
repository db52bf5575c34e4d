/*
 * Drives a step-by-step tutorial overlay. A stored step number from the player data chooses which
 * prefabs are instantiated under a step panel, and a full-screen sub-step button moves to the next
 * numbered prefab on each click. execStep picks the step, checks it against the scene mapped to
 * it, plays it through stepPlay and then advances the stored step. onClickSubStepPanel moves
 * through sub-steps and runs an end action once the last one is reached. A separate solo-battle
 * track works the same way with its own prefab names and a completion flag, and it shares _subStep
 * and the panels with the main track.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Jalriren.VO;
using Jalriren.SceneController;

namespace Jalriren.Core
{
    /// <summary>
    /// Reached as a scene-resident singleton through Instance; Dispose clears whatever either
    /// tutorial track has placed under the step panel.
    /// </summary>
    public class TutorialManager : MonoBehaviour
    {
        #region serialized private member


        /// <summary>
        /// Switched on and off only through setNotTouchModal.
        /// </summary>
        [SerializeField] private GameObject _notTouchModalGO;

        /// <summary>
        /// Parent of every instantiated tutorial prefab; Dispose destroys all of its children.
        /// </summary>
        [SerializeField] private GameObject _tutorialStepPanelGO;

        /// <summary>
        /// Button object whose click listeners advance sub-steps; it is shown while a step has
        /// sub-steps and hidden once the last one is reached.
        /// </summary>
        [SerializeField] private GameObject _tutorialSubStepPanelGO;

        /// <summary>
        /// Activated together with its PointNone child by setDummyPoint; steps 6 and 13 hide it
        /// instead.
        /// </summary>
        [SerializeField] private GameObject _dummyPanelGO;

        // シーンのマッピング
        private Dictionary<int, string> TUTORIAL_SCENE_NAME = new Dictionary<int, string>(){
            {0, "MainMenu"},
            {1, "MainMenu"},
            {2, "SoloBattleRegionList"},
            {3, "SoloBattleAreaList"},
            {4, "PlayerRentalList"},
            {5, "SelectParty"},
            {6, "TutorialSoloBattle"},
            {7, "ExpeditionResultExp"},
            {8, "ExpeditionResultDrop"},
            {9, "FriendApplication"},
            {10, "SoloBattleAreaList"},
            {11, "SummonIntroduction"},
            {12, "SelectList"},
            {13, "SelectSummon"},
            {14, "SelectList"},
            {15, "UnitMenu"},
            {16, "PartyList"},
            {17, "PartyUnitSelect"},
            {18, "PartyList"},
            {19, "ActiveAbilityChange"},
            {20, "ActiveAbilityChange"},
            {21, "ActiveAbilityChange"},
            {22, "ActiveAbilityChange"},
            {23, "MainMenu"},
        };

        #endregion

        #region private member


        /// <summary>
        /// Filled on the first Instance access and returned on later ones.
        /// </summary>
        private static TutorialManager _instance;

        /// <summary>
        /// Step being played, which can be one less than the stored player step when the previous
        /// step's scene is entered again.
        /// </summary>
        private int _step;

        /// <summary>
        /// Index of the sub-step prefab on screen; execStep and stepPlaySoloBattle reset it to 0
        /// before the first prefab loads, so on those paths the initial 1 is overwritten.
        /// </summary>
        private int _subStep = 1;

        #endregion

        #region public member
        /// <summary>
        /// Written into client_tutorial_step by endStep to mark the tutorial finished; it is not a
        /// key of the scene map.
        /// </summary>
        public static int END_STEP = 99;

        public static int OPENING_STORY_CODE = 100;

        /// <summary>
        /// Story code handed to PlayTutorialStorySceneController when LoadSceneByStep handles
        /// REQUEST_TUTORIAL_STORY.
        /// </summary>
        public static int TUTORIAL_STORY_CODE = 101;

        #endregion

        #region singleton pattern

        public static TutorialManager Instance
        {
            get
            {   
                if (_instance == null)
                {
                    // The lookup by name under the App instance runs only while nothing is cached.
                    _instance = App.Instance.FindDeep("TutorialManager", true).GetComponent<TutorialManager>();
                }   
                return _instance;  
            }
        }

        #endregion

        public void setNotTouchModal(bool isSet)
        {
            _notTouchModalGO.SetActive(isSet);
        }

        // step管理
        private Boolean checkSceneName()
        {
            // Precondition: _step must be a key of TUTORIAL_SCENE_NAME (0 to 23); any other value,
            // END_STEP included, makes the indexer throw KeyNotFoundException.
            Boolean result = false;
            if (this.TUTORIAL_SCENE_NAME[_step] == SceneLoader.Instance.currentSceneName) result = true;
            return result;
        }
        public void execStep()
        {
            _tutorialStepPanelGO.SetActive(true);
            // The step comes from client_tutorial_step, which is read again after stepPlay to
            // decide whether to advance it.
            _step = App.core.playerVO.client_tutorial_step;
            _subStep = 0;
            // On a scene mismatch the previous step is tried, so entering that step's scene again
            // replays it; for example, stored step 3 in SoloBattleRegionList fails (3 maps to
            // SoloBattleAreaList), falls back to 2, which matches, and step 2 plays.
            if(!checkSceneName())
            {
                if(App.core.playerVO.client_tutorial_step > 0)
                {
                    --_step;
                    if(!checkSceneName())
                    {
                        return;
                    }
                }
                else
                {
                    // At stored step 0 there is no earlier step, so a mismatch ends here with the
                    // step panel already shown and nothing played.
                    return;
                }
            }
            stepPlay();

            // Only playing the stored step itself advances it; replaying the previous step leaves
            // the stored value as it was.
            if(_step == App.core.playerVO.client_tutorial_step)
            {
                App.core.playerVO.client_tutorial_step += 1;
            }
        }

        /// <summary>
        /// Each case shows the dummy point and usually loads the step's sub-step 0 prefab; cases
        /// that set endSubStep also wire the sub-step button so that clicks reveal prefabs 1
        /// through endSubStep.
        /// </summary>
        public void stepPlay()
        {
            var endSubStep = 0;
            switch(this._step)
            {
                case 0: // オープニング
                    // メタップス会話チュートリアルデータ送信
                    App.Instance.metaps.StartTutorialConversionData();
                    // With endSubStep 5, clicks one to five load Tutorial_0_1 to Tutorial_0_5, and
                    // the fifth click also removes the listeners and hides the button.
                    endSubStep = 5;
                    this.setDummyPoint();
                    this.setTutorialPanel();
                    _tutorialSubStepPanelGO.SetActive(true);
                    // The lambda captures endSubStep, which keeps its value after this assignment,
                    // so every click passes 5.
                    _tutorialSubStepPanelGO.GetComponent<Button>().onClick.AddListener(()=>{this.onClickSubStepPanel(endSubStep);});
                break;
                case 1: // チュートリアルバトルストーリー
                    // Prefabs left from the previous step are destroyed before this step's prefab
                    // is added.
                    Dispose();
                    this.setDummyPoint();
                    this.setTutorialPanel();
                break;
                case 2: // ソロバトル戦場選択
                    this.setDummyPoint();
                    this.setTutorialPanel();
                break;
                case 3: // ソロバトル戦場選択
                    this.setDummyPoint();
                    this.setTutorialPanel();
                break;
                case 4: // プレイヤー式姫召喚一覧
                    endSubStep = 1;
                    this.setDummyPoint();
                    this.setTutorialPanel();
                    _tutorialSubStepPanelGO.SetActive(true);
                    _tutorialSubStepPanelGO.GetComponent<Button>().onClick.AddListener(()=>{this.onClickSubStepPanel(endSubStep);});
                break;
                case 5: // パーティー編成
                    endSubStep = 2;
                    this.setDummyPoint();
                    this.setTutorialPanel();
                    _tutorialSubStepPanelGO.SetActive(true);
                    _tutorialSubStepPanelGO.GetComponent<Button>().onClick.AddListener(()=>{this.onClickSubStepPanel(endSubStep);});
                break;
                case 6: // チュートリアルソロバトル
                    this.setDummyPoint();
                    // The battle step hides the dummy panel that setDummyPoint just activated and
                    // loads no tutorial prefab.
                    _dummyPanelGO.SetActive(false);
                break;
                case 7: // エクスペリエンス成果報酬
                    this.setDummyPoint();
                    _dummyPanelGO.SetActive(true);
                break;
                case 8: // ドロップ成果報酬
                    this.setDummyPoint();
                    _dummyPanelGO.SetActive(true);
                break;
                case 9: // ソロバトルから特定の無名該当式姫
                    this.setDummyPoint();
                    _dummyPanelGO.SetActive(true);
                break;
                case 10: // ソロバトル再挑戦
                    endSubStep = 3;
                    this.setDummyPoint();
                    this.setTutorialPanel();
                    _tutorialSubStepPanelGO.SetActive(true);
                    _tutorialSubStepPanelGO.GetComponent<Button>().onClick.AddListener(()=>{this.onClickSubStepPanel(endSubStep);});
                break;
                case 11: // 姫力検定説明
                    this.setDummyPoint();
                    this.setTutorialPanel();
                break;
                case 12: // 召喚施設
                    this.setDummyPoint();
                    this.setTutorialPanel();
                break;
                case 13: // 召喚実行画面
                    // Only hides the dummy panel; no prefab and no sub-step button.
                    _dummyPanelGO.SetActive(false);
                break;
                case 14: // プレイヤー式姫召喚一覧ガチャ後
                    this.setDummyPoint();
                    this.setTutorialPanel();
                    endSubStep = 1;
                    _tutorialSubStepPanelGO.SetActive(true);
                    _tutorialSubStepPanelGO.GetComponent<Button>().onClick.AddListener(()=>{this.onClickSubStepPanel(endSubStep);});
                break;
                case 15: // 式姫詳細説明
                    this.setDummyPoint();
                    this.setTutorialPanel();
                break;
                case 16:
                    endSubStep = 1;
                    this.setDummyPoint();
                    this.setTutorialPanel();
                    _tutorialSubStepPanelGO.SetActive(true);
                    _tutorialSubStepPanelGO.GetComponent<Button>().onClick.AddListener(()=>{this.onClickSubStepPanel(endSubStep);});
                break;
                case 17:
                    this.setDummyPoint();
                    this.setTutorialPanel();
                break;
                case 18:
                    endSubStep = 1;
                    this.setDummyPoint();
                    this.setTutorialPanel();
                    _tutorialSubStepPanelGO.SetActive(true);
                    _tutorialSubStepPanelGO.GetComponent<Button>().onClick.AddListener(()=>{this.onClickSubStepPanel(endSubStep);});
                break;
                case 19: // 固有スキル選択
                case 20: // 固有スキル選択
                case 21: // 固有スキル選択
                    // Steps 19 to 22 all map to ActiveAbilityChange, so prefabs from the earlier
                    // of these steps are cleared first.
                    Dispose();
                    this.setDummyPoint();
                    this.setTutorialPanel();
                break;
                case 22:
                    Dispose();

                    this.setDummyPoint();
                    this.setTutorialPanel();
                    endSubStep = 3;
                    _tutorialSubStepPanelGO.SetActive(true);
                    // Reaching the third sub-step loads the main menu scene.
                    _tutorialSubStepPanelGO.GetComponent<Button>().onClick.AddListener(()=>{this.onClickSubStepPanel(endSubStep, ()=>{MainMenuSceneController.Load();});});
                break;
                case 23:  // メニュー戻ったあたり
                    endSubStep = 4;
                    this.setDummyPoint();
                    this.setTutorialPanel();
                    _tutorialSubStepPanelGO.SetActive(true);
                    // Every click also hides the dummy panel; after the fourth sub-step, endStep
                    // marks the tutorial finished.
                    _tutorialSubStepPanelGO.GetComponent<Button>().onClick.AddListener(()=>{this.onClickSubStepPanel(endSubStep, ()=>{this.endStep();});_dummyPanelGO.SetActive(false);});
                break;
                    
            }
        }

        private void setTutorialPanel(int inStep=0)
        {
            // Builds the path "Prefabs/Tutorial/Tutorial_{_step}_{_subStep}", for example
            // Tutorial_5_2, and parents the instance under the step panel with worldPositionStays
            // false, so it keeps its local layout.
            GameObject prefab = Resources.Load<GameObject>("Prefabs/Tutorial/Tutorial_" + this._step.ToString() + "_" + this._subStep.ToString());
            GameObject go = GameObject.Instantiate(prefab);
            go.transform.SetParent(_tutorialStepPanelGO.transform, false);
        }

        /// <summary>
        /// Solo-battle version of onClickSubStepPanel: it works the same way but loads
        /// TutorialSoloBattle prefabs for the step passed in rather than for _step.
        /// </summary>
        public void onClickSoloBattleSubStepPanel(int step, int endSubStep, Action endCallBack = null)
        {
            Dispose();
            this._subStep += 1;
            setSoloBattleTutorialPanel(step, endSubStep, null);
            if(this._subStep >= endSubStep)
            {
                _tutorialSubStepPanelGO.GetComponent<Button>().onClick.RemoveAllListeners();
                _tutorialSubStepPanelGO.SetActive(false);
                if(endCallBack != null) endCallBack();
            }
        }

        /// <summary>
        /// Each click replaces the shown prefab with the next sub-step's. Once _subStep reaches
        /// endSubStep, the last prefab stays visible, every click listener is removed, the button
        /// is hidden and endCallBack runs.
        /// </summary>
        public void onClickSubStepPanel(int endSubStep, Action endCallBack = null)
        {
            Dispose();
            this._subStep += 1;
            this.setTutorialPanel();

            if(this._subStep >= endSubStep)
            {
                _tutorialSubStepPanelGO.GetComponent<Button>().onClick.RemoveAllListeners();
                _tutorialSubStepPanelGO.SetActive(false);
                if(endCallBack != null) endCallBack();
            }
        }

        private void endStep()
        {
            // Setting END_STEP takes the stored step out of the scene map's range of 0 to 23.
            App.core.playerVO.client_tutorial_step = END_STEP;

            // メタップス会話チュートリアルデータ送信
            App.Instance.metaps.FinishTutorialConversionData();
            Dispose();
        }

        private void setDummyPoint()
        {
            _dummyPanelGO.SetActive(true);
            // The dummy panel's hierarchy is searched for a child named PointNone, which is
            // switched on each time.
            _dummyPanelGO.FindDeep("PointNone", true).SetActive(true);
        }

        public void LoadSceneByStep()
        {
            // Reads playerVO.tutorial_step, a different field from the client_tutorial_step that
            // execStep uses.
            int step = App.core.playerVO.tutorial_step;
            switch(step)
            {
                case (int)TutorialSteps.REQUEST_TUTORIAL_STORY:
                    // The tutorial story plays first; when it finishes the main menu loads, and
                    // after that the player unit image load in the overlay starts.
                    PlayTutorialStorySceneController.Load(TUTORIAL_STORY_CODE, ()=>
                    {
                        MainMenuSceneController.Load(
                            ()=>
                            {
                                SceneLoader.Instance.SetPlayerUnitImageInOverlayAsync();
                            }
                        );
                    });
                break;
                case (int)TutorialSteps.NEW_PLAYER_RENTAL_LIST_SELECT:
                    SelectListSceneController.Load();
                break;
                case (int)TutorialSteps.PARTY_UNIT_SELECT:
                    // The player's own units are loaded before PartyList opens.
                    App.proxy.unitProxy.LoadSelfUnits(()=>{
                        PartyListSceneController.Load();
                    });
                break;
                default:
                    MainMenuSceneController.Load(()=>
                    {
                        SceneLoader.Instance.SetPlayerUnitImageInOverlayAsync();
                    });
                break;
            }
        }

        public void Dispose()
        {
            // GameObject.Destroy takes effect after the current update, so the loop does not
            // disturb the children it is walking, and prefabs added right afterwards sit beside
            // the old ones until then.
            foreach(Transform child  in _tutorialStepPanelGO.transform)
            {
                GameObject.Destroy(child.gameObject);
            }
        }

        // ソロバトルチュートリアル

        private void setSoloBattleTutorialPanel(int step=0, int endSubStep = 0, Action callBack=null)
        {
            // Same pattern as setTutorialPanel, with the path
            // "Prefabs/Tutorial/TutorialSoloBattle_{step}_{_subStep}".
            GameObject prefab = Resources.Load<GameObject>("Prefabs/Tutorial/TutorialSoloBattle_" + step.ToString() + "_" + this._subStep.ToString());
            GameObject go = GameObject.Instantiate(prefab);
            go.transform.SetParent(_tutorialStepPanelGO.transform, false);
        }

        private void stepPlaySoloBattle(int step=0, Action callBack=null)
        {
            // endSubStep is 13 for TUTORIAL_EXPLANATION, 4 for AREA_SELECT and 0 otherwise; at 0
            // only the sub-step 0 prefab is shown and the button is not wired.
            this._subStep = 0;
            int endSubStep = 0;
            switch(step)
            {
                case(int)TutorialSoloBattleSteps.TUTORIAL_STORY:
                    break;
                case(int)TutorialSoloBattleSteps.TUTORIAL_BATTLE:
                    break;
                case(int)TutorialSoloBattleSteps.TUTORIAL_EXPLANATION:
                    endSubStep = 13;
                    break;
                case(int)TutorialSoloBattleSteps.REGION_SELECT:
                    break;
                case(int)TutorialSoloBattleSteps.AREA_SELECT:
                    endSubStep = 4;
                    break;
                default:
                    break;
            }
            // endSubStepが入っているものは、クリックしてもあまり影響がないものなので、汎用的に処理しておく
            if(endSubStep > 0)
            {
                _tutorialSubStepPanelGO.SetActive(true);
                // For AREA_SELECT, clicks show prefabs _1 to _4, and the fourth click hides the
                // button and runs callBack.
                _tutorialSubStepPanelGO.GetComponent<Button>().onClick.AddListener(()=>{this.onClickSoloBattleSubStepPanel(step, endSubStep, callBack);});
            }
            setSoloBattleTutorialPanel(step, endSubStep, callBack);
        }

        public void execStepSoloBattle(int step=0, Action callBack=null)
        {
            // Once soloBattleTutorialComplete is set, every solo-battle step is skipped.
            if (App.core.playerVO.soloBattleTutorialComplete)
            {
                return;
            }
            Dispose();
            _tutorialStepPanelGO.SetActive(true);
            stepPlaySoloBattle(step, callBack);
        }

        public void endStepSoloBattle()
        {
            // The flag makes every later execStepSoloBattle call return at once.
            App.core.playerVO.soloBattleTutorialComplete = true;
            Dispose();
        }
    }
}
