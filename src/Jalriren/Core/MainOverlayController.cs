/*
 * Builds the overlay's buttons in code on Awake: one Image and Button child per MenuButton value,
 * a hidden BattleButton, and a PlayerUnitImage. Every menu click goes through OnClickMenuButton,
 * which takes an action a screen set with SetAction and otherwise the default stored for that
 * button in Awake. The defaults move the player to other screens, some through a scene
 * controller's Load and some through SceneLoader by scene name. SetBattleButton swaps the MainMenu
 * button for BattleButton, whose click opens the solo battle region list.
 */
using System;
using System.Collections.Generic;
using Jalriren.SceneController;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.Core
{
    /// <summary>
    /// The header/footer overlay. A menu button runs the action the screen set, or else its default
    /// (home, school, unit, item, summon, shop and heroine screens).
    /// On MainMenu the home button becomes the sortie (battle) button.
    /// </summary>
    public class MainOverlayController : MonoBehaviour
    {
        /// <summary>
        /// Enum.GetValues lists these in value order, so this order is the order in which the
        /// buttons are created.
        /// </summary>
        public enum MenuButton
        {
            MainMenu,
            SchoolMenu,
            UnitMenu,
            ItemMenu,
            SummonMenu,
            ShopMenu,
            HeroineMenu
        }

        /// <summary>
        /// Per-screen overrides from SetAction; a button missing here uses _defaults.
        /// </summary>
        readonly Dictionary<MenuButton, Action> _actions = new Dictionary<MenuButton, Action>();
        /// <summary>
        /// Filled in Awake with one entry for each of the seven values, so the lookup in
        /// OnClickMenuButton finds every declared button.
        /// </summary>
        readonly Dictionary<MenuButton, Action> _defaults = new Dictionary<MenuButton, Action>();
        GameObject _homeButtonGO;
        GameObject _battleButtonGO;
        Image _playerUnitImage;

        void Awake()
        {
            _defaults[MenuButton.MainMenu] = OnClickMainMenuButtonDefault;
            _defaults[MenuButton.SchoolMenu] = OnClickSchoolMenuButtonDefault;
            _defaults[MenuButton.UnitMenu] = OnClickUnitMenuButtonDefault;
            _defaults[MenuButton.ItemMenu] = OnClickItemMenuButtonDefault;
            _defaults[MenuButton.SummonMenu] = OnClickSummonMenuButtonDefault;
            _defaults[MenuButton.ShopMenu] = OnClickShopMenuButtonDefault;
            _defaults[MenuButton.HeroineMenu] = OnClickHeroineMenuButtonDefault;
            foreach (MenuButton menu in System.Enum.GetValues(typeof(MenuButton)))
            {
                // Copied to a local so each listener keeps its own button value.
                MenuButton pressed = menu;
                var go = new GameObject(menu + "Button");
                go.transform.SetParent(transform, false);
                go.AddComponent<Image>();
                go.AddComponent<Button>().onClick.AddListener(() => OnClickMenuButton(pressed));
                if (menu == MenuButton.MainMenu)
                {
                    // Kept so SetBattleButton can hide it; the other menu buttons are not kept in
                    // a field.
                    _homeButtonGO = go;
                }
            }
            _battleButtonGO = new GameObject("BattleButton");
            _battleButtonGO.transform.SetParent(transform, false);
            _battleButtonGO.AddComponent<Image>();
            _battleButtonGO.AddComponent<Button>().onClick.AddListener(OnClickBattleButton);
            // Hidden until SetBattleButton(true) swaps it in for the home button.
            _battleButtonGO.SetActive(false);
            var unitImageGO = new GameObject("PlayerUnitImage");
            unitImageGO.transform.SetParent(transform, false);
            _playerUnitImage = unitImageGO.AddComponent<Image>();
        }

        /// <summary>
        /// Replaces a menu button's action; null restores the default.
        /// </summary>
        public void SetAction(MenuButton menu, Action action)
        {
            if (action == null)
            {
                // Removing the entry, rather than storing null, is what makes the default apply
                // again.
                _actions.Remove(menu);
            }
            else
            {
                _actions[menu] = action;
            }
        }

        public void OnClickMenuButton(MenuButton menu)
        {
            Action action;
            if (!_actions.TryGetValue(menu, out action))
            {
                // Uses the indexer, not TryGetValue: a value missing from _defaults would throw,
                // which only happens if Awake has not run.
                action = _defaults[menu];
            }
            // A null action cannot reach here, because SetAction never stores null and every
            // default is set.
            action();
        }

        /// <summary>
        /// true: the home button becomes the sortie button (while MainMenu is shown); false: back again.
        /// </summary>
        public void SetBattleButton(bool battle)
        {
            // Uses objects made in Awake, so calling this before Awake would throw.
            _homeButtonGO.SetActive(!battle);
            _battleButtonGO.SetActive(battle);
        }

        public void SetPlayerUnitImage(Sprite sprite)
        {
            // Only the sprite changes; the Image's size and place stay as Awake made them.
            _playerUnitImage.sprite = sprite;
        }

        /// <summary>
        /// Sortie button: to the solo battle region list.
        /// </summary>
        public void OnClickBattleButton()
        {
            SoloBattleRegionListScene.Load();
        }

        public void OnClickMainMenuButtonDefault()
        {
            MainMenuSceneController.Load();
        }

        public void OnClickSchoolMenuButtonDefault()
        {
            // The screens below without a controller Load are opened by scene name through
            // SceneLoader.
            SceneLoader.Instance.LoadSceneAsync("School");
        }

        public void OnClickUnitMenuButtonDefault()
        {
            SceneLoader.Instance.LoadSceneAsync("UnitMenu");
        }

        public void OnClickItemMenuButtonDefault()
        {
            SceneLoader.Instance.LoadSceneAsync("ItemMenu");
        }

        public void OnClickSummonMenuButtonDefault()
        {
            SummonIntroductionSceneController.Load();
        }

        public void OnClickShopMenuButtonDefault()
        {
            SceneLoader.Instance.LoadSceneAsync("ShopMenu");
        }

        public void OnClickHeroineMenuButtonDefault()
        {
            HeroineMenuScene.Load();
        }
    }
}
