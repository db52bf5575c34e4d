/*
 * Master row linking a scene name to its help asset bundle; asset_bundle_path puts the shared help
 * window directory in front of the bundle name.
 */
namespace Jalriren.VO
{
    public class SceneHelpMasterVO
    {
        public string scene_name;
        public string asset_bundle_name;
        public bool show_first_time_flg;

        public string asset_bundle_path
        {
            get { return Core.AssetBundle.AssetBundlePaths.help_window_path + asset_bundle_name; }
        }


    }
}
