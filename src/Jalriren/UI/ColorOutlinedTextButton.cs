/*
 * Colours a Button's label outline by its interactable state, checking the state every frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.UI
{
	/// <summary>
	/// A Button whose label outline follows its interactable state.
	/// </summary>
	public class ColorOutlinedTextButton : Button
	{
		[SerializeField]
		private Outline _labelOutline;
		[SerializeField]
		private Color _enabledOutlineColor = new Color(0.4f, 0.2f, 0f, 1f);
		[SerializeField]
		private Color _disabledOutlineColor = new Color(0.3f, 0.3f, 0.3f, 1f);

		private bool _shownInteractable;
		private bool _shown;

		private void Update()
		{
			// _shown makes the first frame paint; after that the outline is rewritten only when
			// interactable differs from the last value painted.
			if (_shown && _shownInteractable == interactable)
			{
				return;
			}
			_shown = true;
			_shownInteractable = interactable;
			if (_labelOutline != null)
			{
				_labelOutline.effectColor = interactable ? _enabledOutlineColor : _disabledOutlineColor;
			}
		}
	}
}
