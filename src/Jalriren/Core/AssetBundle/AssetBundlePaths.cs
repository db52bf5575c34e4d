/*
 * Holds the category prefixes that begin every bundle name, plus the list all that fixes the order
 * in which the categories are downloaded. FindVO also tries the lower-case form of a name, which
 * matches the lower-case naming shown in the summary.
 */
namespace Jalriren.Core.AssetBundle
{
    /// <summary>
    /// Category prefixes of bundle names: a bundle is named prefix + asset name, lower case
    /// (face_icon_path + "c_0_101_0001").
    /// </summary>
    public static class AssetBundlePaths
    {
        /// <summary>
        /// Each prefix ends in "/", so prefix plus asset name reads like a folder path inside the
        /// bundle name.
        /// </summary>
        public const string face_icon_path = "face_icon/";
        public const string face_paper_path = "face_paper/";
        public const string face_scene_path = "face_scene/";
        public const string monster_small_icon_path = "monster_small_icon/";
        public const string skill_icon_path = "skill_icon/";
        public const string boss_chip_path = "boss_chip/";
        public const string enemy_chip_path = "enemy_chip/";
        public const string char_chip_path = "char_chip/";
        public const string effect_chip_path = "effect_chip/";
        public const string field_map_bg_path = "field_map_bg/";
        public const string field_map_object_path = "field_map_object/";
        public const string field_map_part_path = "field_map_part/";
        public const string battle_field_path = "battle_field/";
        public const string help_window_path = "help_window/";
        public const string story_bg_path = "story_bg/";
        public const string opening_path = "opening/";
        /// <summary>
        /// All seventeen constants appear exactly once in all, in an order different from their
        /// declarations here.
        /// </summary>
        public const string opening_movie_bg_path = "opening_movie_bg/";

        /// <summary>
        /// The categories in download order.
        /// </summary>
        public static readonly string[] all =
        {
            opening_path,
            opening_movie_bg_path,
            face_icon_path,
            face_scene_path,
            face_paper_path,
            skill_icon_path,
            monster_small_icon_path,
            char_chip_path,
            enemy_chip_path,
            boss_chip_path,
            effect_chip_path,
            battle_field_path,
            field_map_bg_path,
            field_map_object_path,
            field_map_part_path,
            story_bg_path,
            help_window_path,
        };
    }
}
