/*
 * A modal window that lists, one per line, the active abilities that could not be set after
 * composing. It optionally shows a secret book notice, for which it grows the window's height. Yes
 * closes the window and runs the supplied callback, and No only closes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	public class ComposeConfirmWindow : WindowBase
	{
		/// <summary>
		/// Window height applied only when the secret book notice is shown; the width is kept.
		/// </summary>
		const float SECRET_BOOK_CONFIRM_HEIGHT = 570.0f;

		public void Initialize(List<string> cannotEquipAbilityNames, bool isUseBook, int secretBookNum, Action onClickYes)
		{
			_cannotEquipAbilityNames.text = string.Empty;
			// count is 1-based so the newline goes between names but not after the last, e.g.
			// ["A","B"] gives "A\nB" and an empty list leaves the text empty.
			var count = 1;
			foreach (var name in cannotEquipAbilityNames) {
				_cannotEquipAbilityNames.text += name;
				if (count != cannotEquipAbilityNames.Count) {
					_cannotEquipAbilityNames.text += "\n";
				}
				count++;
			}
			if (isUseBook) {
				(transform as RectTransform).sizeDelta = new Vector2 ((transform as RectTransform).sizeDelta.x, SECRET_BOOK_CONFIRM_HEIGHT);
				_useSecretBookNumText.text = "※式姫合体の秘伝書を1個使用します\n\n所持数: " + secretBookNum;
				_useSecretBookNumText.enabled = true;
			} else {
				_useSecretBookNumText.enabled = false;
			}

			// The window closes before the callback runs; listeners are added on each call to
			// Initialize.
			_yesButton.onClick.AddListener (() => {
				AnimationClose ();
				onClickYes.Invoke ();
			});
			_noButton.onClick.AddListener (() => AnimationClose ());
		}

		[SerializeField] Button _yesButton;
		[SerializeField] Button _noButton;
		[SerializeField] Text _cannotEquipAbilityNames;
		[SerializeField] Text _useSecretBookNumText;

		/// <summary>
		/// After the base cleanup the window destroys its own GameObject, since each one is
		/// instantiated from a prefab.
		/// </summary>
		protected override void Dispose()
		{
			base.Dispose ();
			Destroy (gameObject);
		}
	}
}
