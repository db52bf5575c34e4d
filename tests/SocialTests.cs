using System.Linq;
using Jalriren.Core;
using Jalriren.SceneController;
using UnityEngine;
using Scenes.FriendMenu.FriendList;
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
				Assert.Equal("2", game.Text("friendNum"));
				Assert.Equal("2", game.Text("_currentNum"));
				Assert.Equal("/" + App.core.playerVO.friend_max_num, game.Text("_maxNum"));
				OfferdListSceneController scene = EngineLoop.activeScene.GetComponent<OfferdListSceneController>();
				scene.OnClickOfferdAnswerButton(301, 0);
				Assert.Equal("フレンド申請を許可しました", Confirm(game));
				game.RunUntil(() => game.Text("friendNum") == "1");
				Assert.Equal("3", game.Text("_currentNum"));
				scene.OnClickOfferdAnswerButton(302, 1);
				Assert.Equal("フレンド申請を拒否しました", Confirm(game));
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
				EngineLoop.activeScene.GetComponentsInChildren<UnityEngine.UI.Button>().First(b => b.name.StartsWith("Friend_")).onClick.Invoke();
				FriendDetail detail = game.WaitForWindow<FriendDetail>();
				string name = detail.userName.text;
				detail.deleteButton.onClick.Invoke();
				game.WaitForWindow<YesNoWindow>();
				Assert.Equal(name + "とのフレンド解除を実行しますか？", game.Text("MessageText"));
				game.Click("YesButton");
				Assert.Equal("フレンドを解除しました", Confirm(game));
				Assert.Equal("1/" + App.core.playerVO.friend_max_num, game.Text("_friendCountText"));

				EngineLoop.activeScene.GetComponentsInChildren<UnityEngine.UI.Button>().First(b => b.name.StartsWith("Friend_")).onClick.Invoke();
				detail = game.WaitForWindow<FriendDetail>();
				name = detail.userName.text;
				detail.sendButton.onClick.Invoke();
				Open(game, "InBoxMailSend");
				Assert.Equal(name, Field(game, "inputToField").text);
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
				Assert.False(Shown(game, "receiveButton"));
				game.Click("OnClickDeletionLockButton");
				Assert.Equal("保護しました", Confirm(game));
				game.Click("OnClickDeletionUnLockButton");
				Assert.Equal("保護を解除しました", Confirm(game));
				game.Click("OnClickDeleteButton");
				Assert.Equal("削除しました", Confirm(game));
				Open(game, "InBoxMailMenu");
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
				Assert.Equal("ゆうき", Field(game, "inputToField").text);
				Assert.Equal("Re: こんにちは", Field(game, "inputSubjectField").text);
				game.Type("inputBodyField", "また遊ぼう");
				EngineLoop.activeScene.GetComponentInChildren<UnityEngine.UI.Toggle>().isOn = true;
				game.Click("OnClickSendButton");
				Assert.Equal("送信しました", Confirm(game));
				Open(game, "InBoxMailMenu");
				game.Click("OnClickOutBoxButton");
				Open(game, "OutBoxMailMenu");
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
				Assert.True(Shown(game, "DeletionLockButton") && !Shown(game, "DeletionUnLockButton"));
				game.Click("OnClickDeletionLockButton");
				Assert.Equal("保護しました", Confirm(game));
				Assert.True(!Shown(game, "DeletionLockButton") && Shown(game, "DeletionUnLockButton"));
				game.Click("OnClickDeletionUnLockButton");
				Assert.Equal("保護を解除しました", Confirm(game));
				game.Click("OnClickDeleteButton");
				Assert.Equal("削除しました", Confirm(game));
				Open(game, "OutBoxMailMenu");
				Assert.Equal(new[] { "ありがとう(保護)" }, Rows(game, null));
			}
		}

		[Fact]
		public void MailRefusesABlankBodyOrNoRecipientAndDeleteAllKeepsLockedLetters()
		{
			using (Game game = MainMenu())
			{
				game.Click("OnClickMailButton");
				Open(game, "InBoxMailMenu");
				game.Click("OnClickSendButton");
				Open(game, "InBoxMailSend");
				game.Type("inputBodyField", "届かない");
				game.Click("OnClickSendButton");
				game.Frames(1f);
				Assert.Null(game.TopWindow);
				game.Click("OnClickReturn");
				Open(game, "InBoxMailMenu");
				Row(game, 0);
				Open(game, "InBoxMailDetail");
				game.Click("OnClickReplyButton");
				Open(game, "InBoxMailSend");
				game.Type("inputBodyField", " \n ");
				game.Click("OnClickSendButton");
				Assert.Equal("内容を入力してください", Confirm(game));

				game.Click("OnClickReturn");
				Open(game, "InBoxMailMenu");
				Row(game, 1);
				Open(game, "InBoxMailDetail");
				game.Click("OnClickDeletionUnLockButton");
				Confirm(game);
				game.Click("OnClickReturn");
				Open(game, "InBoxMailMenu");
				game.Click("OnClickDeleteAllInboxButton");
				game.WaitForWindow<YesNoWindow>();
				game.Click("YesButton");
				game.RunUntil(() => Rows(game, "subject").Length == 1);
				Assert.Equal("ログインボーナス", Rows(game, "subject")[0]);
			}
		}

		private static UnityEngine.UI.InputField Field(Game game, string name)
		{
			return EngineLoop.activeScene.GetComponentsInChildren<UnityEngine.UI.InputField>().First(f => f.name == name);
		}

		/// <summary>Runs until the scene NAME is shown and the scene loader has nothing more to do.</summary>
		private static void Open(Game game, string name)
		{
			System.Reflection.FieldInfo loading = typeof(SceneLoader).GetField("_loading", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			game.RunUntil(() => game.Scene == name && SceneLoader.Instance.currentSceneName == name && !(bool)loading.GetValue(SceneLoader.Instance));
			game.Frames(0.1f);
		}

		/// <summary>Closes the confirm window on top and returns its message.</summary>
		private static string Confirm(Game game)
		{
			game.WaitForWindow<ConfirmWindow>();
			string message = game.Text("MessageText");
			game.Click("CloseButton");
			game.RunUntil(() => !(game.TopWindow is ConfirmWindow));
			game.Frames(0.2f);
			return message;
		}

		private static bool Shown(Game game, string name)
		{
			return EngineLoop.activeScene.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject.activeInHierarchy;
		}

		/// <summary>The text NAME of each row of the scene's scroll list.</summary>
		private static string[] Rows(Game game, string name)
		{
			Transform content = EngineLoop.activeScene.GetComponentsInChildren<Transform>().First(t => t.name == "Content");
			return content.Cast<Transform>().Select(row => row.GetComponentsInChildren<UnityEngine.UI.Text>().First(t => name == null || t.name == name).text).ToArray();
		}

		/// <summary>Taps row INDEX of the scene's scroll list.</summary>
		private static void Row(Game game, int index)
		{
			Transform content = EngineLoop.activeScene.GetComponentsInChildren<Transform>().First(t => t.name == "Content");
			content.GetChild(index).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		}

		private static Game MainMenu()
		{
			Game game = new Game("uuid-0001");
			game.Click("OnClick");
			game.RunUntil(() => game.Scene == "MainMenu", 40f);
			game.Frames(0.5f);
			return game;
		}

		private static string Dump(Transform t, string indent)
		{
			UnityEngine.UI.Text text = t.GetComponent<UnityEngine.UI.Text>();
			string s = indent + t.name + (t.gameObject.activeSelf ? "" : " (off)") + (text != null ? " = " + text.text : "") + "\n";
			foreach (Transform c in t)
			{
				s += Dump(c, indent + "  ");
			}
			return s;
		}
	}
}
