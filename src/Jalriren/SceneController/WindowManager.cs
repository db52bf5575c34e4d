using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	/// <summary>
	/// 開いているウィンドウのスタック。ウィンドウは暗幕（モーダル背景）の上に開き、閉じ終わると外れる。
	/// 戻るキーは一番上のロックされていないウィンドウを閉じる。
	/// </summary>
	public static class WindowManager
	{
		class Entry
		{
			public WindowBase window;
			public GameObject modal;
		}

		static readonly List<Entry> _stack = new List<Entry>();
		static Transform _root;

		/// <summary>開いている（開閉中を含む）ウィンドウ、下から順に</summary>
		public static IList<WindowBase> windows
		{
			get
			{
				Prune();
				return _stack.Select(e => e.window).ToList();
			}
		}

		public static WindowBase topWindow
		{
			get
			{
				Prune();
				return _stack.Count == 0 ? null : _stack[_stack.Count - 1].window;
			}
		}

		/// <summary>
		/// ウィンドウを置く親（App が作る WindowCanvas）
		/// </summary>
		public static void Initialize(Transform root)
		{
			_root = root;
		}

		static Transform root
		{
			get
			{
				if (_root == null)
				{
					var go = new GameObject("WindowCanvas");
					Object.DontDestroyOnLoad(go);
					_root = go.transform;
				}
				return _root;
			}
		}

		/// <summary>
		/// 暗幕の上にウィンドウを開く。useAnimation：開くアニメーション、isLock：戻るキーで閉じない、
		/// isDisplayReturn：閉じるための戻るボタンを付ける、forceModal：他のウィンドウの上でも暗幕を重ねる
		/// </summary>
		public static void OpenWithModal(WindowBase window, bool useAnimation = true, bool isLock = false, bool isDisplayReturn = false, bool forceModal = false)
		{
			if (window == null)
			{
				Debug.LogWarning("[WindowManager] OpenWithModal: window is null");
				return;
			}
			Prune();
			if (_stack.Any(e => e.window == window))
			{
				return;
			}
			var entry = new Entry { window = window };
			if (_stack.Count == 0 || forceModal)
			{
				entry.modal = new GameObject("ModalBackground");
				entry.modal.transform.SetParent(root, false);
				entry.modal.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.5f);
			}
			window.transform.SetParent(root, false);
			window.transform.SetAsLastSibling();
			window.isLock = isLock;
			if (isDisplayReturn)
			{
				var returnButton = new GameObject("ReturnButton");
				returnButton.transform.SetParent(window.transform, false);
				returnButton.AddComponent<Image>();
				returnButton.AddComponent<Button>().onClick.AddListener(() => Close(window, useAnimation));
			}
			_stack.Add(entry);
			if (useAnimation)
			{
				window.AnimationOpen();
			}
			else
			{
				window.Open();
			}
		}

		static void Close(WindowBase window, bool useAnimation)
		{
			if (useAnimation)
			{
				window.AnimationClose();
			}
			else
			{
				window.Close();
			}
		}

		/// <summary>
		/// 戻るキー：一番上のロックされていないウィンドウを閉じる。閉じたら true
		/// </summary>
		public static bool OnBackKey()
		{
			var top = topWindow;
			if (top == null || top.isLock || top.mode != WindowBase.Mode.Opened)
			{
				return false;
			}
			top.AnimationClose();
			return true;
		}

		/// <summary>
		/// 開いているウィンドウをすべて上から閉じる
		/// </summary>
		public static void CloseAllWindow()
		{
			Prune();
			foreach (var entry in Enumerable.Reverse(_stack.ToList()))
			{
				if (entry.window.mode == WindowBase.Mode.Closed)
				{
					Remove(entry.window);
				}
				else
				{
					entry.window.Close();
				}
			}
		}

		/// <summary>
		/// 閉じ終わったウィンドウを外し、その暗幕を消す（WindowBase.Dispose から）
		/// </summary>
		internal static void Remove(WindowBase window)
		{
			var entry = _stack.FirstOrDefault(e => ReferenceEquals(e.window, window));
			if (entry == null)
			{
				return;
			}
			int index = _stack.IndexOf(entry);
			_stack.Remove(entry);
			if (entry.modal == null)
			{
				return;
			}
			// 上に暗幕のないウィンドウが残っていれば、暗幕はそのウィンドウに引き継ぐ
			if (index < _stack.Count && _stack[index].modal == null)
			{
				_stack[index].modal = entry.modal;
			}
			else
			{
				Object.Destroy(entry.modal);
			}
		}

		/// <summary>
		/// 破棄されたウィンドウを外す
		/// </summary>
		static void Prune()
		{
			foreach (var entry in _stack.Where(e => e.window == null).ToList())
			{
				Remove(entry.window);
			}
		}
	}
}
