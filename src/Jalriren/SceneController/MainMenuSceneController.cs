/*
 * Drives the main menu. The static Load chains server calls for new-arrival info, received friend
 * gacha points, own units and passives. It then loads the scene, collects asset bundle names for
 * party units and passes the results to Initialize. On entering, the party units fill the disc of
 * character chips and the first chip's face image and info are shown. After entry, either the
 * friend gacha point window opens or the solo battle resume offer follows directly. Awake also
 * asks once per app run whether a raid battle can be restarted, and menu buttons load other scenes
 * after fetching the data each needs.
 */
using Jalriren.Core;
using Jalriren.Util;
using Jalriren.VO;
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Battle.Solo;
using Jalriren.Battle;
using Jalriren.UI;
using System.Collections.Generic;
using Scenes.MainMenu;

namespace Jalriren.SceneController
{
    public class MainMenuSceneController : SceneControllerBase
    {
        public override string sceneName
        {
            get { return "MainMenu"; }
        }

        /// <summary>
        /// Parallel to the disc's chips: entry i is the face image for charChips[i], and loops
        /// index it up to charChips.Length.
        /// </summary>
        [SerializeField] private GameObject[] _faceSceneGOs = null;
        [SerializeField] private CharChipsOnDisc _charChipsOnDisc = null;
        [SerializeField] private Text _unitNameText = null;
        [SerializeField] private Text _unitLevelText = null;
        [SerializeField] private JobKindIcon _jobKindIcon = null;
        [SerializeField] private GameObject _bonusIcon = null;
        [SerializeField] private GameObject _friendGachaPointWindowPrefab;
		/// <summary>
		/// Set by Initialize and read by UpdateNewNotice, so Initialize has to run before the scene
		/// is entered.
		/// </summary>
		private NewArrivalVO _newArrivalVO;
		/// <summary>
		/// Read in onEnterComplete to decide whether the points window opens.
		/// </summary>
		private RceivedFriendGachaPointVO _rceivedFriendGachaPointVO;
        private GameObject _newNoticeExclamationIcon;
        private GameObject _mailBadgeIcon;
        private GameObject _friendBadgeIcon;
        private GameObject _questExclamationIcon;
        /// <summary>
        /// The unit shown in the info panel; null when the selected chip is empty, in which case
        /// the equip and ability buttons do nothing.
        /// </summary>
        private UnitVO _selectUnitVO;
        private bool _buttonsVisible = false;
        /// <summary>
        /// Shown or hidden together by OnClickDebugButton; since _buttonsVisible starts false, the
        /// first click shows them.
        /// </summary>
        [SerializeField] private GameObject[] _hiddenButtons;

