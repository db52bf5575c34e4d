using System;
using System.Collections;
using System.Collections.Generic;
using Jalriren.Core.AssetBundle;
using Jalriren.SceneController;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Jalriren.Core
{
    /// <summary>
    /// Switches screens. LoadSceneAsync runs these steps in order:
    /// 1. Quit the current screen (onBeforeQuit, transition, onQuitComplete, OnQuitCompleteLocal), hide it and cache it.
    /// 2. Load the target scene additively (or show the cached instance again).
    /// 3. First callback, before the assets load: it fills loadAssetBundleNameList.
    /// 4. Load every asset of loadAssetBundleNameList into assetBundleNameToAssetMap and unload its bundle.
    /// 5. Second callback, after the assets load and before onBeforeEnter.
    /// 6. Play the BGM, apply displayType (overlay, background), then Enter().
    /// Requests made while loading wait their turn. It also holds the overlay, the black-out layer and the background.
    /// </summary>
    public class SceneLoader : MonoBehaviour
    {
        public static SceneLoader Instance { get; private set; }

        public BlackOutInLayer blackOutInLayer;
        public GameObject mainOverlayGO;
        public GameObject fullscreenBackgroundImageGO;
        public Font sceneHelpFont;
        public TapEffect tapEffect;

        SceneControllerBase _current;
        readonly Dictionary<string, SceneControllerBase> _cachedScenes = new Dictionary<string, SceneControllerBase>();
        readonly Queue<Action> _requests = new Queue<Action>();
        bool _loading;
        /// <summary>Set by ClearCachedScenes: the current screen is destroyed after it quits instead of being cached.</summary>
        bool _destroyCurrentOnQuit;

        public string currentSceneName
        {
            get { return _current == null ? string.Empty : _current.sceneName; }
        }

        public SceneControllerBase currentScene
        {
            get { return _current; }
        }

        MainOverlayController overlay
        {
            get { return mainOverlayGO.GetComponent<MainOverlayController>(); }
        }

        void Awake()
        {
            Instance = this;
            fullscreenBackgroundImageGO = CreateChild("FullscreenBackgroundImage");
            fullscreenBackgroundImageGO.AddComponent<Image>();
            mainOverlayGO = CreateChild("MainOverlay");
            mainOverlayGO.AddComponent<MainOverlayController>();
            mainOverlayGO.SetActive(false);
            blackOutInLayer = CreateChild("BlackOutInLayer").AddComponent<BlackOutInLayer>();
            blackOutInLayer.gameObject.SetActive(false);
            GameObject tapEffectGO = CreateChild("TapEffect");
            tapEffectGO.AddComponent<Image>();
            tapEffectGO.AddComponent<Animator>();
            tapEffect = tapEffectGO.AddComponent<TapEffect>();
            sceneHelpFont = Resources.Load<Font>("Fonts/SceneHelpFont");
        }

        GameObject CreateChild(string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(transform, false);
            return go;
        }

        public void LoadSceneAsync(string sceneName, Action<SceneControllerBase> onLoaded = null, Action<SceneControllerBase> onAssetsLoaded = null, bool useAnimation = true)
        {
            _requests.Enqueue(() => StartCoroutine(LoadSceneCoroutine(sceneName, onLoaded, onAssetsLoaded, useAnimation)));
            if (!_loading)
            {
                NextRequest();
            }
        }

        /// <summary>
        /// Battle scenes: loaded without transition animation (the battle itself starts its BGM and units).
        /// </summary>
        public void LoadBattleSceneAsync(string sceneName, Action<SceneControllerBase> onLoaded)
        {
            LoadSceneAsync(sceneName, onLoaded, null, false);
        }

        void NextRequest()
        {
            if (_requests.Count == 0)
            {
                _loading = false;
                return;
            }
            _loading = true;
            _requests.Dequeue()();
        }

        IEnumerator LoadSceneCoroutine(string sceneName, Action<SceneControllerBase> onLoaded, Action<SceneControllerBase> onAssetsLoaded, bool useAnimation)
        {
            // 1. Quit the current screen.
            if (_current != null)
            {
                yield return QuitCurrent(useAnimation);
            }

            // 2. Show the cached instance again, or load the scene additively.
            SceneControllerBase controller;
            if (_cachedScenes.TryGetValue(sceneName, out controller) && controller != null)
            {
                controller.gameObject.SetActive(true);
            }
            else
            {
                AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
                while (!operation.isDone)
                {
                    yield return null;
                }
                GameObject root = GameObject.Find(sceneName);
                controller = root == null ? null : root.GetComponent<SceneControllerBase>();
                if (controller == null)
                {
                    Debug.LogError("[SceneLoader] no scene controller in scene " + sceneName);
                    NextRequest();
                    yield break;
                }
                _cachedScenes[sceneName] = controller;
            }
            _current = controller;
            _destroyCurrentOnQuit = false;
            controller.useAnimation = useAnimation;

            // 3. Before the assets load.
            if (onLoaded != null)
            {
                onLoaded(controller);
            }

            // 4. Load the assets.
            yield return LoadAssets(controller);

            // 5. After the assets load, before onBeforeEnter.
            if (onAssetsLoaded != null)
            {
                onAssetsLoaded(controller);
            }

            // 6. BGM, display type, enter.
            controller.StartBGM();
            ApplyDisplayType(controller.displayType);
            // A request made meanwhile (e.g. a raid restart answered during the load) starts only after
            // this screen has entered, so it never quits a screen that has not entered yet.
            try
            {
                controller.Enter();
            }
            finally
            {
                NextRequest();
            }
        }

        IEnumerator QuitCurrent(bool useAnimation)
        {
            SceneControllerBase previous = _current;
            bool quitted = false;
            Action onQuitted = () => quitted = true;
            previous.onQuitComplete += onQuitted;
            previous.useAnimation = useAnimation;
            previous.Quit();
            while (!quitted && previous != null)
            {
                yield return null;
            }
            if (previous == null)
            {
                yield break;
            }
            previous.onQuitComplete -= onQuitted;
            // Hidden only after the rest of Quit (OnQuitCompleteLocal after onQuitComplete) has run.
            yield return null;
            if (previous == null)
            {
                yield break;
            }
            if (_destroyCurrentOnQuit)
            {
                _cachedScenes.Remove(previous.sceneName);
                Destroy(previous.gameObject);
            }
            else
            {
                previous.gameObject.SetActive(false);
            }
            _current = null;
        }

        IEnumerator LoadAssets(SceneControllerBase controller)
        {
            if (controller.loadAssetBundleNameList == null)
            {
                yield break;
            }
            foreach (string name in new List<string>(controller.loadAssetBundleNameList))
            {
                if (controller.assetBundleNameToAssetMap.ContainsKey(name))
                {
                    continue;
                }
                AssetBundleVO vo;
                if (!AssetBundleManager.FindVO(name, out vo))
                {
                    Debug.LogWarning("[SceneLoader] asset bundle not in the manifest: " + name);
                    continue;
                }
                var operation = AssetBundleManager.LoadAssetAsync(vo);
                yield return operation;
                controller.assetBundleNameToAssetMap[name] = operation.GetAsset();
                AssetBundleManager.UnloadAssetBundle(vo.asset_bundle_name);
            }
        }

        void ApplyDisplayType(SceneControllerBase.DisplayType displayType)
        {
            switch (displayType)
            {
            case SceneControllerBase.DisplayType.Main:
                EnterOverlay();
                fullscreenBackgroundImageGO.SetActive(true);
                break;
            case SceneControllerBase.DisplayType.Battle:
                QuitOverlay();
                DisableAllBackground();
                break;
            default:
                QuitOverlay();
                fullscreenBackgroundImageGO.SetActive(true);
                break;
            }
        }

        /// <summary>
        /// Destroys every cached scene; the current one is destroyed once it has quit.
        /// </summary>
        public void ClearCachedScenes()
        {
            foreach (var controller in _cachedScenes.Values)
            {
                if (controller != null && controller != _current)
                {
                    Destroy(controller.gameObject);
                }
            }
            _cachedScenes.Clear();
            if (_current != null)
            {
                _cachedScenes[_current.sceneName] = _current;
                _destroyCurrentOnQuit = true;
            }
        }

        public void EnterOverlay()
        {
            mainOverlayGO.SetActive(true);
        }

        public void QuitOverlay()
        {
            mainOverlayGO.SetActive(false);
        }

        public void SwitchButtonFromMainMenuToBattle()
        {
            overlay.SetBattleButton(true);
        }

        public void SwitchButtonFromBattleToMainMenu()
        {
            overlay.SetBattleButton(false);
        }

        public void DisableAllBackground()
        {
            fullscreenBackgroundImageGO.SetActive(false);
        }

        public void EnableTapEffect()
        {
            tapEffect.Show();
        }

        public void DisableTapEffect()
        {
            tapEffect.Hide();
        }

        /// <summary>
        /// Loads the heroine unit's face icon from its bundle and shows it in the overlay.
        /// </summary>
        public void SetPlayerUnitImageInOverlayAsync()
        {
            var unitVO = UnitVO.GetMyUnit();
            if (unitVO == null)
            {
                return;
            }
            StartCoroutine(LoadPlayerUnitImage(unitVO.face_icon_image_path));
        }

        IEnumerator LoadPlayerUnitImage(string path)
        {
            AssetBundleVO vo;
            if (!AssetBundleManager.FindVO(path, out vo))
            {
                Debug.LogWarning("[SceneLoader] player unit image not in the manifest: " + path);
                yield break;
            }
            var operation = AssetBundleManager.LoadAssetAsync(vo);
            yield return operation;
            var texture = operation.GetAsset<Texture2D>();
            AssetBundleManager.UnloadAssetBundle(vo.asset_bundle_name);
            if (texture != null)
            {
                overlay.SetPlayerUnitImage(Sprite.Create(texture, new Rect(Vector2.zero, new Vector2(texture.width, texture.height)), new Vector2(0.5f, 0.5f)));
            }
        }

        public void SetOnClickMainMenuButtonAction(Action action)
        {
            overlay.SetAction(MainOverlayController.MenuButton.MainMenu, action);
        }

        public void SetOnClickSchoolMenuButtonAction(Action action)
        {
            overlay.SetAction(MainOverlayController.MenuButton.SchoolMenu, action);
        }

        public void SetOnClickUnitMenuButtonAction(Action action)
        {
            overlay.SetAction(MainOverlayController.MenuButton.UnitMenu, action);
        }

        public void SetOnClickItemMenuButtonAction(Action action)
        {
            overlay.SetAction(MainOverlayController.MenuButton.ItemMenu, action);
        }

        public void SetOnClickSummonMenuButtonAction(Action action)
        {
            overlay.SetAction(MainOverlayController.MenuButton.SummonMenu, action);
        }

        public void SetOnClickShopMenuButtonAction(Action action)
        {
            overlay.SetAction(MainOverlayController.MenuButton.ShopMenu, action);
        }

        public void SetOnClickHeroineMenuButtonAction(Action action)
        {
            overlay.SetAction(MainOverlayController.MenuButton.HeroineMenu, action);
        }
    }
}
