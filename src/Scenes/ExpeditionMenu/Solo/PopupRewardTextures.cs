/*
 * Maps a rarity to an envelope sprite by clamping it into the array: a negative rarity takes the
 * first sprite, a rarity that is too high takes the last, and an empty array gives null.
 */
using UnityEngine;

namespace Scenes.ExpeditionMenu.Solo
{
    /// <summary>
    /// 報酬の封筒アイコン。レア度で引く (範囲外は最後の画像)。
    /// </summary>
    public class PopupRewardTextures : MonoBehaviour
    {
        [SerializeField] private Sprite[] _envelopeIcons;

        public Sprite GetEnvelopeIconTexture(int rarity)
        {
            if (_envelopeIcons == null || _envelopeIcons.Length == 0)
            {
                return null;
            }
            return _envelopeIcons[System.Math.Min(System.Math.Max(rarity, 0), _envelopeIcons.Length - 1)];
        }
    }
}