        protected override void Awake()
        {
            base.Awake();

            // A click on a disc chip arrives at OnClickDiscCallBack with that chip's index.
            _charChipsOnDisc.onClickCallBack = OnClickDiscCallBack;

            // Chips must be filled first, because SetFaceScenesImage and SetUnitInfo both read the
            // unit on each chip. Chip 0 starts selected; if it holds no unit, SetUnitInfo gets
            // null and clears the panel.
            onBeforeEnter += () =>
                {
                    SetPartyUnitChips();
                    _charChipsOnDisc.Initialize(0);
                    SetFaceScenesImage(0);
                    SetUnitInfo(_charChipsOnDisc.charChips[0].GetComponent<CharChipOnArea>().unitVO);
                    SceneLoader.Instance.EnterOverlay();
                    SceneLoader.Instance.SwitchButtonFromMainMenuToBattle();
                    UpdateNewNotice();
                };

            onEnterComplete += () =>
                {
                    // With points received, soloBattleRestart becomes the window's OK callback, so
                    // the resume offer appears only after OK and not when the player chooses
                    // summon.
                    if(_rceivedFriendGachaPointVO.is_receive)
                    {
                        var obj = Instantiate(_friendGachaPointWindowPrefab);
                        var window = obj.GetComponent<FriendGachaPointWindow>();
                        window.Initialize(_rceivedFriendGachaPointVO, soloBattleRestart);
                        WindowManager.OpenWithModal(window);
                    }
                    else
                    {
                        soloBattleRestart();
                    }
                };

            onBeforeQuit += () =>
                {
                    SceneLoader.Instance.SwitchButtonFromBattleToMainMenu();
                };

            // The flag is set before the call, so the check runs on the first Awake only and later
            // visits to the menu skip it. Only the raid flag is acted on here; the solo resume is
            // handled by soloBattleRestart.
            if(!App.main.battleCanRestartApiCalled)
            {
                App.main.battleCanRestartApiCalled = true;
                App.proxy.playerProxy.CanRestart((solo_flg, raid_flg) =>
                {
                    if(raid_flg)
                    {
                        // The private channel is opened before the raid restart request is sent.
                        App.proxy.fayeProxy.OpenPrivateCh();
                        RestartRaidBattle();
                    }
                });
            }
            // These lookups depend on the child object names under each button; renaming them in
            // the scene breaks these lines.
            _newNoticeExclamationIcon = gameObject.FindDeep("NoticeButton", false).FindDeep("ExclamationIcon", true);
            _mailBadgeIcon = gameObject.FindDeep("MailButton", false).FindDeep("Badge", true);
            _friendBadgeIcon = gameObject.FindDeep("FriendMenuButton", false).FindDeep("Badge", true);
            _questExclamationIcon = gameObject.FindDeep("QuestMenuButton", false).FindDeep("ExclamationIcon", true);
        }

        /// <summary>
        /// Does nothing when the save is clear or the player is in the tutorial. A resume is
        /// offered only while returnNum is at most 3, the last battle was not lost and the saved
        /// asset version matches the server's; otherwise the save is reset. So returnNum 3 is still
        /// offered and becomes 4, and the next time the save is reset.
        /// </summary>
        private void soloBattleRestart()
        {
            SaveData saveData = SaveData.Instance;
            if(!saveData.IsClear() && !App.core.playerVO.is_tutorial)
            {
                if(saveData.returnNum <= 3 && !saveData.loseFlg && ServerConfig.Instance.assetsVersion == saveData.version)
                {
                    WindowManager.OpenWithModal(YesNoWindow.Build(string.Empty, "中断した所から再開しますか？", () => {
                        // On success RestartFieldCallback loads the field; on failure an error
                        // window aborts the restart and resets the save when closed.
                        App.proxy.soloBattleProxy.Restart(RestartFieldCallback, www =>
                        {
                            WindowManager.OpenWithModal(ConfirmWindow.Build("エラー", "再開に失敗しました", () =>
                            {
                                App.proxy.soloBattleProxy.AbortRestart();
                                saveData.Reset();
                            }, "閉じる"), true);
                        });
                        // The count is raised and saved right after the request is sent, before
                        // any reply, so a failed attempt still counts toward the limit.
                        saveData.returnNum++;
                        saveData.Save();
                    }, () => {
                        // Declining aborts the restart on the server side and clears the local
                        // save.
                        App.proxy.soloBattleProxy.AbortRestart();
                        saveData.Reset();
                    }, "はい", "いいえ", true), true);
                }
                else
                {
                    saveData.Reset();
                }
            }
        }

        /// <summary>
        /// Stores the restored area, field, reward and party in App.core before loading the field
        /// scene with that party.
        /// </summary>
        private void RestartFieldCallback(AreaVO a_areaVO, SoloBattleFieldVO a_fieldVO, SoloBattleRewardVO a_rewardVO, List<UnitVO> a_fieldPartyUnitVOs)
        {
            App.core.currentAreaVO = a_areaVO;
            App.core.currentSoloBattleFieldVO = a_fieldVO;
            App.core.currentSoloBattleRewardVO = a_rewardVO;
            App.core.fieldPartyUnitVOs = a_fieldPartyUnitVOs;
            SoloBattleFieldScene.Load(a_fieldPartyUnitVOs, true);
        }

