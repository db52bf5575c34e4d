using System.Collections.Generic;
using Jalriren.Battle.Unit;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using Jalriren.VO;
using Scenes.ExpeditionMenu.Battle;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.Battle.UI
{
    /// <summary>
    /// 戦闘画面の UI: 自分のユニットごとの行動パネル、対象選択、スキル説明、タブメニュー。
    /// 同じ GameObject に SmokeText (警告表示) を置く。targetManager は BattleUnitManager の GameObject のもの。
    /// </summary>
    public class BattleUIManager : MonoBehaviour
    {
        public PanelManager panelManager;
        public SkillIconAsset skillIcons;
        public FaceIcons faceIcons;
        public TargetManager targetManager;
        public SkillInfo skillInfo;
        public GameObject prefabActionPanel;
        public GameObject tabMenus;
        public GameObject targetMask;

        private readonly List<ActionPanel> _actionPanels = new List<ActionPanel>();
        private TargetManager _subscribedTargetManager;

        private void Awake()
        {
            if (panelManager != null)
            {
                panelManager.uiManager = this;
            }
        }

        private void Update()
        {
            // targetManager は戦闘側が差し替えるので、変わったら購読し直す
            if (targetManager != null && targetManager != _subscribedTargetManager)
            {
                _subscribedTargetManager = targetManager;
                targetManager.OnClickBattleUnit += OnClickBattleUnit;
                targetManager.OnLongTapBattleUnit += OnLongTapBattleUnit;
            }
        }

        /// <summary>自分のユニットごとに行動パネルを作り、スライドインさせる。</summary>
        public void CreateActionPanels(List<UnitVO> unitVOs)
        {
            if (panelManager != null)
            {
                panelManager.uiManager = this;
            }
            foreach (var unitVO in unitVOs)
            {
                var panel = Instantiate(prefabActionPanel).GetComponent<ActionPanel>();
                panel.transform.SetParent(panelManager.transform, false);
                panel.gameObject.SetActive(true);
                panel.Init(this, unitVO);
                panel.SlideIn();
                _actionPanels.Add(panel);
            }
        }

        /// <summary>選択中のボタン以外のアイコンを暗くし、対象マスクを出す。</summary>
        public void MaskIcons(ActionButton exceptActionButton)
        {
            foreach (var panel in _actionPanels)
            {
                panel.MaskIcons(exceptActionButton);
            }
            if (targetMask != null)
            {
                targetMask.SetActive(true);
            }
            if (tabMenus != null)
            {
                tabMenus.SetActive(false);
            }
        }

        public void ShowTabMenus()
        {
            foreach (var panel in _actionPanels)
            {
                panel.RemoveMaskIcons();
            }
            if (tabMenus != null)
            {
                tabMenus.SetActive(true);
            }
        }

        public void HideTargetMask()
        {
            if (targetMask != null)
            {
                targetMask.SetActive(false);
            }
        }

        private void OnClickBattleUnit(BattleUnitBase battleUnit)
        {
            targetManager.SetTarget(battleUnit);
        }

        private void OnLongTapBattleUnit(BattleUnitBase battleUnit)
        {
            if (skillInfo != null && battleUnit.unitVOBase != null)
            {
                skillInfo.ShowUnit(battleUnit.unitVOBase);
            }
        }
    }

    /// <summary>
    /// 顔アイコン (対象選択ボタン用)。BattleAssets か、ここに並べた画像から名前で引く。
    /// </summary>
    public class FaceIcons : MonoBehaviour
    {
        public Texture2D[] icons;

        public Texture2D Get(UnitVOBase unitVOBase)
        {
            var unitVO = unitVOBase as UnitVO;
            if (unitVO == null)
            {
                return null;
            }
            var texture = BattleAssets.Instance.GetAsset<Texture2D>(AssetBundlePaths.face_icon_path + unitVO.image_name);
            if (texture == null && icons != null)
            {
                foreach (var icon in icons)
                {
                    if (icon != null && icon.name == unitVO.image_name)
                    {
                        return icon;
                    }
                }
            }
            return texture;
        }
    }

    /// <summary>
    /// スキル (またはユニット) の説明表示。
    /// </summary>
    public class SkillInfo : MonoBehaviour
    {
        public Text nameText;
        public Text descriptionText;
        public RawImage icon;

        public void Show(UnitVO unitVO, ActiveAbilityVO activeAbilityVO, Texture2D iconTexture)
        {
            gameObject.SetActive(true);
            nameText.text = activeAbilityVO.name;
            descriptionText.text = activeAbilityVO.description + "\nMP " + activeAbilityVO.mp;
            icon.texture = iconTexture;
        }

        public void ShowUnit(UnitVOBase unitVOBase)
        {
            gameObject.SetActive(true);
            nameText.text = unitVOBase.name;
            descriptionText.text = "HP " + unitVOBase.battle_real_hp;
            icon.texture = null;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
