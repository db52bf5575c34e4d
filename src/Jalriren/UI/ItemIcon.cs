/*
 * Sets the icon texture from a path and the background from a rarity through the texture holder.
 * The ItemVO overload passes on its icon_path and rarity.
 */
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.UI
{
	/// <summary>
	/// An item icon on its rarity background.
	/// </summary>
	public class ItemIcon : MonoBehaviour
	{
		[SerializeField]
		private RawImage _icon;
		[SerializeField]
		private RawImage _background;

		public void SetItemIcon(ItemVO itemVO, ItemIconTextures textures)
		{
			SetItemIcon(itemVO.icon_path, itemVO.rarity, textures);
		}

		/// <summary>
		/// Souls pass rarity 0 (common background).
		/// </summary>
		public void SetItemIcon(string iconPath, int rarity, ItemIconTextures textures)
		{
			_icon.texture = textures.GetIconTexture(iconPath);
			// When the lookup finds no texture the icon is hidden, so only the background shows.
			_icon.enabled = _icon.texture != null;
			_background.texture = textures.GetBgTexture(rarity);
		}

		public void SetEquipmentIcon(string iconPath, int rarity, EquipmentIconTextures textures)
		{
			_icon.texture = textures.GetIconTexture(iconPath);
			_icon.enabled = _icon.texture != null;
			_background.texture = textures.GetBgTexture(rarity);
		}
	}
}