        /// <summary>
        /// Mode 0 or 1 marks the raid as restarted, opens the battle channel and loads its scene.
        /// Mode 2 only logs, and modes 3 and 10 fetch the result. Any other value does nothing.
        /// </summary>
        private void RestartRaidBattle()
        {
            App.proxy.battleProxy.Restart(mode_num =>
            {
                switch(mode_num)
                {
                    case 0:
                    case 1:
                        Utils.Log("RestartRaidBattle: Start", Utils.LogLevel.INFO);
                        App.core.currentRaidBattle.isBattleRestarted = true;
                        App.proxy.fayeProxy.OpenBattleCh(App.core.currentBattleVO.id);
                        if (App.core.currentRaidBattle != null)
                        {
                            App.core.currentRaidBattle.LoadScene();
                        }
                        break;
                    case 2:
                        Utils.Log("RestartRaidBattle: LOT", Utils.LogLevel.INFO);
                        break;
                    case 3:
                    case 10:
                        Utils.Log("RestartRaidBattle: Finish", Utils.LogLevel.INFO);
                        StartLoadResultForRestart();
                        break;
                }
            });
        }

        private void StartLoadResultForRestart()
        {
            App.proxy.battleProxy.Finish(() =>
            {
                // With no battle or no result there is nothing to show, so the raid state is
                // cleared and the method stops.
                if(App.core.currentBattleVO == null || App.core.currentBattleVO.battleResultVO == null)
                {
                    App.core.currentBattleVO = null;
                    App.core.currentRaidBattle = null;
                    return;
                }

                // A battle_result of 1 counts as a win; only a win opens the drop scene, while any
                // other result just clears the state.
                bool isWin = App.core.currentBattleVO.battleResultVO.battle_result == 1;
                if(isWin)
                {
                    // These values go into locals because the scene callback runs later, after the
                    // App.core fields are set to null below.
                    ExpeditionResultVO expeditionResultVO = App.core.currentBattleVO.expeditionResultVO;
                    int dungeonID = App.core.currentBattleVO.matching_id;
                    // isJoin is true when the current player is not the battle's owner.
                    bool isJoin = !(App.core.currentBattleVO.owner_id == App.core.playerVO.id);
                    SceneLoader.Instance.LoadSceneAsync("ExpeditionResultDrop", scene =>
                    {
                        ExpeditionResultDropSceneController _scene = scene as ExpeditionResultDropSceneController;
                        _scene.Initialize(expeditionResultVO, dungeonID, isJoin);
                    });
                }

                App.core.currentBattleVO = null;
                App.core.currentRaidBattle = null;
            });
        }


        public override string explainText
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The quest icon follows is_quest. The mail and friend badges show their count only when
        /// it is above 0, so mail_count 0 hides the badge and 3 shows "3".
        /// </summary>
        public void Initialize(NewArrivalVO newArrivalVO, RceivedFriendGachaPointVO rceivedFriendGachaPointVO)
        {
            _newArrivalVO = newArrivalVO;
			_rceivedFriendGachaPointVO = rceivedFriendGachaPointVO;

            _questExclamationIcon.SetActive(_newArrivalVO.is_quest);

            if (_newArrivalVO.mail_count > 0)
            {
                _mailBadgeIcon.SetActive(true);
                _mailBadgeIcon.FindDeep("Value", true).GetComponent<Text>().text = _newArrivalVO.mail_count.ToString();
            }
            else
            {
                _mailBadgeIcon.SetActive(false);
            }

            if (_newArrivalVO.friend_offerd_count > 0)
            {
                _friendBadgeIcon.SetActive(true);
                _friendBadgeIcon.FindDeep("Value", true).GetComponent<Text>().text = _newArrivalVO.friend_offerd_count.ToString();
            }
            else
            {
                _friendBadgeIcon.SetActive(false);
            }
        }
        
