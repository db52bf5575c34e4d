/*
 * Picks skill icon textures from three arrays. The frame is chosen by ability_kind, from
 * allyFrames for some target kinds, and the target image is chosen by target_kind. Every lookup
 * goes through Pick, which falls back to the first texture when the index is out of range.
 */
using Jalriren.VO;
using UnityEngine;

namespace Scenes.ExpeditionMenu.Battle
{
    /// <summary>
    /// スキルアイコンの枠と対象種別の画像。枠はアビリティ種別 (ability_kind) ごと、味方対象は allyFrames、
    /// 対象種別の画像は target_kind ごと。範囲外は先頭の画像。
    /// </summary>
    public class SkillIconAsset : MonoBehaviour
    {
        public Texture2D[] frames;
        public Texture2D[] allyFrames;
        public Texture2D[] targetKinds;

        public Texture2D GetFrame(ActiveAbilityVO activeAbilityVO)
        {
            return GetFrame(activeAbilityVO.ability_kind, activeAbilityVO.target_kind);
        }

        public Texture2D GetFrame(int ability_kind, int target_kind)
        {
            // Target kinds 1 to 4 and 6 use allyFrames; 0, 5, negatives and 7 and above use
            // frames. If allyFrames is null or empty, ally kinds fall back to frames as well.
            var isAlly = target_kind >= 1 && target_kind <= 6 && target_kind != 5;
            return Pick(isAlly && allyFrames != null && allyFrames.Length > 0 ? allyFrames : frames, ability_kind);
        }

        public Texture2D GetTargetKind(ActiveAbilityVO activeAbilityVO)
        {
            return Pick(targetKinds, activeAbilityVO.target_kind);
        }

        private static Texture2D Pick(Texture2D[] textures, int index)
        {
            // Null comes back only when the chosen array is unset or empty.
            if (textures == null || textures.Length == 0)
            {
                return null;
            }
            return index >= 0 && index < textures.Length ? textures[index] : textures[0];
        }
    }
}
