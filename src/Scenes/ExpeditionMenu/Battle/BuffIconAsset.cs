/*
 * Looks up buff and debuff icon textures by number, returning null for an unset array or an
 * out-of-range index.
 */
using UnityEngine;

namespace Scenes.ExpeditionMenu.Battle
{
    /// <summary>
    /// バフ・デバフのアイコン画像。アイコン番号で引く。
    /// </summary>
    public class BuffIconAsset : MonoBehaviour
    {
        public Texture2D[] icons;

        public Texture2D GetIcon(int index)
        {
            return icons != null && index >= 0 && index < icons.Length ? icons[index] : null;
        }
    }
}