        /// <summary>
        /// Each request starts only after the previous one returns. The first scene callback fills
        /// the asset bundle list from party units and calls Initialize. SetPartyUnitChip and
        /// SetFaceScenesImage later read those same paths from assetBundleNameToAssetMap. The
        /// optional beforeEnterCallback runs from the second callback, and only when it is given.
        /// </summary>
        public static void Load(Action beforeEnterCallback = null)
        {
            App.proxy.playerProxy.NewArrival(newArrivalVO =>
            {
                App.proxy.playerProxy.RceivedFriendGachaPoint(rceivedFriendGachaPointVO =>
                {
                    App.proxy.unitProxy.LoadSelfUnits(() =>
                    {
                        App.proxy.passiveProxy.LoadPassives(() =>
                        {
                            SceneLoader.Instance.LoadSceneAsync("MainMenu", controller =>
                            {
                                MainMenuSceneController _controller = controller as MainMenuSceneController;
                                _controller.BuildLoadAsseBundleNameList();

                                _controller.Initialize(newArrivalVO, rceivedFriendGachaPointVO);
                            }, controller =>
                            {
                                if(beforeEnterCallback != null)
                                {
                                    beforeEnterCallback();
                                }
                            }, true);
                        });
                    });
                });
            });
        }

        private void SetPartyUnitChips()
        {
            // Clearing first leaves every slot beyond the party count empty; party unit i goes to
            // chip i in App.core.unitVOs order.
            ClearPartyUnitChips();

            List<UnitVO> inPartyUnitVOs = App.core.unitVOs.Where(unitVO => unitVO.in_current_party).ToList();
            for(int i = 0; i < inPartyUnitVOs.Count; i++)
            {
                SetPartyUnitChip(i, inPartyUnitVOs);
            }
        }

        private void ClearPartyUnitChips()
        {
            for(int i = 0; i < _charChipsOnDisc.charChips.Length; i++)
            {
                _charChipsOnDisc.charChips[i].GetComponent<CharChipOnArea>().ClearCharChip();
            }
        }

        private void SetPartyUnitChip(int index, List<UnitVO> inPartyUnitVOs)
        {
            // The chip path must already be in the asset map, which BuildLoadAsseBundleNameList
            // arranges for party units.
            var asset = (GameObject)this.assetBundleNameToAssetMap[inPartyUnitVOs[index].chip_path];
            _charChipsOnDisc.charChips[index].GetComponent<CharChipOnArea>().Initialize( inPartyUnitVOs[index], asset.GetComponent<SwfMovieClip.MovieClipAsset>(), inPartyUnitVOs );
        }

        /// <summary>
        /// Only the clicked chip animates, fades in its face over 0.25 s and updates the info
        /// panel; every other chip stops and fades out. An index that matches no chip fades all of
        /// them out.
        /// </summary>
        public void OnClickDiscCallBack(int index)
        {
            for(int i = 0; i < _charChipsOnDisc.charChips.Length; i++)
            {
                if(i == index)
                {
                    _charChipsOnDisc.charChips[i].GetComponent<CharChipOnArea>().SetCharChipMotion(true);
                    _faceSceneGOs[i].GetComponent<CutInFaceScene>().StartFadeIn(0.25f);
					SetUnitInfo(_charChipsOnDisc.charChips[i].GetComponent<CharChipOnArea>().unitVO);
                }
                else
                {
                    _charChipsOnDisc.charChips[i].GetComponent<CharChipOnArea>().SetCharChipMotion(false);
                    _faceSceneGOs[i].GetComponent<CutInFaceScene>().StartFadeOut(0.25f);
                }
            }
        }

        /// <summary>
        /// A null unit hides the job icon and blanks both texts; BonusIcon receives the unit even
        /// when it is null.
        /// </summary>
        public void SetUnitInfo(UnitVO unitVO)
        {
            _selectUnitVO = unitVO;

            if(unitVO != null)
            {
                _jobKindIcon.gameObject.SetActive(true);
                _jobKindIcon.SetJobKindIcon(unitVO);

                _unitNameText.text = unitVO.name;
                _unitLevelText.text = "Lv." + unitVO.job_level.ToString();
            }
            else
            {
                _jobKindIcon.gameObject.SetActive(false);

                _unitNameText.text = string.Empty;
                _unitLevelText.text = string.Empty;
            }
            _bonusIcon.GetComponent<BonusIcon>().SetBonusIcon(unitVO);
        }

