/*
 * Holds one passive status entry and exposes GetLevel and GetCode for IPassiveAndActiveVO. It uses
 * the same code and level comparisons as PassiveAbilityVO. level starts at -1 and unit_type at
 * UNIT_TYPE_NONE, so under LevelAsceding an entry whose level was never set sorts ahead of any
 * entry with level 0 or higher.
 */
using System;
using UniRx;
using UnityEngine;

namespace Jalriren.VO
{
    public class PassiveStatusVO : IPassiveAndActiveVO
    {
        public const int UNIT_TYPE_NONE = -1;
        public const int UNIT_TYPE_PLAYER = 1;
        public const int UNIT_TYPE_SHIKIHIME = 2;

        public int id;
        public int code;
        public String name;
        public String description;
        public int level = -1;
        public int unit_type = UNIT_TYPE_NONE;

        public int GetLevel()
        {
            return level;
        }

        public int GetCode()
        {
            return code;
        }

        /**
        * キー(code)の昇順で比較する
        */
        public static int CodeAscending(PassiveStatusVO x, PassiveStatusVO y)
        {
            return x.code - y.code;
        }

        /**
        * レベルの昇順で比較する
        * 同じレベルならコードの昇順で
        */
        public static int LevelAsceding(PassiveStatusVO x, PassiveStatusVO y)
        {
            if (x.level == y.level)
            {
                return x.code - y.code;
            }
            else
            {
                return x.level - y.level;
            }
        }
    }
}
