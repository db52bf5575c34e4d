/*
 * Runs the title screen: it shows the version, plays and skips the logo splash, and starts the
 * first-tap flow. A tap with no stored uuid opens the terms window. Agreeing there leads to a
 * dialog that asks whether to enter a transfer code. Every path ends in PlayerCreateOrLogin, which
 * fetches the server access point and then either creates a player or logs in with the stored
 * uuid.
 */
using System.Collections;
using Jalriren.Core;
using Scenes.Development;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	public class TapStartSceneController : SceneControllerBase
	{
		[SerializeField] Text clientVersion = null;
		[SerializeField] Button debugStartButton;
		[SerializeField] TermsWindow _termsWindow;
		[SerializeField] TransferCodeWindow _transferCodeWindow;

		bool _isClicked;

		public override event System.Action onBeforeQuit;
		public override event System.Action onQuitComplete;
		public override string sceneName { get { return "TapStart"; } }

		public override string bgmName { get { return bgmNone; } }

		public override DisplayType displayType
		{
			get { return DisplayType.Title; }
		}


		public static void Load()
		{
			// Clears the scene cache while the screen is black, and fades back in only after the
			// loader reports the TapStart controller.
			SceneLoader.Instance.blackOutInLayer.BlackOut(() =>
			{
				App.sceneLoader.ClearCachedScenes();
				App.sceneLoader.LoadSceneAsync("TapStart", null, (SceneControllerBase c) =>
				{
					SceneLoader.Instance.blackOutInLayer.BlackIn(null);

				}, false);
			});
		}


		protected override void Start()
		{
			if (App.Instance.IsDevelopmentBuild)
			{
				debugStartButton.gameObject.SetActive(true);
			}

			SceneLoader.Instance.QuitOverlay();

			var versionChecker = GetComponent<VersionChecker>();
			// Resets the tap guard each time the scene starts.
			_isClicked = false;

			// Shows the version followed by the build number in parentheses.
			clientVersion.text = versionChecker.GetVersion() + "(" + versionChecker.GetBuildNumber() + ")";
		}


		public override void Quit()
		{
			// onBeforeQuit is invoked only if subscribers exist.
			if (onBeforeQuit != null)
			{
				onBeforeQuit();
			}

			onQuitComplete();

			// Restores the child visibility for the next visit: the debug login is hidden, and the
			// panel, logo and skip button are shown.
			gameObject.transform.Find("DebugLogin").gameObject.SetActive(false);
			gameObject.transform.Find("Panel").gameObject.SetActive(true);
			gameObject.transform.Find("Logo").gameObject.SetActive(true);
			gameObject.transform.Find("SkipButton").gameObject.SetActive(true);

			transition.Quit(true);
		}


		protected override void Update()
		{
			base.Update();

			// The Logo object is looked up every frame. A normalizedTime of 1.0 or more means the
			// first pass of the splash clip has finished.
			var animator = gameObject.FindDeep("Logo", true).GetComponent<Animator>();
			if (animator != null)
			{
				if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
				{
					StopSplashAnimation();

					var button = GameObject.Find("SkipButton");
					if (button != null)
					{
						button.SetActive(false);
					}
				}
			}
		}


		public void OnClickDebugLogin()
		{
			StopSplashAnimation();

			gameObject.FindDeep("Panel", false).SetActive(false);

			var debugLogin = gameObject.FindDeep("DebugLogin", true).GetComponent<DebugLogin>();
			debugLogin.gameObject.SetActive(true);
		}


		public void OnClick()
		{
			// StopDoubleClick holds the flag for one frame, so only the first tap of that frame
			// starts the flow.
			if (_isClicked)
			{
				return;
			}

			StartCoroutine(StopDoubleClick());

			// An empty uuid means no player is stored on this device, so the terms must be
			// accepted first.
			if (string.IsNullOrEmpty(LoginID.Instance.uuid))
			{
				var termsWindow = Instantiate(_termsWindow.gameObject).GetComponent<TermsWindow>();
				// Agreeing to the terms leads to the transfer-code question.
				termsWindow.onClickAgree = OpenInputCodeDialog;
				WindowManager.OpenWithModal(termsWindow, true);

			}
			else
			{
				PlayerCreateOrLogin();
			}
		}

		IEnumerator StopDoubleClick()
		{
			_isClicked = true;
			yield return null;
			_isClicked = false;
		}


		public void OnClickInformation()
		{
			App.webView.Show(ServerConfig.Instance.siteHost + "/informations", "お知らせ");
		}


		void OpenInputCodeDialog()
		{
			// Choosing yes fetches the access point and opens the transfer code window, which
			// calls PlayerCreateOrLogin when it completes. Choosing no calls PlayerCreateOrLogin
			// directly.
			var window = YesNoWindow.Build("お知らせ", "引き継ぎを行ってからゲームを開始しますか？\n\n※引き継ぎコードを所持していない、もしくは使用済の方は「いいえ」を押して下さい。", delegate
			{
				var versionChecker = GetComponent<VersionChecker>();
				ServerConfig.Instance.GetAccessPoint(versionChecker.GetVersion(), versionChecker.GetBuildNumber(), delegate (string url)
				{
					var dialog = Instantiate(_transferCodeWindow).GetComponent<TransferCodeWindow>();
					dialog.onComplete = PlayerCreateOrLogin;
					WindowManager.OpenWithModal(dialog, true);
				});

			}, PlayerCreateOrLogin, "はい", "いいえ", true);

			WindowManager.OpenWithModal(window, true);
		}


		void PlayerCreateOrLogin()
		{
			var versionChecker = GetComponent<VersionChecker>();
			ServerConfig.Instance.GetAccessPoint(versionChecker.GetVersion(), versionChecker.GetBuildNumber(), delegate (string url)
			{
				// The uuid is read again inside the callback, after the access point has been
				// fetched.
				if (string.IsNullOrEmpty(LoginID.Instance.uuid) == true)
				{
					Debug.Log("uuid not found, start to create player");
					App.Instance.CreatePlayer(url);
				}
				else
				{
					Debug.Log("uuid found, start to login");
					App.Instance.UuidLoginStart(url, () =>
					{
						// Once login succeeds, this sends the conversion data, hides the start
						// panel and completes initialization with the fetched url.
						App.Instance.metaps.LoginConversionData();

						gameObject.FindDeep("Panel", false).SetActive(false);
						App.Instance.OnInitializeComplete(url, false);
					});
				}
			});
		}


		public void OnClickSkipSplash()
		{
			StopSplashAnimation();

			var button = GameObject.Find("SkipButton");
			if (button != null)
			{
				button.SetActive(false);
			}
		}


		void StopSplashAnimation()
		{
			// GameObject.Find returns only active objects, so once the logo has been deactivated
			// here, later calls return early.
			var go = GameObject.Find("Logo");
			if (go == null)
			{
				return;
			}

			var animator = go.GetComponent<Animator>();
			if (animator != null)
			{
				animator.Stop();
				animator.gameObject.SetActive(false);
			}
		}
	}
}
