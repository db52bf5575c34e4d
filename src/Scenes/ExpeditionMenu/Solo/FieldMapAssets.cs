/*
 * Works out which asset bundles the solo field map needs, then looks up the loaded assets by the
 * same keys. GetAssetBundleNameList runs before loading and builds each name as a path prefix plus
 * a code. The caller then hands the resulting name-to-asset map to the constructor. The Find
 * methods rebuild the same prefix-plus-code keys to fetch entries from that map, so both sides
 * must use the same prefixes and codes or lookups miss.
 */
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using Jalriren.VO;
using Jalriren.SwfMovieClip;


namespace Scenes.ExpeditionMenu.Solo
{
    public class FieldMapAssets
    {
        /// <summary>
        /// Maps asset bundle names to loaded assets. It may be null, which FindBgGO, FindCharaChip
        /// and FindFaceIconTexture treat as "not found".
        /// </summary>
        private Dictionary<string, UnityEngine.Object> _assetBundleNameToAssetMap;

        public FieldMapAssets(Dictionary<string, UnityEngine.Object> assetBundleNameToAssetMap)
        {
            _assetBundleNameToAssetMap = assetBundleNameToAssetMap;
        }

        /// <summary>
        /// The result is a plain list, not a set. Two points that share a part or object code add
        /// the same name twice.
        /// </summary>
        public static List<string> GetAssetBundleNameList(List<UnitVO> fieldPartyUnitVOList, List<SoloBattlePointVO> pointVOList)
        {
            List<string> list = new List<string>();

            list.AddRange(PartyUnitAsset(fieldPartyUnitVOList));

            // Only the current area's background is requested, so FindBgGO must read the same
            // currentAreaVO later to build a matching key.
            int field_map_bg_code = App.core.currentAreaVO.field_map_bg_code;
            list.Add(AssetBundlePaths.field_map_bg_path + field_map_bg_code);

            foreach (var pointVO in pointVOList)
            {
                // A code of 0 means the point has no map part, so no bundle is requested for it.
                if (pointVO.field_map_part_code == 0) continue;

                list.Add(AssetBundlePaths.field_map_part_path +
                         pointVO.field_map_part_code.ToString());
            }

            foreach (var pointVO in pointVOList)
            {
                if (pointVO.field_map_object_code == 0) continue;

                list.Add(AssetBundlePaths.field_map_object_path +
                         pointVO.field_map_object_code);
            }

            return list;
        }

        /// <summary>
        /// Only units with in_party set count. The HashSet collapses units that share a chip or
        /// face icon path into one entry, e.g. two members using the same chip give one name.
        /// </summary>
        private static HashSet<string> PartyUnitAsset(List<UnitVO> fieldPartyUnitVOList)
        {
            HashSet<string> list = new HashSet<string>();

            foreach (var unitVO in fieldPartyUnitVOList)
            {
                if (!unitVO.in_party) continue;
                list.Add(unitVO.chip_path);

                list.Add(unitVO.face_icon_image_path);
            }

            return list;
        }

        /// <summary>
        /// Unlike FindMapPart and FindMapObject, this returns a new instance of the background
        /// rather than the stored asset.
        /// </summary>
        public UnityEngine.GameObject FindBgGO()
        {
            if (_assetBundleNameToAssetMap == null)
            {
                return null;
            }

            UnityEngine.Object asset;
            int field_map_bg_code = App.core.currentAreaVO.field_map_bg_code;
            string key = AssetBundlePaths.field_map_bg_path + field_map_bg_code;
            if (_assetBundleNameToAssetMap.TryGetValue(key, out asset))
            {
                // If the stored asset is not a GameObject, the cast yields null before Instantiate
                // is called.
                return UnityEngine.Object.Instantiate(asset as UnityEngine.GameObject);
            }

            UnityEngine.Debug.Log("[Assets.FindBgGO] not found, code:" + field_map_bg_code);
            return null;
        }

        /// <summary>
        /// Returns the stored prefab itself. FieldPoint's mapPartGO setter makes the copy that is
        /// placed in the scene.
        /// </summary>
        public UnityEngine.GameObject FindMapPart(int code)
        {
            string key = AssetBundlePaths.field_map_part_path + code.ToString();
            UnityEngine.Object asset;
            if (_assetBundleNameToAssetMap.TryGetValue(key, out asset))
            {
                return asset as UnityEngine.GameObject;
            }

            UnityEngine.Debug.Log("[Assets.FindMapPartGO] not found, code:" + key);
            return null;
        }

        public UnityEngine.GameObject FindMapObject(int code)
        {
            string key = AssetBundlePaths.field_map_object_path + code;
            UnityEngine.Object asset;
            if (_assetBundleNameToAssetMap.TryGetValue(key, out asset))
            {
                return asset as UnityEngine.GameObject;
            }

            UnityEngine.Debug.Log("[Assets.FindMapObjectGO] not found, code:" + key);
            return null;
        }

        /// <summary>
        /// The key uses char_chip_path plus the given code. The prefab must carry a MovieClipAsset
        /// component, which is returned instead of the GameObject.
        /// </summary>
        public MovieClipAsset FindCharaChip(string code)
        {
            if (_assetBundleNameToAssetMap == null)
            {
                return null;
            }

            UnityEngine.Object asset;
            if (_assetBundleNameToAssetMap.TryGetValue(AssetBundlePaths.char_chip_path + code, out asset))
            {
                UnityEngine.GameObject go = asset as UnityEngine.GameObject;
                return go.GetComponent<MovieClipAsset>();
            }

            return null;
        }

        /// <summary>
        /// Missing keys and assets that are not textures both give null, with no log message.
        /// </summary>
        public UnityEngine.Texture2D FindFaceIconTexture(string code)
        {
            if (_assetBundleNameToAssetMap == null)
            {
                return null;
            }


            UnityEngine.Object asset;
            if (_assetBundleNameToAssetMap.TryGetValue(AssetBundlePaths.face_icon_path + code, out asset))
            {
                return asset as UnityEngine.Texture2D;
            }

            return null;
        }
    }
}
