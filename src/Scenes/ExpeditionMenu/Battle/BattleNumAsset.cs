/*
 * Holds the sprites for battle number popups. On Awake it pads every digit array to ten entries
 * and replaces each unset background or mark sprite with a generated 1x1 sprite, so a lookup by
 * digit value finds an entry instead of an out-of-range index.
 */
using UnityEngine;

namespace Scenes.ExpeditionMenu.Battle
{
    /// <summary>
    /// 戦闘の数字ポップアップの画像。数字の配列は数字の値で引くので10枚ずつ要る
    /// (dm: ダメージ、cdm: クリティカル、o_: 他のプレイヤー、hl: HP回復、hl_mp: MP回復)。
    /// </summary>
    public class BattleNumAsset : MonoBehaviour
    {
        /// <summary>
        /// Each digit array is indexed by the digit itself, 0 to 9, so ten entries are required.
        /// </summary>
        public const int DIGIT_NUM = 10;

        public Sprite[] dm;
        public Sprite[] cdm;
        public Sprite[] o_dm;
        public Sprite[] o_cdm;
        public Sprite[] hl;
        public Sprite[] hl_mp;

        public Sprite criticalBg;
        public Sprite otherCriticalBg;
        public Sprite doubleAttackBg;
        public Sprite otherDoubleAttackBg;
        public Sprite doubleAttack;
        public Sprite otherDoubleAttack;

        /// <summary>設定されていない画像は空の画像で埋める (数字が引けないと表示できないため)。</summary>
        private void Awake()
        {
            dm = Fill(dm);
            cdm = Fill(cdm);
            o_dm = Fill(o_dm);
            o_cdm = Fill(o_cdm);
            hl = Fill(hl);
            hl_mp = Fill(hl_mp);
            criticalBg = criticalBg ?? Blank();
            otherCriticalBg = otherCriticalBg ?? Blank();
            doubleAttackBg = doubleAttackBg ?? Blank();
            otherDoubleAttackBg = otherDoubleAttackBg ?? Blank();
            doubleAttack = doubleAttack ?? Blank();
            otherDoubleAttack = otherDoubleAttack ?? Blank();
        }

        private static Sprite[] Fill(Sprite[] sprites)
        {
            // An array that already has ten or more entries is returned as is, null entries
            // included; only null or shorter arrays are rebuilt.
            if (sprites != null && sprites.Length >= DIGIT_NUM)
            {
                return sprites;
            }
            var filled = new Sprite[DIGIT_NUM];
            for (int i = 0; i < DIGIT_NUM; i++)
            {
                // A short array keeps its non-null sprites at the same index. For example, a
                // three-sprite array supplies indexes 0-2, and indexes 3-9 get blanks.
                filled[i] = sprites != null && i < sprites.Length && sprites[i] != null ? sprites[i] : Blank();
            }
            return filled;
        }

        private static Sprite Blank()
        {
            // Each call creates a new 1x1 texture and sprite, so every blank slot gets its own
            // objects.
            return Sprite.Create(new Texture2D(1, 1), new Rect(Vector2.zero, new Vector2(1, 1)), new Vector2(0.5f, 0.5f));
        }
    }
}
