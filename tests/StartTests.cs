/*
 * Drives the game from the title screen through login: a stored uuid, a fresh player who declines
 * transfer, transfer-code entry, and debug login by id. Each test builds its own Game in a using
 * block. It taps buttons by name and waits with RunUntil for a scene or window before asserting,
 * so every step relies on the previous one having settled.
 */
using System.IO;
using Jalriren.Core;
using Jalriren.SceneController;
using UnityEngine;
using Xunit;

namespace Jalriren.Tests
{
	/// <summary>
	/// Job 1 and 2: title, terms, transfer code, login and asset download, to the tutorial or the main menu.
	/// </summary>
	public class StartTests
	{
		[Fact]
		public void StoredUuidLogsInAndReachesTheMainMenuWithTheServersBadges()
		{
			using (Game game = new Game("uuid-0001"))
			{
				Assert.Equal("1.0.0(0)", game.Text("clientVersion"));
				game.Click("OnClick");
				// Login runs through asset loading, so this wait gets a longer limit than the
				// window waits.
				game.RunUntil(() => game.Scene == "MainMenu", 40f);
				game.Frames(1f);
				// The badge counts come from the server's data: 3 for mail and 2 for friends.
				Assert.Equal("3", game.Text("MailButton/Badge/Value"));
				Assert.Equal("2", game.Text("FriendMenuButton/Badge/Value"));
			}
		}

		[Fact]
		public void WithoutUuidTheTermsThenNoCreatesAPlayerWhoStartsTheTutorial()
		{
			using (Game game = new Game())
			{
				game.Click("OnClick");
				game.WaitForWindow<TermsWindow>();
				game.Click("OnClickAgreeButton");
				game.WaitForWindow<YesNoWindow>();
				// The message text is split on the newline, and only its first line is compared.
				Assert.Equal("引き継ぎを行ってからゲームを開始しますか？", game.Text("MessageText").Split('\n')[0]);
				game.Click("NoButton");
				// The wait needs both the uuid and the player object, so is_tutorial is never read
				// from a null playerVO.
				game.RunUntil(() => LoginID.Instance.uuid != string.Empty && App.core.playerVO != null, 30f);
				Assert.True(App.core.playerVO.is_tutorial);
				// The new uuid must also be written into LoginID.json under the persistent data
				// path.
				Assert.Contains(LoginID.Instance.uuid, File.ReadAllText(Path.Combine(Application.persistentDataPath, "LoginID.json")));
				game.RunUntil(() => game.Scene == "AssetBundleFirstDownload", 30f);
			}
		}

		[Fact]
		public void TransferCodesAreRefusedWithTheirMessageUntilAValidOneIsSaved()
		{
			using (Game game = new Game())
			{
				Submit(game, "WRONG999", "nope");
				Assert.Equal("引き継ぎコード、もしくは引き継ぎパスワードが違います。", game.Text("MessageText"));
				Submit(game, "USED0001", "pass0001");
				Assert.Equal("この引き継ぎコードは既に使用されています。", game.Text("MessageText"));
				// A refused code leaves the stored code unset; the ?? treats null the same as
				// empty.
				Assert.Equal(string.Empty, InputTransferCode.Instance.code ?? string.Empty);

				Submit(game, "ABCD1234", "pass1234");
				Assert.StartsWith("引き継ぎコードを受け付けました", game.Text("MessageText"));
				game.Click("CloseButton");
				// The valid code is only expected after its confirmation is closed, so the test
				// waits for it instead of checking at once.
				game.RunUntil(() => InputTransferCode.Instance.code == "ABCD1234");
			}
		}

		/// <summary>Tap, agree to the terms, answer yes to the transfer question, enter the code: the answer's window.</summary>
		private static void Submit(Game game, string code, string password)
		{
			// A confirmation left by the previous Submit is closed first, and waiting for no top
			// window keeps the next tap from landing on it.
			if (game.TopWindow is ConfirmWindow)
			{
				game.Click("CloseButton");
				game.RunUntil(() => game.TopWindow == null);
			}
			game.Click("OnClick");
			game.WaitForWindow<TermsWindow>();
			game.Click("OnClickAgreeButton");
			game.WaitForWindow<YesNoWindow>();
			game.Click("YesButton");
			game.WaitForWindow<TransferCodeWindow>();
			game.Type("TransferCodeInputField", code);
			game.Type("TransferPasswordInputField", password);
			game.Click("YesButton");
			game.WaitForWindow<ConfirmWindow>();
		}

		[Fact]
		public void DebugLoginByIdGoesThroughTheBundleCheckToTheMainMenu()
		{
			using (Game game = new Game())
			{
				game.Click("OnClickDebugLogin");
				game.Type("InputField", "1");
				game.Type("IpAddrInputField", game.server.Url.Substring("http://".Length));
				game.Click("OnClickUserIdLogin");
				game.RunUntil(() => game.Scene == "AssetBundleCheck", 40f);
				Assert.Equal(1, App.core.playerVO.id);
				// Leaving the bundle check must still reach the main menu.
				game.Click("OnClickExitButton");
				game.RunUntil(() => game.Scene == "MainMenu", 20f);
			}
		}
	}
}
