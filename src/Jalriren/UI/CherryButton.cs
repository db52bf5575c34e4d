using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.UI
{
	/// <summary>
	/// A decorated button: the cherry blossom decoration shows only while it can be pressed.
	/// </summary>
	[RequireComponent(typeof(Button))]
	public class CherryButton : MonoBehaviour
	{
		[SerializeField]
		private GameObject _cherryEffect;
		[SerializeField]
		private Image _background;

		public void SetInterActive(bool interactable)
		{
			GetComponent<Button>().interactable = interactable;
			_cherryEffect.SetActive(interactable);
			_background.color = interactable ? Color.white : Color.gray;
		}
	}
}
