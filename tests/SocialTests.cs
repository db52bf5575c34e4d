/*
 * Drives the running game through the friend, mail, quest, enemy catalog, soul exchange, purchase
 * information and debug screens, and checks the texts, counts and dialogs each one shows. Most
 * tests start from MainMenu, which logs in by stored uuid and waits on the main menu; the two
 * debug tests build a bare Game instead. Each Game is disposed when its using block ends.
 * Navigation clicks handler names and then calls Open, which waits until the game and the scene
 * loader agree on the scene and no load is pending. Dialogs are read and dismissed through
 * Confirm. Rows and Row work on the first "Content" transform of whichever scene is active.
 */
using System.Linq;
using Jalriren.Core;
using Jalriren.LocalDebug;
using Jalriren.SceneController;
using Jalriren.UI;
using Jalriren.VO;
using Scenes.FriendMenu.FriendList;
using Scenes.School.Quest;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jalriren.Tests
{
	/// <summary>
	/// Jobs 27-39: friend offers and friends, mail, quests, enemy catalog, soul exchange, purchase information, dev screens.
	/// </summary>
	public class SocialTests
	{
		[Fact]
		public void Job27OffersAreAcceptedAndRejectedUntilNoneAreLeft()
		{
			using (Game game = MainMenu())
			{
				game.Click("OnClickFriendMenuButton");
				Open(game, "FriendMenu");
				game.Click("OnClickOfferdListButton");
				Open(game, "OfferdList");
				// friendNum counts the pending offers and _currentNum counts the friends.
				// Accepting one offer moves them from 2 and 2 to 1 and 3.
				Assert.Equal("2", game.Text("friendNum"));
				Assert.Equal("2", game.Text("_currentNum"));
				Assert.Equal("/" + App.core.playerVO.friend_max_num, game.Text("_maxNum"));
				OfferdListSceneController scene = EngineLoop.activeScene.GetComponent<OfferdListSceneController>();
				// The second argument picks the answer: 0 here gets the accepted message, and 1
				// below gets the rejected one.
				scene.OnClickOfferdAnswerButton(301, 0);
				Assert.Equal("フレンド申請を許可しました", Confirm(game));
				// The offer count changes only after the dialog is closed, so the test waits for
				// it instead of asserting at once.
				game.RunUntil(() => game.Text("friendNum") == "1");
				Assert.Equal("3", game.Text("_currentNum"));
				scene.OnClickOfferdAnswerButton(302, 1);
				Assert.Equal("フレンド申請を拒否しました", Confirm(game));
				// Rejecting the last offer raises a second dialog for the empty list, and the
				// scene then falls back to FriendMenu.
				Assert.Equal("フレンド申請はありません", Confirm(game));
				Open(game, "FriendMenu");
			}
		}

		[Fact]
		public void Job28FriendDetailWritesToAndRemovesAFriend()
		{
			using (Game game = MainMenu())
			{
				game.Click("OnClickFriendMenuButton");
				Open(game, "FriendMenu");
				game.Click("OnClickFriendListButton");
				Open(game, "FriendList");
				Assert.Equal("2/" + App.core.playerVO.friend_max_num, game.Text("_friendCountText"));
				// The first button named "Friend_…" is taken as a friend row. After the removal
				// below, the same query finds the one friend left.
				EngineLoop.activeScene.GetComponentsInChildren<Button>().First(b => b.name.StartsWith("Friend_")).onClick.Invoke();
				FriendDetail detail = game.WaitForWindow<FriendDetail>();
				string name = detail.userName.text;
				detail.deleteButton.onClick.Invoke();
				game.WaitForWindow<YesNoWindow>();
				// The confirm text contains the name read from the detail window, so it is checked
				// against that name rather than a fixed string.
				Assert.Equal(name + "とのフレンド解除を実行しますか？", game.Text("MessageText"));
				game.Click("YesButton");
				Assert.Equal("フレンドを解除しました", Confirm(game));
				Assert.Equal("1/" + App.core.playerVO.friend_max_num, game.Text("_friendCountText"));

				EngineLoop.activeScene.GetComponentsInChildren<Button>().First(b => b.name.StartsWith("Friend_")).onClick.Invoke();
				detail = game.WaitForWindow<FriendDetail>();
				name = detail.userName.text;
				detail.sendButton.onClick.Invoke();
				Open(game, "InBoxMailSend");
				// The send button of the detail window opens the mail form with that friend
				// already in the recipient field.
				Assert.Equal(name, Named<InputField>(game, "inputToField").text);
			}
		}

		[Fact]
		public void Job29InboxLetterGivesItsAttachmentIsProtectedAndDeleted()
		{
			using (Game game = MainMenu())
			{
				game.Click("OnClickMailButton");
				Open(game, "InBoxMailMenu");
				Assert.Equal(new[] { "討伐のお誘い", "こんにちは", "ログインボーナス", "ようこそ" }, Rows(game, "subject"));
				// Index 2 is the third subject in the list above, the letter that carries an
				// attachment.
				Row(game, 2);
				Open(game, "InBoxMailDetail");
				Assert.Equal("金の札をお届けします。", game.Text("bodyText"));
				game.Click("OnClickReceiveButton");
				Assert.Equal("アイテムを受け取りました", Confirm(game));
				Assert.False(Shown(game, "receiveButton"));

				game.Click("OnClickReturn");
				Open(game, "InBoxMailMenu");
				Row(game, 2);
				Open(game, "InBoxMailDetail");
				// The receive button stays hidden after leaving and reopening the letter, so the
				// received state is kept outside the screen.
				Assert.False(Shown(game, "receiveButton"));
				game.Click("OnClickDeletionLockButton");
				Assert.Equal("保護しました", Confirm(game));
				// Protection is lifted again, so the delete below runs on an unprotected letter.
				game.Click("OnClickDeletionUnLockButton");
				Assert.Equal("保護を解除しました", Confirm(game));
				game.Click("OnClickDeleteButton");
				Assert.Equal("削除しました", Confirm(game));
				Open(game, "InBoxMailMenu");
				// Only the opened letter is gone, and the other three keep their order.
				Assert.Equal(new[] { "討伐のお誘い", "こんにちは", "ようこそ" }, Rows(game, "subject"));
			}
		}

		[Fact]
		public void Job30ReplyIsSentAndShowsInTheOutbox()
		{
			using (Game game = MainMenu())
			{
				game.Click("OnClickMailButton");
				Open(game, "InBoxMailMenu");
				Row(game, 1);
				Open(game, "InBoxMailDetail");
				game.Click("OnClickReplyButton");
				Open(game, "InBoxMailSend");
				// A reply fills the recipient with the sender of row 1 and prefixes the subject
				// with "Re: ".
				Assert.Equal("ゆうき", Named<InputField>(game, "inputToField").text);
				Assert.Equal("Re: こんにちは", Named<InputField>(game, "inputSubjectField").text);
				game.Type("inputBodyField", "また遊ぼう");
				// The scene's only Toggle is switched on. The outbox row then shows the suffix
				// checked at the end of this test.
				EngineLoop.activeScene.GetComponentInChildren<Toggle>().isOn = true;
				game.Click("OnClickSendButton");
				Assert.Equal("送信しました", Confirm(game));
				Open(game, "InBoxMailMenu");
				game.Click("OnClickOutBoxButton");
				Open(game, "OutBoxMailMenu");
				// With a null name, Rows takes the first Text of each row, whatever its name.
				Assert.Equal("Re: こんにちは(重要)", Rows(game, null)[0]);
			}
		}

		[Fact]
		public void Job31SentLetterIsProtectedThenDeleted()
		{
			using (Game game = MainMenu())
			{
				game.Click("OnClickMailButton");
				Open(game, "InBoxMailMenu");
				game.Click("OnClickOutBoxButton");
				Open(game, "OutBoxMailMenu");
				Assert.Equal(new[] { "ありがとう(保護)", "よろしく" }, Rows(game, null));
				Row(game, 1);
				Open(game, "OutBoxMailDetail");
				Assert.Equal("ゆうき", game.Text("To/Text"));
				// An unprotected letter shows only the lock button. Locking swaps the pair, and
				// unlocking swaps them back.
				Assert.True(Shown(game, "DeletionLockButton") && !Shown(game, "DeletionUnLockButton"));
				game.Click("OnClickDeletionLockButton");
				Assert.Equal("保護しました", Confirm(game));
				Assert.True(!Shown(game, "DeletionLockButton") && Shown(game, "DeletionUnLockButton"));
				game.Click("OnClickDeletionUnLockButton");
				Assert.Equal("保護を解除しました", Confirm(game));
				game.Click("OnClickDeleteButton");
				Assert.Equal("削除しました", Confirm(game));
				Open(game, "OutBoxMailMenu");
				// Only the letter that was protected from the start survives the delete.
				Assert.Equal(new[] { "ありがとう(保護)" }, Rows(game, null));
			}
		}

		[Fact]
		public void MailRefusesABlankBodyOrNoRecipientAndDeleteAllSparesLockedLetters()
		{
			using (Game game = MainMenu())
			{
				game.Click("OnClickMailButton");
				Open(game, "InBoxMailMenu");
				game.Click("OnClickSendButton");
				Open(game, "InBoxMailSend");
				game.Type("inputBodyField", "届かない");
				game.Click("OnClickSendButton");
				// A sent mail with a body but no recipient must raise no window. The second of
				// frames gives any dialog time to appear before TopWindow is checked.
				game.Frames(1f);
				Assert.Null(game.TopWindow);
				game.Click("OnClickReturn");
				Open(game, "InBoxMailMenu");
				Row(game, 0);
				Open(game, "InBoxMailDetail");
				game.Click("OnClickReplyButton");
				Open(game, "InBoxMailSend");
				// A body of only spaces and a newline counts as empty and gets the input-required
				// dialog.
				game.Type("inputBodyField", " \n ");
				game.Click("OnClickSendButton");
				Assert.Equal("内容を入力してください", Confirm(game));

				game.Click("OnClickReturn");
				Open(game, "InBoxMailMenu");
				Row(game, 1);
				Open(game, "InBoxMailDetail");
				// Row 1 starts protected. Unlocking it lets the delete-all below remove it.
				game.Click("OnClickDeletionUnLockButton");
				Confirm(game);
				game.Click("OnClickReturn");
				Open(game, "InBoxMailMenu");
				game.Click("OnClickDeleteAllInboxButton");
				game.WaitForWindow<YesNoWindow>();
				game.Click("YesButton");
				// The list is rebuilt after the server call, so the test waits for the row count.
				// The remaining row is the letter whose attachment has not yet been received.
				game.RunUntil(() => Rows(game, "subject").Length == 1);
				Assert.Equal("ログインボーナス", Rows(game, "subject")[0]);

				Row(game, 0);
				Open(game, "InBoxMailDetail");
				// Once its attachment is received, that letter is no longer spared, so the next
				// delete-all empties the box.
				game.Click("OnClickReceiveButton");
				Confirm(game);
				game.Click("OnClickReturn");
				Open(game, "InBoxMailMenu");
				game.Click("OnClickDeleteAllInboxButton");
				game.WaitForWindow<YesNoWindow>();
				game.Click("YesButton");
				// An empty inbox gets a notice and then sends the player back to MainMenu.
				Assert.Equal("書簡は届いていません。", Confirm(game));
				Open(game, "MainMenu");
			}
		}

		[Fact]
		public void Job32QuestRewardIsReceivedThenItsExpIsShown()
		{
			using (Game game = MainMenu())
			{
				// The starting money is kept so that the reward is checked as a difference, for
				// example 1000 becoming 1500.
				int money = App.core.playerVO.money;
				game.Click("OnClickQuestButton");
				Open(game, "Quest");
				// The quest is built locally and shown in the scene's row. reward_money 500 is the
				// amount checked against the player's money below.
				QuestVO quest = new QuestVO { id = 401, npc_code = 101, quest_type = 1, status = 2, title = "鉄鉱石の納品", reward_money = 500, reward_exp = 100, wday_type = -1 };
				QuestListItem row = QuestRow(quest);
				Button receive = row.GetComponentsInChildren<Button>(true).First(b => b.name == "_receiveButton");
				receive.onClick.Invoke();
				// The receive button is disabled as soon as it is clicked, before the server
				// answers.
				Assert.False(receive.interactable);
				Assert.Equal("報酬を受け取りました", Confirm(game));
				Assert.Equal(money + 500, App.core.playerVO.money);
				Open(game, "QuestResultExp");
				game.Click("OnClickCloseButton");
				Open(game, "Quest");
			}
		}

		[Fact]
		public void QuestInCooldownCannotBeTappedAndAnUnachievedOneIsRefused()
		{
			using (Game game = MainMenu())
			{
				int money = App.core.playerVO.money;
				game.Click("OnClickQuestButton");
				Open(game, "Quest");
				// until_next_accept_sec 90 is shown as minutes and seconds, "01:30". The tenth of
				// a second gives the row time to write that text.
				QuestListItem row = QuestRow(new QuestVO { id = 402, npc_code = 101, quest_type = 2, status = 2, title = "妖怪退治", until_next_accept_sec = 90, wday_type = -1 });
				game.Frames(0.1f);
				Assert.False(row.GetComponentsInChildren<Button>(true).First(b => b.name == "_button").interactable);
				Assert.Equal("01:30", row.GetComponentsInChildren<Text>(true).First(t => t.name == "_nextAcceptTimeText").text);
				row.GetComponentsInChildren<Button>(true).First(b => b.name == "_receiveButton").onClick.Invoke();
				Assert.Equal("このクエストはまだ達成していません", Confirm(game));
				// A refused claim leaves the money unchanged.
				Assert.Equal(money, App.core.playerVO.money);
			}
		}

		[Fact]
		public void Job33EnemyCatalogListCountsTheRewardableEntries()
		{
			using (Game game = MainMenu())
			{
				SchoolSceneController.Load();
				Open(game, "School");
				game.Click("OnClickEnemyCatalogButton");
				Open(game, "EnemyCatalogList");
				Assert.Equal("1/3", game.Text("_completeFractionText"));
				Assert.True(Shown(game, "_rewardableTextGO"));
			}
		}

		[Fact]
		public void Job34SoulsAreExchangedForItems()
		{
			using (Game game = MainMenu())
			{
				SchoolSceneController.Load();
				Open(game, "School");
				game.Click("OnClickExchangeButton");
				Open(game, "ExchangeSoulList");
				Row(game, 1);
				Open(game, "ExchangeSoulDetail");
				Assert.Equal("3", game.Text("availableRewardItemNum"));
				// With nothing chosen, trading is off. Five clicks on plus stop at the 3
				// available, and at that limit plus becomes disabled.
				Assert.False(Named<Button>(game, "tradeButton").interactable);
				for (int i = 0; i < 5; i++)
				{
					game.Click("plusButton");
				}
				Assert.Equal("3", game.Text("tradeItemNum"));
				Assert.False(Named<Button>(game, "plusButton").interactable);
				game.Click("tradeButton");
				game.WaitForWindow<YesNoWindow>();
				Assert.Equal("交換を実行しますか？", game.Text("MessageText"));
				game.Click("YesButton");
				Assert.Equal("翡翠を3個交換しました。", Confirm(game));
				Open(game, "ExchangeSoulList");
				Row(game, 1);
				Open(game, "ExchangeSoulDetail");
				// After the trade, the detail shows the new item stock and both the soul count and
				// the available count at 0.
				Assert.Equal("5 / 99", game.Text("haveRewardItemNum"));
				Assert.Equal("0", game.Text("haveSoulGO1/ItemNum"));
				Assert.Equal("0", game.Text("availableRewardItemNum"));
			}
		}

		[Fact]
		public void Job35PurchaseInformationShowsBothBalances()
		{
			using (Game game = MainMenu())
			{
				// The server credits a charged balance of 12345. The screen shows it with a
				// thousands separator, next to the free balance of 500.
				game.server.Pay(1, 12345);
				game.Click("OnClickOtherMenuButton");
				Open(game, "OtherMenu");
				game.Click("OnClickBuyInformationButton");
				Open(game, "BuyInformation");
				Assert.Equal("500", game.Text("_freePointText"));
				Assert.Equal("12,345", game.Text("_chargePointText"));
				game.Click("OnClickReturn");
				Open(game, "OtherMenu");
			}
		}

		[Fact]
		public void Job36BundleCheckShowsEachBossChipThenCompletes()
		{
			using (Game game = new Game())
			{
				game.Click("OnClickDebugLogin");
				game.Type("InputField", "1");
				game.Type("IpAddrInputField", game.server.Url.Substring("http://".Length));
				game.Click("OnClickUserIdLogin");
				game.RunUntil(() => game.Scene == "AssetBundleCheck", 40f);
				game.Click("OnClickCheckBossChip");
				// The progress text can be null before the check starts, so it is tested before
				// StartsWith.
				game.RunUntil(() => game.Text("progress") != null && game.Text("progress").StartsWith("Check complete!"), 40f);
				Assert.Equal("Check complete! boss_chip  5/5", game.Text("progress"));
			}
		}

		[Fact]
		public void Job39SoundIsLoadedThenPlayedIntoTheTestingList()
		{
			using (Game game = new Game())
			{
				// No login is done here: the scene already open holds the sound list row and the
				// playing list used below.
				Transform scene = EngineLoop.activeScene.transform;
				SoundListItem row = scene.Find("SoundListItem").gameObject.GetComponent<SoundListItem>();
				ScrollRect playing = scene.Find("TestPlayingSoundScrollView").gameObject.GetComponent<ScrollRect>();
				row.Initialize(SoundManager.Instance.sePlayer, "se_decide", playing);
				game.Frames(0.1f);
				Button play = row.GetComponentsInChildren<Button>(true).First(b => b.name == "_playButton");
				// Play stays disabled until the sound has been loaded.
				Assert.False(play.interactable);
				row.OnClickLoad();
				game.RunUntil(() => play.interactable);
				row.OnClickPlay();
				game.Frames(0.1f);
				// One play adds exactly one item to the playing list.
				Assert.Single(playing.content.GetComponentsInChildren<TestPlayingSoundListItem>());
			}
		}

		private static T Named<T>(Game game, string name) where T : Component
		{
			// Inactive objects are searched too. First throws when no component has that name.
			return EngineLoop.activeScene.GetComponentsInChildren<T>(true).First(c => c.name == name);
		}

		/// <summary>A quest row of the Quest screen (its list is not in the code) showing QUEST.</summary>
		private static QuestListItem QuestRow(QuestVO quest)
		{
			Transform scene = EngineLoop.activeScene.transform;
			// The scene's existing QuestListItem object is filled directly with the given quest,
			// together with the icon texture holders found in the scene.
			QuestListItem row = scene.Find("QuestListItem").gameObject.GetComponent<QuestListItem>();
			row.UpdateContent(new QuestsListItemVO
			{
				questVO = quest, leftSecFromAPICalled = new UniRx.ReactiveProperty<float>(0f),
				itemIconTextures = scene.Find("ItemIconTextures").gameObject.GetComponent<ItemIconTextures>(),
				equipmentIconTextures = scene.Find("EquipmentIconTextures").gameObject.GetComponent<EquipmentIconTextures>(),
				soulIconTextures = scene.Find("SoulIconTextures").gameObject.GetComponent<SoulIconTextures>(),
			});
			return row;
		}

		/// <summary>Runs until the scene NAME is shown and the scene loader has nothing more to do.</summary>
		private static void Open(Game game, string name)
		{
			System.Reflection.FieldInfo loading = typeof(SceneLoader).GetField("_loading", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			// _loading is private, so it is read by reflection. All three conditions must hold,
			// and the tenth of a second after that lets the new screen finish its first updates.
			game.RunUntil(() => game.Scene == name && SceneLoader.Instance.currentSceneName == name && !(bool)loading.GetValue(SceneLoader.Instance));
			game.Frames(0.1f);
		}

		/// <summary>Closes the confirm window on top and returns its message.</summary>
		private static string Confirm(Game game)
		{
			ConfirmWindow window = game.WaitForWindow<ConfirmWindow>();
			string message = game.Text("MessageText");
			game.Click("CloseButton");
			// The wait compares the window by reference, so a second dialog of the same type can
			// be told apart from the one just closed, as in the offer test.
			game.RunUntil(() => !ReferenceEquals(game.TopWindow, window));
			game.Frames(0.2f);
			return message;
		}

		private static bool Shown(Game game, string name)
		{
			// activeInHierarchy is used, so an object under a hidden parent counts as hidden. The
			// search includes inactive objects.
			return EngineLoop.activeScene.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject.activeInHierarchy;
		}

		/// <summary>The text NAME of each row of the scene's scroll list.</summary>
		private static string[] Rows(Game game, string name)
		{
			Transform content = EngineLoop.activeScene.GetComponentsInChildren<Transform>().First(t => t.name == "Content");
			// Each direct child of Content is one row. First throws when a row has no matching
			// Text.
			return content.Cast<Transform>().Select(row => row.GetComponentsInChildren<Text>().First(t => name == null || t.name == name).text).ToArray();
		}

		/// <summary>Taps row INDEX of the scene's scroll list.</summary>
		private static void Row(Game game, int index)
		{
			Transform content = EngineLoop.activeScene.GetComponentsInChildren<Transform>().First(t => t.name == "Content");
			Transform row = content.GetChild(index);
			// When a row has no "_button" child, the row itself is expected to carry the Button.
			Transform button = row.GetComponentsInChildren<Transform>().FirstOrDefault(t => t.name == "_button") ?? row;
			button.GetComponent<Button>().onClick.Invoke();
		}

		/// <summary>Player 1 logged in by stored uuid, on the main menu.</summary>
		private static Game MainMenu()
		{
			Game game = new Game("uuid-0001");
			game.Click("OnClick");
			game.RunUntil(() => game.Scene == "MainMenu", 40f);
			// Half a second on the main menu lets it settle before the test clicks anything.
			game.Frames(0.5f);
			return game;
		}
	}
}
