/*
 * Modal window that shows the claimed soul's icon and name. Closing it animates the window away
 * and reloads the enemy catalog list, and its Dispose also destroys the window's GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.SceneController;
using Jalriren.Util;

namespace Scenes.School.EnemyCatalog
{
	/// <summary>
	/// Enemy catalog reward window
	/// </summary>
	public class EnemyCatalogRewardWindow : WindowBase
	{
		#region SerializeField
		[SerializeField]
		RawImage _soulIconImage;
		[SerializeField]
		Text _soulNameText;
		#endregion

		#region public method

		public void SetData(Texture2D soulIconImage, string soulNameText)
		{
			this._soulIconImage.texture = soulIconImage;
			this._soulNameText.text = soulNameText;
		}

		#endregion
		#region callback method

		public void OnClickCloseButton()
		{
			AnimationClose ();
			// Load fetches the entries again through the proxy, so the list reflects the claim.
			Jalriren.SceneController.EnemyCatalogListSceneController.Load ();
		}
		#endregion
		#region
		protected override void Dispose ()
		{
			base.Dispose ();
			GameObject.Destroy (this.gameObject);
		}
		#endregion

	}
}
