/*
 * Runs the raid lobby screen for one matching. Initialize binds a MatchingVO's reactive players,
 * ready, inBattle and chat_messages to the UI: one list cell per player, the start button, a
 * remaining-slots label and a chat log. The owner gets a start button that is enabled by readiness
 * and starts the battle. Other players see a waiting label and join on their own once inBattle
 * turns true. Awake must run before Initialize, because Initialize uses the button, label, input
 * field and chat text that Awake looks up.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

using RSG;

using LitJson;


using Jalriren.Core;
using Jalriren.UI;
using Jalriren.Util;
using Jalriren.VO;

namespace Jalriren.SceneController
{
	public class EntryListSceneController : SimpleScrollViewSceneController
	{
		/// <summary>
		/// Kept so scrollView and the owner's start click read the lobby that Initialize received.
		/// </summary>
		private MatchingVO _matchingVO;
        GameObject _supportUnit;
        /// <summary>
        /// addItem overwrites these with the Text components of each new cell, so after several
        /// players they hold only the last cell's texts.
        /// </summary>
        Text _userNameText;
        Text _lastLoginText;
        Text _jobLevelTotalText;
        Text _unitLevelTotalText;

        Button battleStartButton;
        Text battleStartButtonLabel;
        InputField chatInputField;
        Text chatText;

        public override string sceneName {
			get {
				return "EntryList";
			}
		}

		public override string explainText {
			get {
				return string.Empty;
			}
		}

		protected override void Awake()
		{
			base.Awake();
			// The scene is disposed before "FriendMenu" starts loading; the load callback does
			// nothing.
			onReturnButtonClickDefault = () => {
				Dispose();
				SceneLoader.Instance.LoadSceneAsync("FriendMenu", (SceneControllerBase controller) => { });
			};

            // GetComponentInChildren returns the first match it finds, so the start button must be
            // the first Button under this object, and its label the first Text under that button.
            battleStartButton = GetComponentInChildren<Button>();
            battleStartButtonLabel = battleStartButton.GetComponentInChildren<Text>();
            chatInputField = GetComponentInChildren<InputField>();
            chatText = this.FindDeep("ChatText").GetComponent<Text>();
        }

		public void Initialize(MatchingVO vo)
		{
            _matchingVO = vo;

            // Only players added after this call get a cell from here; scrollView builds cells for
            // the players already in the list.
            vo.players.ObserveAdd().Subscribe((e) =>
            {
                addItem(e.Value);
            });

            // The owner path is chosen by comparing owner_id with the local player's id.
            if (vo.owner_id == App.core.playerVO.id)
            {
                vo.ready.Subscribe(ready => {
                    battleStartButton.interactable = ready;
                    battleStartButtonLabel.text = "オーナー戦闘開始";
                });
                // The enemy code is read from _matchingVO when the button is clicked, not when the
                // handler is bound.
                battleStartButton.OnClickAsObservable().Subscribe(_ =>
                {
                    BattleStart(_matchingVO.enemyPopVO.code);
                });
            }
            else
            {
                battleStartButtonLabel.text = "待機中";
                // Where(x => x) ignores false values, so the join starts each time inBattle
                // becomes true.
                vo.inBattle
                    .Where(x => x)
                    .Subscribe(_ => {
                        battleStartButtonLabel.text = "参加者戦闘開始";
                        MatchBattleJoinStart();
                    });
            }

            // StartWith sends the current count at once, so the label is right before any player
            // joins. For example, with matching_player_max 4 and 1 player it shows "残り3人". This
            // subscription writes the same label as the ready and inBattle handlers, so whichever
            // fires last decides the text.
            vo.players
                .ObserveCountChanged()
                .StartWith(vo.players.Count)
                .Select(num => vo.matching_player_max - num)
                .Subscribe(remain_num => {
                    battleStartButtonLabel.text = "残り" + remain_num.ToString() + "人";
                });

            // A newline in the field counts as a send: "hi\n" sends "hi". A bare "\n" becomes
            // empty, so nothing is sent, but the field is still cleared. Clearing it raises
            // another change with no newline, and the Where filter drops that change.
            chatInputField.OnValueChangeAsObservable()
                .Where(message => message.Contains("\n"))
                .Select((message) => message.Replace("\n", string.Empty))
                .Subscribe((message) =>
                {
                    if (message != string.Empty)
                    {
                        App.proxy.fayeProxy.BattleEntryChatCmd(message);
                    }
                    chatInputField.text = string.Empty;
                });

            // Each incoming message is added to the log followed by a newline.
            vo.chat_messages.ObserveAdd().Subscribe((message) => {
                chatText.text += message.Value + "\n";
            });
		}

        public override void scrollView()
        {
            foreach (PlayerVO playerVO in _matchingVO.players)
            {
                addItem(playerVO);
            }
        }

        private void BattleStart(int code)
        {
            // The callback loads the battle scene only if App.core.currentRaidBattle is set; it
            // opens the channel for the current battle id before the scene load.
            App.proxy.battleProxy
                .EnemyPop(code, (int mode_num) =>
                {
                    if (App.core.currentRaidBattle != null)
                    {
                        App.proxy.fayeProxy.OpenBattleCh(App.core.currentBattleVO.id);
                        App.core.currentRaidBattle.LoadScene();
                    }
                });
        }

        private void MatchBattleJoinStart()
        {
            // The menu camera is disabled before the join request is sent.
            App.Instance.DisableMenuCamera();
            App.proxy.battleProxy
                .MatchJoin((int mode_num) => {
                    // When mode_num is 0 an error dialog opens and no battle channel or scene load
                    // follows.
                    if (mode_num == 0)
                    {
                        WindowManager.OpenWithModal(ConfirmWindow.Build("エラー", "戦闘の準備ができていません。", null, "閉じる"));
                        return;
                    }
                    else
                    {
                        App.proxy.fayeProxy.OpenBattleCh(App.core.currentBattleVO.id);
                    }
            		if (App.core.currentRaidBattle != null) {
                        App.core.currentRaidBattle.LoadScene();
            		}
            	});
        }




        private void addItem(PlayerVO playerVO)
        {
            // Each call creates a new scroll cell and fills in the player's name, last login and
            // job level total.
            GameObject goListCell = addScrollItem();
            _userNameText = goListCell.FindDeep("UserNameText", true).GetComponent<Text>();
            _userNameText.text = playerVO.name;
            _lastLoginText = goListCell.FindDeep("LastLoginText", true).GetComponent<Text>();
            _lastLoginText.text = playerVO.last_login;
            _jobLevelTotalText = goListCell.FindDeep("JobLevelTotalText", true).GetComponent<Text>();
            _jobLevelTotalText.text = playerVO.job_level_total.ToString();
        }

		public void BuildLoadAsseBundleNameList(MatchingVO matchingVO)
        {
        }

        protected override void OnQuitCompleteLocal()
        {
            Dispose();
        }

        /// <summary>
        /// 協力ユーザーの情報を設定する
        /// </summary>
        private void SetSupportUnit(UnitVO unitVO)
        {
            // The face icon is looked up in assetBundleNameToAssetMap by face_icon_image_path; the
            // `as` cast yields null if the asset is not a Texture2D.
            _supportUnit.GetComponent<UnitInfoGameObject>().SetData(unitVO, assetBundleNameToAssetMap[unitVO.face_icon_image_path] as Texture2D);
        }

    }
}
