/*
 * Runs the solo battle field scene. The static Load builds the asset bundle list from the party
 * and the current field's points before assets load. After loading it sets up the field view with
 * face icons, chips, map parts and BGM. A battle starts through onStartBattle: an encounter effect
 * plays, then the tutorial or the normal battle scene loads, and LoadAfterWonBattle comes back and
 * marks the point cleared. There are three ways out. Exit waits for both the achieve effect and
 * the server result before Update moves on to the result scene, while Surrender and Abort notify
 * the server and return to the main menu. Each of the three resets the save data, clears the asset
 * map and destroys the scene object on quit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.Effect;
using Jalriren.SceneController;
using Jalriren.VO;
using UniRx;
using UnityEngine;

namespace Jalriren.SceneController
{
  public class SoloBattleFieldScene : SceneControllerBase
  {
    [SerializeField]
    GameObject _battleEncountEffectPrefab;
    [SerializeField]
    GameObject _soloBattleAchieveEffectPrefab;
    [SerializeField]
    GameObject _lostEffectPrefab;

    Scenes.ExpeditionMenu.Solo.FieldMapAssets _assets;
    Scenes.ExpeditionMenu.Solo.SoloBattleField _soloBattleField;
    /// <summary>
    /// Exit sets these two from separate callbacks, the end of the effect and the server response.
    /// Update continues only when both are present, so either one may arrive first.
    /// </summary>
    bool _effectFinished = false;
    ExpeditionResultVO _expeditionResultVO = null;

    public override DisplayType displayType
    {
      get { return DisplayType.Fullscreen; }
    }

    public override string sceneName
    {
      get
      {
        return "SoloBattleField";
      }
    }

    /// <summary>
    /// Set in Initialize from the field's bgm_path, or to bgmNone when that name is unknown.
    /// </summary>
    public override string bgmName { get; protected set; }

    public Scenes.ExpeditionMenu.Solo.SoloBattleField soloBattleField
    {
      get
      {
        // Looked up on first access and cached after that.
        if (_soloBattleField == null)
        {
          _soloBattleField = GetComponent<Scenes.ExpeditionMenu.Solo.SoloBattleField>();
        }
        return _soloBattleField;
      }
    }

    public static void Load(List<UnitVO> fieldPartyUnitVOList, bool restartFlg = false)
    {
      // The first callback runs before asset loading and the second after it.
      SceneLoader.Instance.LoadSceneAsync(
        "SoloBattleField",
        // アセット読み込み前
        (scene) =>
        {
          var solobattleScene = scene as SoloBattleFieldScene;

          var SoloBattlePointVOList = App.core.currentSoloBattleFieldVO.points;
          // Fills loadAssetBundleNameList from the party and the field points, so the bundles
          // named there are available when the second callback runs.
          solobattleScene.BuildAsseBundleList(fieldPartyUnitVOList, SoloBattlePointVOList);

        },
        // アセット読み込み後
        (scene) =>
        {
          App.sceneLoader.ClearCachedScenes();

          var solobattleScene = scene as SoloBattleFieldScene;
          // The name list has done its job here; Initialize reads the loaded assets from
          // assetBundleNameToAssetMap.
          solobattleScene.loadAssetBundleNameList.Clear();
          solobattleScene.Initialize(fieldPartyUnitVOList);

          solobattleScene.ClearEventOnEnterComplete();
          // Only on a restart are the units' HP and MP refreshed from save data.
          if (restartFlg)
          {
            solobattleScene.soloBattleField.UpdateUnitsHpAndMpFromSaveData();
          }
          solobattleScene.onEnterComplete += App.sceneLoader.DisableAllBackground;
        },
        true
      );
    }

    void BuildAsseBundleList(List<UnitVO> fieldPartyUnitVOList, List<SoloBattlePointVO> pointVOList)
    {
      loadAssetBundleNameList = Scenes.ExpeditionMenu.Solo.FieldMapAssets.GetAssetBundleNameList(
        fieldPartyUnitVOList,
        pointVOList
      );
    }

    void Initialize(List<UnitVO> fieldPartyUnitVOList)
    {
      // In the tutorial the field always starts from a reset save.
      if (App.core.playerVO.is_tutorial)
      {
        Battle.Solo.SaveData.Instance.Reset();
      }

      _assets = new Scenes.ExpeditionMenu.Solo.FieldMapAssets(assetBundleNameToAssetMap);


      var unitVOList = new List<FieldMapUnitVO>();

      // Each party unit is wrapped with its face icon and chip, both looked up by image_name.
      foreach (var unitVO in fieldPartyUnitVOList)
      {
        var fieldMapUnitVO = new FieldMapUnitVO(
          unitVO,
          _assets.FindFaceIconTexture(unitVO.image_name),
          _assets.FindCharaChip(unitVO.image_name)
        );

        unitVOList.Add(fieldMapUnitVO);
      }

      List<SoloBattlePointVO> pointVOList = App.core.currentSoloBattleFieldVO.points;
      // The points are changed in place, so App.core's current field VO keeps the map part and
      // object GameObjects found by their codes.
      foreach (var pointVO in pointVOList)
      {
        pointVO.mapPartGO = _assets.FindMapPart(pointVO.field_map_part_code);
        pointVO.mapObjectGO = _assets.FindMapObject(pointVO.field_map_object_code);
      }

      // Surrender is handed in as the field's surrender callback.
      soloBattleField.Initialize(
        unitVOList,
        pointVOList,
        _assets.FindBgGO(),
        Surrender
      );

      soloBattleField.onStartBattle += StartSoloBattle;
      soloBattleField.onExit += Exit;

      // bgm_path is used only when it appears in BGMName.names; otherwise a warning is logged and
      // no BGM is set.
      if (BGMName.names.Contains(App.core.currentSoloBattleFieldVO.bgm_path))
      {
        bgmName = App.core.currentSoloBattleFieldVO.bgm_path;
      }
      else
      {
        UnityEngine.Debug.logger.LogWarning("Warning", "not found bgm:" + App.core.currentSoloBattleFieldVO.bgm_path);
        bgmName = bgmNone;
      }
    }

    protected override void Update()
    {
      if (_effectFinished && _expeditionResultVO != null)
      {
        // The flag and the result are reset so the hand-off to the result scene runs once.
        _effectFinished = false;
        _Exit(_expeditionResultVO);
        _expeditionResultVO = null;
      }
    }

    public void StartSoloBattle(int pointCode, int enemyGroupCode)
    {
      WindowManager.CloseAllWindow();

      EffectManager.PlayEffect(
        _battleEncountEffectPrefab,
        () =>
        {
          // is_tutorial is read when the effect ends, not when the battle is requested.
          if (App.core.playerVO.is_tutorial)
          {
            TutorialSoloBattleScene.Load(pointCode, enemyGroupCode);
          }
          else
          {
            SoloBattleScene.Load(pointCode, enemyGroupCode);
          }
        },
        true
      );
    }

    public static void LoadAfterWonBattle()
    {
      App.core.currentSoloBattle = null;
      UnityEngine.Debug.logger.LogWarning("SoloBattleFieldScene", "App.core.currentSoloBattle = null");

      SceneLoader.Instance.LoadSceneAsync(
        "SoloBattleField",
        (scene) =>
        {
          App.sceneLoader.ClearCachedScenes();

          var s = scene as SoloBattleFieldScene;
          // The cleared point is updated at load time, but clearing the current battle point waits
          // until the scene has finished entering.
          s.soloBattleField.UpdateClearedPoint();

          // The handler is declared as null first so the lambda can refer to itself and
          // unsubscribe, which makes it run once.
          Action callback = null;

          callback = () =>
          {
            s.onEnterComplete -= callback;
            s.soloBattleField.ClearCurrentBattlePoint();
          };

          s.onEnterComplete += callback;
        });
    }

    public void Exit()
    {
      WindowManager.CloseAllWindow();
      // The win BGM starts at once, and the effect and the server Exit request run at the same
      // time.
      SoundManager.Instance.PlayBGM("result_win");

      EffectManager.PlayEffect(
        _soloBattleAchieveEffectPrefab,
        () =>
        {
          _soloBattleField.Dispose();

          if (mainContentGO != null)
          {
            // The map and status are hidden behind the black image while the result is awaited.
            mainContentGO.FindDeep("BlackImage", true).SetActive(true);
            mainContentGO.FindDeep("FieldMap", true).SetActive(false);
            mainContentGO.FindDeep("FieldStatus", true).SetActive(false);
          }

          _effectFinished = true;
        },
        true
      );

      App.proxy.soloBattleProxy.Exit((expeditionResultVO) =>
      {
        // Only stores the result; Update does the hand-off once the effect has also finished.
        _expeditionResultVO = expeditionResultVO;
      });
    }

    void _Exit(ExpeditionResultVO expeditionResultVO)
    {
      Battle.BattleAssets.Instance.Clear();

      Battle.Solo.SaveData.Instance.Reset();

      // 遅延ロードのためバトル終了後アンロード
      assetBundleNameToAssetMap.Clear();     

      // The object is destroyed when this scene quits.
      onQuitComplete += () =>
      {
        // SoloBattleField シーンから戻ったときにすぐに回収する
        UnityEngine.Object.Destroy(gameObject);
      };

      // The result scene builds its own bundle list from the result before its assets load, then
      // is initialized with it.
      SceneLoader.Instance.LoadSceneAsync(
       "ExpeditionResultExp",
       (scene) =>
       {
         var s = scene as ExpeditionResultExpSceneController;

         s.BuildLoadAsseBundleNameList(expeditionResultVO);
       },
       (scene) =>
       {
         var s = scene as ExpeditionResultExpSceneController;

         s.Initialize(
           expeditionResultVO,
           -1
         );
       },
     true
   );
    }

    public static void Abort()
    {
      // Loads the field scene only to get its instance, tears it down and reports the surrender.
      // After the main menu has loaded, the cached scenes are cleared and the overlay is entered.
      Battle.BattleAssets.Instance.Clear();

      SceneLoader.Instance.LoadSceneAsync(
        "SoloBattleField",
        (scene) =>
        {
          var s = scene as SoloBattleFieldScene;
          s.soloBattleField.Dispose();

          Battle.Solo.SaveData.Instance.Reset();

          // 遅延ロードのためバトル終了後アンロード
          s.assetBundleNameToAssetMap.Clear();           

          s.onQuitComplete += () =>
          {
            // SoloBattleField シーンから戻ったときにすぐに回収する
            Destroy(s.gameObject);
          };

          App.proxy.soloBattleProxy.Surrender(() =>
          {
            MainMenuSceneController.Load(() =>
            {
              App.sceneLoader.ClearCachedScenes();
              SceneLoader.Instance.EnterOverlay();
            });
          });
        }
        );
    }

    /// <summary>
    /// 撤退
    /// </summary>
    public void Surrender()
    {
      // Battle assets are cleared at once, while the rest waits for the lost effect and then for
      // the server to confirm the surrender.
      Battle.BattleAssets.Instance.Clear();

      EffectManager.PlayEffect(
        _lostEffectPrefab,
        () =>
        {
          _soloBattleField.Dispose();

          App.proxy.soloBattleProxy.Surrender(() =>
          {
            Battle.Solo.SaveData.Instance.Reset();

            // 遅延ロードのためバトル終了後アンロード
            assetBundleNameToAssetMap.Clear();

            onQuitComplete += () =>
            {
              // SoloBattleField シーンから戻ったときにすぐに回収する
              Destroy(gameObject);
            };

            MainMenuSceneController.Load(
              SceneLoader.Instance.EnterOverlay
            );
          });
        },
        true
      );
    }
  }
}
