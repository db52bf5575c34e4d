/*
 * Holds one line of a story scene: speaker position, character, effect, expression, name and
 * dialogue. The four face path properties share one rule. A character of type none gives an empty
 * string, and the player's own character takes its face paths from UnitVO.GetMyUnit. Any other
 * character_type builds a file name from the padded type number. ReplacePlayerName changes the
 * object itself, rewriting the "(player)" marker in name and serif, so the player data in App.core
 * must be loaded before it runs.
 */
using System;

namespace Jalriren.VO
{
	public class SceneVO
	{
		public const int POSITION_TYPE_L  = 1;	// 左
		public const int POSITION_TYPE_C  = 2;	// 中央
		public const int POSITION_TYPE_R  = 3;	// 右
		public const int EFFECT_TYPE_SHAKE  = 1;	// シェイク
        public const int SERIF_PANEL_TYPE_DEFAULT = 0;  //　通常のセリフ
        public const int SERIF_PANEL_SURPRISE = 1;  // 驚き
        public const int SERIF_PANEL_NARRATION    = 2;      // ナレーション

		public 	int		id;
		public	int		story_master_code;
		public	string	bgm_name;
		public	int		position_type;
		public	int		character_type;
		public	bool	reverse;
		public	int		effect_type;
		public	int		expression_type;
		public	string	name;
		public	string	serif;
		public	int	serif_panel_type;

		public string face_icon_image_path
		{
			get {
				if (character_type == Const.STORY_CHARACTER_TYPE_NON) {
					return string.Empty;
                }
                if (character_type == Const.STORY_CHARACTER_TYPE_MY) {

                    // ステータス画面表示しているならそのユニットで置き換え
                    UnitVO unitVO = UnitVO.GetMyUnit();
                    return unitVO.face_icon_image_path;
                }
				// E.g. if ZeroPadding pads character_type 7 to "007", the result is
				// "/assets/face/icon/c_0_007_0001.png".
				return "/assets/face/icon/c_0_" + Util.Utils.ZeroPadding(character_type, 3) + "_0001.png";
			}
		}

		public string face_scene_path
		{
			get {
				if (character_type == Const.STORY_CHARACTER_TYPE_NON) {
					return string.Empty;
                }
                if (character_type == Const.STORY_CHARACTER_TYPE_MY) {
                    // ステータス画面表示しているならそのユニットで置き換え
                    UnitVO unitVO = UnitVO.GetMyUnit();
                    return unitVO.face_scene_image_path;
                }
				return "/assets/face/scene/c_0_" + Util.Utils.ZeroPadding(character_type, 3) + "_0001.png";
			}
		}

		public string face_icon_asset_bundle_path
		{
			get {
				if (character_type == Const.STORY_CHARACTER_TYPE_NON) {
					return string.Empty;
                }
                if (character_type == Const.STORY_CHARACTER_TYPE_MY) {
                    // ステータス画面表示しているならそのユニットで置き換え
                    UnitVO unitVO = UnitVO.GetMyUnit();
                    return unitVO.face_icon_image_path;
                }
				// Unlike the file-path variants, these bundle names have no extension and start
				// from AssetBundlePaths.face_icon_path.
				return Core.AssetBundle.AssetBundlePaths.face_icon_path + "c_0_" + Util.Utils.ZeroPadding(character_type, 3) + "_0001";
			}
		}

		public string face_scene_asset_bundle_path
		{
			get {
				if (character_type == Const.STORY_CHARACTER_TYPE_NON) {
					return string.Empty;
                }
                if (character_type == Const.STORY_CHARACTER_TYPE_MY) {
                    // ステータス画面表示しているならそのユニットで置き換え
                    UnitVO unitVO = UnitVO.GetMyUnit();
                    return unitVO.face_scene_image_path;
                }
				return Core.AssetBundle.AssetBundlePaths.face_scene_path + "c_0_" + Util.Utils.ZeroPadding(character_type, 3) + "_0001";
			}
		}

		public string story_bg_asset_bundle_path
		{
			get {
				// Appends the story code directly, e.g. code 12 gives the story_bg_path prefix
				// followed by "12".
				return Core.AssetBundle.AssetBundlePaths.story_bg_path + story_master_code;
			}
		}

        public void ReplacePlayerName() {
            // Null fields are skipped, and every occurrence of "(player)" is replaced, e.g.
            // "(player), wait!" for a player named Hero becomes "Hero, wait!".
            if(name != null) {
                name = name.Replace("(player)", Core.App.core.playerVO.name);
            }
            if(serif != null) {
                serif = serif.Replace("(player)", Core.App.core.playerVO.name);
            }
        }
	}
}