        /// <summary>
        /// Empty chip slots hide their face object. Filled slots snap to the shown or hidden state
        /// with no animation, then take the sprite from the "Image" child of the loaded face asset.
        /// </summary>
        public void SetFaceScenesImage(int firstShowIndex)
        {
            for(int i = 0; i < _charChipsOnDisc.charChips.Length; i++)
            {
                if(_charChipsOnDisc.charChips[i].GetComponent<CharChipOnArea>().unitVO == null)
                {
                    _faceSceneGOs[i].SetActive(false);
                    continue;
                }

                if(i == firstShowIndex)
                {
                    _faceSceneGOs[i].GetComponent<CutInFaceScene>().FadeInNoTime();
                }
                else
                {
                    _faceSceneGOs[i].GetComponent<CutInFaceScene>().FadeOutNoTime();
                }
                _faceSceneGOs[i].SetActive(true);
                var asset = (GameObject)assetBundleNameToAssetMap[_charChipsOnDisc.charChips[i].GetComponent<CharChipOnArea>().unitVO.face_scene_image_path];
                Sprite textrure = asset.FindDeep("Image", false).GetComponent<Image>().sprite;
                _faceSceneGOs[i].GetComponent<Image>().sprite = textrure;
            }
        }

        public void OnClickProduceableFacilityMenuButton()
        {
            App.proxy.housingProxy.LoadGardenObjects(() =>
            {
                SceneLoader.Instance.LoadSceneAsync("ProduceableFacilityMenu");
            });
        }

        public void OnClickCatalogButton()
        {
            ShikihimeCatalogListSceneController.Load(0f);
        }

        public void OnClickNoticeButton()
        {
            // New-arrival data is fetched fresh each time before the notice page opens.
            App.proxy.playerProxy.NewArrival(newArrivalVO =>
            {
                App.webView.Show(ServerConfig.Instance.siteHost + "/informations", "お知らせ");
                _newArrivalVO = newArrivalVO;

                // The newest id is saved as seen only when it is higher than the stored one:
                // server 12 over stored 10 saves 12 and clears the icon, and an equal id changes
                // nothing.
                if (_newArrivalVO.new_notice_id > NewNoticeID.Instance.id)
                {
                    NewNoticeID.Instance.id = _newArrivalVO.new_notice_id;
                    NewNoticeID.Instance.Save();
                    UpdateNewNotice();
                }
            });
        }

        public void OnClickOtherMenuButton()
        {
            SceneLoader.Instance.LoadSceneAsync("OtherMenu");
        }

        public void OnClickMailButton()
        {
            InBoxMailMenuSceneController.Load();
        }

        public void OnClickFriendMenuButton()
        {
            FriendMenuSceneController.Load();
        }

		public void OnClickBanner()
		{
			App.webView.Show(ServerConfig.Instance.siteHost + "/informations/15", "イベント");
		}

        /// <summary>
        /// Loads unit details and all equipment before the scene loads. The equip screen's return
        /// button calls Load, which fetches all menu data again.
        /// </summary>
        public void OnClickEquipButton()
        {
            if (_selectUnitVO == null)
            {
                return;
            }
            App.proxy.unitProxy.LoadSelfUnitsDetail(() =>
            {
                App.proxy.inventoryProxy.LoadAllEquipments(() =>
                {
                    SceneLoader.Instance.LoadSceneAsync("EquipChange", controller =>
                    {
                        EquipChangeSceneController _controller = controller as EquipChangeSceneController;
                        _controller.BuildLoadAsseBundleNameList();
                    }, controller =>
                    {
                        EquipChangeSceneController _controller = controller as EquipChangeSceneController;
                        _controller.Initialize(_selectUnitVO, App.core.unitVOs.Where(unitVO => unitVO.in_current_party).ToList());
                        _controller.onReturnButtonClick = () =>
                        {
                            Load();
                        };
                    }, true);
                });
            });
        }

