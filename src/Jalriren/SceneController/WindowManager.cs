using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	/// <summary>
	/// The stack of open windows. A window opens above a modal backdrop and leaves the stack when it has closed.
	/// The back key closes the top window unless it is locked.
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

		/// <summary>The open windows (opening and closing ones included), bottom first.</summary>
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
		/// The parent of the windows (the WindowCanvas App makes).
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
		/// Opens the window above a modal backdrop. useAnimation: animated opening; isLock: the back key does not close it;
		/// isDisplayReturn: adds a return button that closes it; forceModal: a backdrop of its own even above another window.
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
		/// Back key: closes the top window unless it is locked; true when it closed one.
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
		/// Closes every open window, top first.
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
		/// Removes a window that finished closing, and its backdrop (from WindowBase.Dispose).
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
			// A window left above without a backdrop of its own takes this one over.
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
		/// Drops windows that were destroyed.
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
