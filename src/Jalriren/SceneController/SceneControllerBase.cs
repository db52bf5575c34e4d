using System;
using System.Collections.Generic;
using Jalriren.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	/// <summary>
	/// すべての画面の基底。SceneLoader が読み込み・アセット読み込み・BGM・表示種別の適用のあと Enter() を呼び、
	/// 次の画面へ移る前に Quit() を呼ぶ。インスタンスは ClearCachedScenes までキャッシュされ、表示のたびに
	/// OnEnable / OnDisable が呼ばれる。
	/// </summary>
	public class SceneControllerBase : MonoBehaviour
	{
		/// <summary>
		/// Main：オーバーレイ付きのメニュー画面、Fullscreen：オーバーレイなし、Battle：戦闘画面、Title：タイトル
		/// </summary>
		public enum DisplayType
		{
			Main,
			Fullscreen,
			Battle,
			Title
		}

		/// <summary>BGM なし（鳴っている曲を止める）</summary>
		protected const string bgmNone = "__bgm_none__";
		/// <summary>鳴っている曲をそのまま続ける</summary>
		protected const string bgmContinued = "__bgm_continued__";
		/// <summary>メニュー画面の通常の BGM</summary>
		protected const string bgmDefault = "mainmenu";

		public virtual DisplayType displayType
		{
			get { return DisplayType.Main; }
		}

		/// <summary>
		/// シーン名。既定では Unity のシーン名（シーンのルートオブジェクトの名前）
		/// </summary>
		public virtual string sceneName
		{
			get { return gameObject.name; }
		}

		string _bgmName = bgmDefault;

		public virtual string bgmName
		{
			get { return _bgmName; }
			protected set { _bgmName = value; }
		}

		public virtual string explainText
		{
			get { return string.Empty; }
		}

		/// <summary>アセット読み込みの段で呼ばれ、BGM の準備をする（シーンのアセットが読み込まれた後）</summary>
		protected Action _onLoadBGM;

		/// <summary>読み込むアセットバンドル名。読み込み前のコールバックで詰める</summary>
		public List<string> loadAssetBundleNameList { get; set; }

		/// <summary>読み込んだアセット（バンドル名 → アセット）</summary>
		public Dictionary<string, UnityEngine.Object> assetBundleNameToAssetMap = new Dictionary<string, UnityEngine.Object>();

		public GameObject rootGO;
		public GameObject mainGO;
		public GameObject mainContentGO;
		public GameObject returnButtonGO;
		public Text headerText;

		protected SceneTransition transition;

		/// <summary>戻るボタンの既定の動作</summary>
		public Action onReturnButtonClickDefault;
		/// <summary>呼び出し側が読み込み後に差し替える戻るボタンの動作。null でなければこちらが優先</summary>
		public Action onReturnButtonClick;

		public event Action onBeforeEnter;
		public event Action onEnterComplete;
		public virtual event Action onBeforeQuit;
		public virtual event Action onQuitComplete;

		/// <summary>SceneLoader が設定する：遷移アニメーションを使うか</summary>
		internal bool useAnimation = true;

		bool _disposed;

		public SceneControllerBase()
		{
			loadAssetBundleNameList = new List<string>();
		}

		public T FindAsset<T>(string path) where T : UnityEngine.Object
		{
			UnityEngine.Object asset;
			if (path == null || !assetBundleNameToAssetMap.TryGetValue(path, out asset))
			{
				return null;
			}
			return asset as T;
		}

		public void ClearEventOnEnterComplete()
		{
			onEnterComplete = null;
		}

		protected void CallOnBeforeEnter()
		{
			if (onBeforeEnter != null)
			{
				onBeforeEnter();
			}
		}

		protected void CallOnEnterComplete()
		{
			if (onEnterComplete != null)
			{
				onEnterComplete();
			}
		}

		protected void CallOnBeforeQuit()
		{
			if (onBeforeQuit != null)
			{
				onBeforeQuit();
			}
		}

		protected void CallOnQuitComplete()
		{
			if (onQuitComplete != null)
			{
				onQuitComplete();
			}
		}

		protected virtual void OnEnterCompleteLocal()
		{
		}

		protected virtual void OnQuitCompleteLocal()
		{
		}

		/// <summary>
		/// onBeforeEnter → 入場の遷移 → OnEnterCompleteLocal → onEnterComplete
		/// </summary>
		public virtual void Enter()
		{
			_disposed = false;
			CallOnBeforeEnter();
			EnsureTransition();
			transition.Enter(useAnimation, () =>
			{
				OnEnterCompleteLocal();
				CallOnEnterComplete();
			});
		}

		/// <summary>
		/// onBeforeQuit → 退場の遷移 → onQuitComplete → OnQuitCompleteLocal
		/// </summary>
		public virtual void Quit()
		{
			CallOnBeforeQuit();
			EnsureTransition();
			transition.Quit(useAnimation, () =>
			{
				CallOnQuitComplete();
				OnQuitCompleteLocal();
			});
		}

		/// <summary>
		/// 読み込んだアセットを手放す。二度呼んでもよい
		/// </summary>
		public virtual void Dispose()
		{
			if (_disposed)
			{
				return;
			}
			_disposed = true;
			assetBundleNameToAssetMap.Clear();
			loadAssetBundleNameList.Clear();
		}

		/// <summary>
		/// BGM の段：_onLoadBGM を呼び、bgmName に応じて BGM を鳴らす・止める・続ける
		/// </summary>
		internal void StartBGM()
		{
			if (_onLoadBGM != null)
			{
				_onLoadBGM();
			}
			string name = bgmName;
			if (name == bgmContinued || SoundManager.Instance == null)
			{
				return;
			}
			if (name == bgmNone || string.IsNullOrEmpty(name))
			{
				SoundManager.Instance.bgmPlayer.StopAll();
			}
			else
			{
				SoundManager.Instance.PlayBGM(name);
			}
		}

		/// <summary>
		/// 戻るボタン：差し替えの動作があればそれを、なければ既定の動作を行う
		/// </summary>
		public void OnClickReturn()
		{
			if (onReturnButtonClick != null)
			{
				onReturnButtonClick();
			}
			else if (onReturnButtonClickDefault != null)
			{
				onReturnButtonClickDefault();
			}
		}

		/// <summary>
		/// 遷移のコンポーネントを用意する（base.Awake を呼ばない画面でも Enter / Quit できるように）
		/// </summary>
		void EnsureTransition()
		{
			if (transition == null)
			{
				transition = GetComponent<SceneTransition>() ?? gameObject.AddComponent<SceneTransition>();
			}
		}

		protected virtual void Awake()
		{
			EnsureTransition();
			if (rootGO == null)
			{
				rootGO = gameObject;
			}
			if (returnButtonGO != null)
			{
				var button = returnButtonGO.GetComponent<Button>();
				if (button != null)
				{
					button.onClick.AddListener(OnClickReturn);
				}
			}
		}

		protected virtual void Start()
		{
		}

		protected virtual void Update()
		{
		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void OnDisable()
		{
		}

		/// <summary>
		/// 中断・再開の共通処理
		/// </summary>
		protected virtual void OnApplicationPause(bool pauseStatus)
		{
			PauseSounds(pauseStatus);
		}

		/// <summary>
		/// 共通処理のあと、再開時（pauseStatus == false）に onResume を呼ぶ
		/// </summary>
		protected void OnApplicationPause(bool pauseStatus, Action onResume)
		{
			PauseSounds(pauseStatus);
			if (!pauseStatus && onResume != null)
			{
				onResume();
			}
		}

		/// <summary>
		/// 中断中はサウンドを止め、再開で戻す
		/// </summary>
		void PauseSounds(bool pauseStatus)
		{
			if (SoundManager.Instance == null)
			{
				return;
			}
			if (pauseStatus)
			{
				SoundManager.Instance.bgmPlayer.PauseAll();
				SoundManager.Instance.sePlayer.PauseAll();
			}
			else
			{
				SoundManager.Instance.bgmPlayer.UnPauseAll();
				SoundManager.Instance.sePlayer.UnPauseAll();
			}
		}
	}
}