        public void OnClickActiveAbilityButton()
        {
            if (_selectUnitVO == null)
            {
                return;
            }

            App.proxy.unitProxy.LoadSelfUnitsDetail(() =>
            {
                SceneLoader.Instance.LoadSceneAsync("ActiveAbilityChange", controller =>
                {
                    ActiveAbilityChangeSceneController _controller = controller as ActiveAbilityChangeSceneController;
                    // The ability scene builds its asset list for the selected unit before loading
                    // and is given this scene's name on entry.
                    _controller.BuildLoadAsseBundleNameList(_selectUnitVO);
                }, controller =>
                {
                    ActiveAbilityChangeSceneController _controller = controller as ActiveAbilityChangeSceneController;
                    _controller.Initialize(_selectUnitVO, App.core.unitVOs.Where(unitVO => unitVO.in_current_party).ToList(), sceneName);
                }, true);
            });
        }

        public void OnClickPassiveAbilityButton()
        {
            if (_selectUnitVO == null)
            {
                return;
            }

            App.proxy.unitProxy.LoadSelfUnitsDetail(() =>
            {
                // Unlike the active ability path, the selected unit's own data is also loaded by
                // id before the scene.
                App.proxy.unitProxy.LoadUnitSelf(_selectUnitVO.id, () =>
                {
                    SceneLoader.Instance.LoadSceneAsync("PassiveAbilityChange", controller =>
                    {
                        PassiveAbilityChangeSceneController _controller = controller as PassiveAbilityChangeSceneController;
                        _controller.BuildLoadAsseBundleNameList(_selectUnitVO);
                    }, controller =>
                    {
                        PassiveAbilityChangeSceneController _controller = controller as PassiveAbilityChangeSceneController;
                        _controller.Initialize(_selectUnitVO, App.core.unitVOs.Where(unitVO => unitVO.in_current_party).ToList(), sceneName);
                    }, true);
                });
            });
        }

        public void OnClickQuestButton()
        {
            // The callback rebuilds the main menu through Load.
            QuestSceneController.Load(101, () =>
            {
                Load();
            });
        }

        /// <summary>
        /// The icon shows only while the server's newest notice id is above the stored one.
        /// </summary>
        public void UpdateNewNotice()
        {
            if (_newArrivalVO.new_notice_id > NewNoticeID.Instance.id)
            {
                _newNoticeExclamationIcon.SetActive(true);
            }
            else
            {
                _newNoticeExclamationIcon.SetActive(false);
            }
        }

        /// <summary>
        /// Adds two paths per party unit, its chip and its face image, with no filtering of
        /// duplicates.
        /// </summary>
        public void BuildLoadAsseBundleNameList()
        {
            App.core.unitVOs.Where(unitVO => unitVO.in_current_party).ForEach(unitVO =>
            {
                loadAssetBundleNameList.Add(unitVO.chip_path);
                loadAssetBundleNameList.Add(unitVO.face_scene_image_path);
            });
        }

        protected override void OnQuitCompleteLocal()
        {
            for( var i = 0; i < _faceSceneGOs.Length; ++i )
            {
                // Destroys the child objects of each face image object when the scene quits.
                foreach( Transform child in _faceSceneGOs[i].transform )
                {
                    Destroy( child.gameObject );
                }
            }
            base.Dispose();
        }

        public void OnClickExpeditionMenuButton()
        {
            SceneLoader.Instance.LoadSceneAsync("ExpeditionMenu");
        }

        public void OnClickDebugButton()
        {
            // One flag toggles all hidden buttons together.
            _buttonsVisible = !_buttonsVisible;
            for ( int i = 0; i < _hiddenButtons.Length; i++ )
            {
                _hiddenButtons[i].SetActive(_buttonsVisible);
            }
        }

        public void OnClickQuestMenuButton()
        {
            QuestMenuSceneController.Load(10);
        }

        public void DebugOpenURL()
        {
            Application.OpenURL("http://www.yahoo.co.jp/");
        }
    }
}
