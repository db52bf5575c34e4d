using System;
using System.Collections.Generic;
using Jalriren.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	/// <summary>
	/// Base of every screen. SceneLoader calls Enter() after loading, the assets, the BGM and the display type,
	/// and Quit() before the next screen. Instances stay cached until ClearCachedScenes, so each time one is shown again
	/// it gets OnEnable / OnDisable.
	/// </summary>
	public class SceneControllerBase : MonoBehaviour
	{
		/// <summary>
		/// Main: menu screen with the overlay; Fullscreen: no overlay; Battle: battle screen; Title: the title.
		/// </summary>
		public enum DisplayType
		{
			Main,
			Fullscreen,
			Battle,
			Title
		}

		/// <summary>No BGM in this scene: the music stops.</summary>
		protected const string bgmNone = "__bgm_none__";
		/// <summary>Whatever is playing goes on.</summary>
		protected const string bgmContinued = "__bgm_continued__";
		/// <summary>The usual BGM of the menu screens.</summary>
		protected const string bgmDefault = "mainmenu";

		public virtual DisplayType displayType
		{
			get { return DisplayType.Main; }
		}

		/// <summary>
		/// Scene name; by default the Unity scene's name (the name of the scene's root object).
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

		/// <summary>Called by the loader's BGM step, once the scene's assets are in.</summary>
		protected Action _onLoadBGM;

		/// <summary>Bundle names to load, filled by the loader's first callback.</summary>
		public List<string> loadAssetBundleNameList { get; set; }

		/// <summary>Loaded assets by bundle name.</summary>
		public Dictionary<string, UnityEngine.Object> assetBundleNameToAssetMap = new Dictionary<string, UnityEngine.Object>();

		public GameObject rootGO;
		public GameObject mainGO;
		public GameObject mainContentGO;
		public GameObject returnButtonGO;
		public Text headerText;

		protected SceneTransition transition;

		/// <summary>The return button's default action.</summary>
		public Action onReturnButtonClickDefault;
		/// <summary>A caller's return action, set after loading; when not null it wins over the default.</summary>
		public Action onReturnButtonClick;

		public event Action onBeforeEnter;
		public event Action onEnterComplete;
		public virtual event Action onBeforeQuit;
		public virtual event Action onQuitComplete;

		/// <summary>Set by SceneLoader: whether the transitions animate.</summary>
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
		/// onBeforeEnter, enter transition, OnEnterCompleteLocal, onEnterComplete.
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
		/// onBeforeQuit, leave transition, onQuitComplete, OnQuitCompleteLocal.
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
		/// Releases what the scene loaded; safe to call twice.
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
		/// The BGM step: calls _onLoadBGM, then plays, stops or keeps the BGM as bgmName says.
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
		/// Return button: runs the caller's action when set, else the default.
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
		/// Makes the transition component (so that screens skipping base.Awake can still Enter / Quit).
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
		/// Common pause and resume handling.
		/// </summary>
		protected virtual void OnApplicationPause(bool pauseStatus)
		{
			PauseSounds(pauseStatus);
		}

		/// <summary>
		/// The common handling, then onResume on resume (pauseStatus == false).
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
		/// Pauses the sounds while the app is paused and resumes them after.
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
