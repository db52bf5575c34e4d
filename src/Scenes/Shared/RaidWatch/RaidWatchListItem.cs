/*
 * One row of the raid watch list. Init sets the enemy name and recruit count, wires the click, and
 * starts loading the icon from an asset bundle. Clicking closes the parent panel, then loads the
 * player's party units and opens the SelectRaidParty scene with this match.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;
using Jalriren.VO;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using Jalriren.SceneController;

namespace Scenes.Shared.RaidWatch {
    public class RaidWatchListItem : MonoBehaviour {
        [SerializeField]
        private RawImage icon;

        [SerializeField]
        private Text enemyName;

        [SerializeField]
        private Text recruitNum;

        public void Init(MatchingVO vo, RaidWatch parent) {
            enemyName.text = vo.enemyUnitVO.name;
            recruitNum.text = vo.other_recruit_num.ToString();
            GetComponentInChildren <Button>().onClick.AddListener(() => OnClickListItem(vo, parent));
            StartCoroutine(SetIcon(vo));
        }

        static void OnClickListItem(MatchingVO matchingVO, RaidWatch parent) {
            // The parent's toggle call closes the panel here, because items exist only while it is
            // open.
            parent.OnClickRaidWatchButton();
            App.proxy.unitProxy.LoadSelfPartyUnitsInfo(
                partyVOs => App.sceneLoader.LoadSceneAsync("SelectRaidParty",
                    (SceneControllerBase c) => (c as SelectRaidPartySceneController).BuildLoadAsseBundleNameList(),
                    (SceneControllerBase c) => (c as SelectRaidPartySceneController).Initialize(
                        matchingVO,
                        partyVOs,
                        true,
                        false,
                        null
                    ),
                    true
                ),
                null
            );
        }

        /// <summary>
        /// Clearing icon makes an icon load still in progress skip assigning the texture.
        /// </summary>
        public void Dispose() {
            icon = null;
        }

        /// <summary>
        /// The bundle is unloaded right after its texture is assigned. On a load error or an
        /// unknown path, the error is logged and the icon keeps its prefab look.
        /// </summary>
        IEnumerator SetIcon(MatchingVO vo) {
            string path = vo.enemyUnitVO.icon_path;
            AssetBundleVO assetBundleVO = null;

            if (AssetBundleManager.FindVO(path, out assetBundleVO)) {
                AssetBundleLoadAssetOperation op = AssetBundleManager.LoadAssetAsync(assetBundleVO);
                yield return op;
                if (op.IsError()) {
                    Debug.logger.LogError("Error", "RaidWatchListItem.SetIcon loading icon:" + path);
                    yield break;
                }

                Texture2D texture = op.GetAsset () as Texture2D;
                if (icon != null && texture != null) {
                    icon.color = Color.white;
                    icon.texture = texture;
                }
                AssetBundleManager.UnloadAssetBundle(assetBundleVO.asset_bundle_name);

            } else {
                Debug.logger.LogError("RaidWatchListItem.SetIcon", string.Format("assetBundleVO == null, path:{0}", path));
                yield break;
            }
        }
    }
}
