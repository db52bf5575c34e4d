/*
 * Drives the evolve confirmation screen. Initialize stores the unit, its evolve data and the two
 * result face icon paths. BuildLoadAsseBundleNameList queues those textures for loading. Each time
 * the screen is entered, the handler registered in Awake instantiates the item icon texture holder
 * and fills the base unit, the required items and souls, and both result panels from the stored
 * values, so Initialize must run first. SetRequireItems and SetRequireSouls record shortage flags.
 * The tab switch and SetEvolveButtonInterActive read those flags to show the lack logo and enable
 * the evolve button for the chosen payment. OnClickEvolveButton confirms, sends the evolve request
 * and loads the Evolve scene with its result.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.UI;
using Jalriren.Core;
using Jalriren.VO;
using Jalriren.Util;
using Jalriren.Proxy;
using Jalriren.Json;

//
//
// 進化確認画面
//
//
namespace Jalriren.SceneController
{
    /// <summary>
    /// Confirmation screen shown before a unit evolves. It owns the item icon texture holder that
    /// it instantiates on enter and releases in Dispose.
    /// </summary>
    public class BeforeEvolveSceneController : SceneControllerBase
    {
        //----------------
        // Property.
        //----------------
        public override string sceneName
        {
            get { return "BeforeEvolve"; }
        }
        public override string explainText
        {
            get { return string.Empty; }
        }

        //----------------
        // Private
        //----------------
        private UnitVO _unitVO;
        /// <summary>
        /// Evolve requirements and results for _unitVO: the required item list, soul codes and
        /// counts, and the success and accident job data that fill the two result panels.
        /// </summary>
        private EvolveVO _evolveVO;
        /// <summary>
        /// Asset bundle names of the post-evolve face icons. They index assetBundleNameToAssetMap,
        /// so they must be among the names queued by BuildLoadAsseBundleNameList. An empty accident
        /// path leaves the accident icon's texture unchanged.
        /// </summary>
        private string _successFaceIconPath = string.Empty;
        private string _accidentFaceIconPath = string.Empty;

        //----------------
        // UI
        //----------------
        [SerializeField] GameObject _baseUnitGO;
        [SerializeField] GameObject _requireMaterialsGO;
        [SerializeField] GameObject _normalEvolveUnitGO;
        [SerializeField] GameObject _accidentEvolveUnitGO;
        [SerializeField] Toggle _notAccidentToggle;
        [SerializeField] CherryButton _evolveButton;

        //----------------
        // Common Texture.
        //----------------
        [SerializeField] GameObject _itemIconTexturesPrefab;
        /// <summary>
        /// Instantiated from the prefab on every enter and used for item and soul icon textures.
        /// Dispose destroys it.
        /// </summary>
        ItemIconTextures _itemIconTextures;

        /// <summary>
        /// Values of _selectedSoulTab: 0 pays with the almighty soul, 1 with the kind-specific
        /// soul. OnClickEvolveButton turns the value into the soul code it sends.
        /// </summary>
        const int SELECT_ALMIGHTY_SOUL = 0;
        const int SELECT_KIND_SOUL = 1;
        /// <summary>
        /// Background color given to the accident panel when an accident result exists, converted
        /// by Utils.ConvertHexToColor.
        /// </summary>
        public const uint ACCIDENT_BACK_COLOR = 0xEE57FFFF;
        int _selectedSoulTab;
        /// <summary>
        /// Shortage flags set by SetRequireItems and SetRequireSouls. The tab switch and the evolve
        /// button read them, so they hold meaningful values only after those two methods have run
        /// on enter.
        /// </summary>
        bool _isLackAlMightySoul;
        bool _isLackKindSoul;
        bool _isLackItem;

        //----------------
        // Unity Methods.
        //----------------
        protected override void Awake()
        {
            base.Awake();

            _baseUnitGO = transform.FindDeep("BaseUnit").gameObject;

            // 進化元の式姫LongタップしてUnitDetailSceneへ
            var unitIconGO = _baseUnitGO.FindDeep("UnitFaceIconSimple");
            var longTap = unitIconGO.GetComponent<LongTap>();
            // The long tap handler is attached once here. The unit it opens arrives later through
            // Initialize, which is why OnLongTapUnitIcon checks for null.
            longTap.onLongTap += () =>
            {
                OnLongTapUnitIcon();
            };

            _requireMaterialsGO = transform.FindDeep("RequireMaterials").gameObject;

            _normalEvolveUnitGO = transform.FindDeep("NormalEvolveUnit").gameObject;
            _accidentEvolveUnitGO = transform.FindDeep("AccidentEvolveUnit").gameObject;

            _evolveButton = transform.FindDeep("EvolveButton").GetComponent<CherryButton>();
            _notAccidentToggle = transform.FindDeep("NotAccidentToggle").GetComponent<Toggle>();

            // Order matters here. The texture holder must exist before SetRequireItems and
            // SetKindSoulImageAndLabel ask it for icons. The item and soul passes must also set
            // the lack flags before OnChangeSelectedSoulTab evaluates the button.
            onBeforeEnter += () =>
            {
                // Create ItemIconTextures.
                var obj = Instantiate(_itemIconTexturesPrefab) as GameObject;
                _itemIconTextures = obj.GetComponent<ItemIconTextures>();

                SetBaseUnit();
                SetRequireItems();
                SetRequireSouls();
                SetAfterNormalEvolveUnit();
                SetAfterAccidentEvolveUnit();

                // Every enter resets the payment choice to the kind soul tab. Running the tab
                // change also refreshes the lack logo and the evolve button for that choice.
                _selectedSoulTab = SELECT_KIND_SOUL;
                OnChangeSelectedSoulTab(_selectedSoulTab);
            };

            // Back returns to unit selection and lets that controller queue its asset bundles
            // while the scene loads.
            onReturnButtonClickDefault = () =>
            {
                SceneLoader.Instance.LoadSceneAsync("EvolveUnitSelect",
                    (SceneControllerBase controller) =>
                    {
                        var c = controller as EvolveUnitSelectSceneController;
                        c.BuildLoadAsseBundleNameList();
                    });
            };
        }

        // 表示開始、再表示時によばれる
        public void Initialize(UnitVO unitVO, EvolveVO evolveVO, string successFaceIconPath, string accidentIconImagePath)
        {
            _unitVO = unitVO;
            _evolveVO = evolveVO;
            _successFaceIconPath = successFaceIconPath;
            _accidentFaceIconPath = accidentIconImagePath;
        }

        /// <summary>
        /// The face texture is looked up by face_icon_image_path, which BuildLoadAsseBundleNameList
        /// adds to the load list.
        /// </summary>
        void SetBaseUnit()
        {
            var unitInfo = _baseUnitGO.GetComponent<UnitInfoGameObject>();
            unitInfo.SetData(_unitVO, assetBundleNameToAssetMap[_unitVO.face_icon_image_path] as Texture2D);
        }

        /// <summary>
        /// Fills the pre-built item rows in child order. Row i shows the i-th required item with
        /// the count owned in important inventory and " / required". Rows past itemVOs.Count are
        /// hidden and blanked. For example, with 2 items and 4 rows, rows 0 and 1 are filled and
        /// rows 2 and 3 are emptied. Any shortage sets _isLackItem, which turns on the lack logo.
        /// </summary>
        void SetRequireItems()
        {
            var materialList = _requireMaterialsGO.FindDeep("RequireItemsList").gameObject;

            int i = 0;
            // Reset before the loop so that a redisplay does not keep a shortage from an earlier
            // unit.
            _isLackItem = false;
            foreach (Transform transform in materialList.transform)
            {
                var nameGO = transform.FindDeep("ItemIcon", true).gameObject;
                var nameText = transform.FindDeep("ItemNameText").GetComponent<Text>();
                var haveNumText = transform.FindDeep("HaveNumValue").GetComponent<Text>();
                var requireNumText = transform.FindDeep("RequireNumValue").GetComponent<Text>();

                if (i < _evolveVO.itemVOs.Count)
                {
                    var inventoryNum = App.proxy.inventoryProxy.GetItemNumFromImportant(_evolveVO.itemVOs[i].code);
                    var requireNum = _evolveVO.itemVOs[i].num;

                    nameGO.SetActive(true);
                    nameGO.GetComponent<ItemIcon>().SetItemIcon(_evolveVO.itemVOs[i], _itemIconTextures);
                    nameText.text = _evolveVO.itemVOs[i].name;
                    haveNumText.text = inventoryNum.ToString();
                    requireNumText.text = " / " + requireNum;
                    // Example: owning 2 when 3 are needed shows "2 / 3" with the owned count in
                    // the lack color and marks a shortage. Owning 3 or more keeps it white.
                    if (inventoryNum < requireNum)
                    {
                        _isLackItem = true;
                        haveNumText.color = Utils.ConvertHexToColor(0xFF4E4EFF);
                    }
                    else
                    {
                        haveNumText.color = Color.white;
                    }
                }
                else
                {
                    nameGO.SetActive(false);
                    requireNumText.text =
                    haveNumText.text =
                    nameText.text = string.Empty;
                }
                i++;
            }

            var lackMaterialLogo = _requireMaterialsGO.FindDeep("RequireItemLabel").FindDeep("LackMaterialLogo", true);
            lackMaterialLogo.SetActive(_isLackItem);
        }

        /// <summary>
        /// Shows the required count for both payment choices and compares each with soul inventory
        /// to set its own lack flag. Only the required number is displayed; it is colored when the
        /// player is short.
        /// </summary>
        void SetRequireSouls()
        {
            var requireSouls = _requireMaterialsGO.FindDeep("Souls").gameObject;
            //「すべて」
            var requireAlMightySouls = requireSouls.FindDeep("RequireAlMightySouls").gameObject;
            var alMightyNumText = requireAlMightySouls.FindDeep("NumValue").GetComponent<Text>();
            alMightyNumText.text = _evolveVO.require_almighty_soul_num.ToString();
            // Almighty souls are counted by the game-wide code in gameInfoVO, kind souls by the
            // code in the evolve data. Example: needing 5 while owning 4 sets the flag.
            _isLackAlMightySoul = InventoryProxy.GetItemNumFromSoul(App.core.gameInfoVO.almighty_soul_item_code) < _evolveVO.require_almighty_soul_num;
            if (_isLackAlMightySoul)
            {
                alMightyNumText.color = Utils.ConvertHexToColor(0xFF4E4EFF);
            }
            else
            {
                alMightyNumText.color = Color.white;
            }
            //「１種類」
            var requireKindSouls = requireSouls.FindDeep("RequireKindSouls").gameObject;
            var kindNumText = requireKindSouls.FindDeep("NumValue").GetComponent<Text>();
            kindNumText.text = _evolveVO.require_soul_num.ToString();
            _isLackKindSoul = InventoryProxy.GetItemNumFromSoul(_evolveVO.require_soul_code) < _evolveVO.require_soul_num;
            if (_isLackKindSoul)
            {
                kindNumText.color = Utils.ConvertHexToColor(0xFF4E4EFF);
            }
            else
            {
                kindNumText.color = Color.white;
            }

            SetKindSoulImageAndLabel();
        }

        /// <summary>
        /// Matches require_soul_code against the five weapon soul codes from gameInfoVO in order,
        /// setting the icon index and the one-character label. Any code that matches none of them
        /// falls to the final branch.
        /// </summary>
        void SetKindSoulImageAndLabel()
        {
            // 必要なソウルの種類でアイコンを変える
            var requireSouls = _requireMaterialsGO.FindDeep("Souls").gameObject;
            var requireKindSouls = requireSouls.FindDeep("RequireKindSouls").gameObject;
            var kindSoulIcon = requireKindSouls.FindDeep("Icon").GetComponent<RawImage>();
            var kindNameText = requireKindSouls.FindDeep("KindName").GetComponent<Text>();
            if (_evolveVO.require_soul_code == App.core.gameInfoVO.sword_soul_item_code)
            {
                kindSoulIcon.texture = _itemIconTextures.GetSoulIconTexture(1);
                kindNameText.text = "刀";
            }
            else if (_evolveVO.require_soul_code == App.core.gameInfoVO.spear_soul_item_code)
            {
                kindSoulIcon.texture = _itemIconTextures.GetSoulIconTexture(2);
                kindNameText.text = "槍";
            }
            else if (_evolveVO.require_soul_code == App.core.gameInfoVO.axe_soul_item_code)
            {
                kindSoulIcon.texture = _itemIconTextures.GetSoulIconTexture(3);
                kindNameText.text = "斧";
            }
            else if (_evolveVO.require_soul_code == App.core.gameInfoVO.bow_soul_item_code)
            {
                kindSoulIcon.texture = _itemIconTextures.GetSoulIconTexture(4);
                kindNameText.text = "弓";
            }
            else if (_evolveVO.require_soul_code == App.core.gameInfoVO.magic_soul_item_code)
            {
                kindSoulIcon.texture = _itemIconTextures.GetSoulIconTexture(5);
                kindNameText.text = "術";
            }
            else
            {
                kindSoulIcon.texture = _itemIconTextures.GetSoulIconTexture(6);
                kindNameText.text = "回";
            }
        }

        /// <summary>
        /// Flips between the two payment choices, then redraws the tab, the label highlights, the
        /// lack logo and the button.
        /// </summary>
        public void OnClickSelectedSoulTab()
        {
            _selectedSoulTab = (_selectedSoulTab == SELECT_ALMIGHTY_SOUL) ? SELECT_KIND_SOUL : SELECT_ALMIGHTY_SOUL;
            OnChangeSelectedSoulTab(_selectedSoulTab);
        }

        /// <summary>
        /// Shows the tab graphic of the chosen choice, highlights its KindName label in yellow and
        /// the other in white, and drives the lack logo from that choice's flag only. Example: on
        /// the almighty tab with enough almighty souls but too few kind souls, the logo is hidden.
        /// </summary>
        void OnChangeSelectedSoulTab(int selectType)
        {
            var requireMaterialObj = _requireMaterialsGO.FindDeep("Souls");
            var selectedTab = requireMaterialObj.FindDeep("SelectedTab").gameObject;
            var isAlMighty = (selectType == SELECT_ALMIGHTY_SOUL);
            selectedTab.FindDeep("KindSoulTab", true).SetActive(!isAlMighty);
            selectedTab.FindDeep("AlMightySoulTab", true).SetActive(isAlMighty);

            var lackItemNumTextKind = requireMaterialObj.FindDeep("RequireKindSouls").FindDeep("KindName").GetComponent<Text>();
            var lackItemNumTextAl = requireMaterialObj.FindDeep("RequireAlMightySouls").FindDeep("KindName").GetComponent<Text>();
            var lackSoulLogo = _requireMaterialsGO.FindDeep("RequireSoulsLabel").FindDeep("LackSoulLogo", true);

            if (isAlMighty)
            {
                lackItemNumTextAl.color = Color.yellow;
                lackItemNumTextKind.color = Color.white;
                lackSoulLogo.SetActive(_isLackAlMightySoul);
            }
            else
            {
                lackItemNumTextAl.color = Color.white;
                lackItemNumTextKind.color = Color.yellow;
                lackSoulLogo.SetActive(_isLackKindSoul);
            }

            SetEvolveButtonInterActive();
        }

        /// <summary>
        /// The button is enabled only when the items and the souls of the selected choice both
        /// suffice. On the kind tab with _isLackKindSoul set, it stays disabled even if almighty
        /// souls are plentiful.
        /// </summary>
        void SetEvolveButtonInterActive()
        {
            if (_selectedSoulTab == SELECT_ALMIGHTY_SOUL)
            {
                _evolveButton.SetInterActive(_isLackAlMightySoul == false && _isLackItem == false);
            }
            else
            {
                _evolveButton.SetInterActive(_isLackKindSoul == false && _isLackItem == false);
            }
        }

        /// <summary>
        /// Fills the success panel from the success_job_* fields. The exp gauge is exp divided by
        /// next exp; for example, 30 of 120 fills a quarter.
        /// </summary>
        void SetAfterNormalEvolveUnit()
        {
            // Joｂ名
            _normalEvolveUnitGO.FindDeep("JobNameText").GetComponent<Text>().text = _evolveVO.success_job_name;
            // 進化後Job Lv.
            var lvStr = "Lv." + _evolveVO.success_job_level;
            _normalEvolveUnitGO.FindDeep("LevelValue").GetComponent<Text>().text = lvStr;
            // 経験値バーの表示
            _normalEvolveUnitGO.FindDeep("ExpGauge").GetComponent<Image>().fillAmount = (float)_evolveVO.success_job_exp / (float)_evolveVO.success_job_next_exp;
            // 職種アイコンセット
            _normalEvolveUnitGO.FindDeep("JobKindIcon").GetComponent<JobKindIcon>().SetJobKindIconFromJobKind(_evolveVO.success_job_kind);
            // レアリティの星を取得し表示
            _normalEvolveUnitGO.FindDeep("RarityStars").GetComponent<RarityStars>().InstantiateRarityStars(_evolveVO.success_job_rarity);
            // ボーナスアイコン
            _normalEvolveUnitGO.FindDeep("BonusIcon").GetComponent<BonusIcon>().SetBonusIcon(_unitVO);
            // 式姫画像を差し替える
            var unitIconScript = _normalEvolveUnitGO.FindDeep("UnitFaceIconSimple").GetComponent<UnitFaceIcon>();
            unitIconScript.SetJobKindColor(_evolveVO.success_job_kind);	// 職種アイコンでデフォの画像と色が変わる
            // The texture comes from the preloaded map, keyed by the success path queued in
            // BuildLoadAsseBundleNameList.
            unitIconScript.SetUnitIcon(assetBundleNameToAssetMap[_successFaceIconPath] as Texture2D);

            // 星の数の取得＆レアリティに合わせて表示
            Image[] images = new Image[10];
            var rateImgaeParentObj = _normalEvolveUnitGO.FindDeep("RateImages");
            images[0] = rateImgaeParentObj.FindDeep("Image0").GetComponent<Image>();
            images[1] = rateImgaeParentObj.FindDeep("Image1").GetComponent<Image>();
            images[2] = rateImgaeParentObj.FindDeep("Image2").GetComponent<Image>();
            images[3] = rateImgaeParentObj.FindDeep("Image3").GetComponent<Image>();
            images[4] = rateImgaeParentObj.FindDeep("Image4").GetComponent<Image>();
            images[5] = rateImgaeParentObj.FindDeep("Image5").GetComponent<Image>();
            images[6] = rateImgaeParentObj.FindDeep("Image6").GetComponent<Image>();
            images[7] = rateImgaeParentObj.FindDeep("Image7").GetComponent<Image>();
            images[8] = rateImgaeParentObj.FindDeep("Image8").GetComponent<Image>();
            images[9] = rateImgaeParentObj.FindDeep("Image9").GetComponent<Image>();
            // j is shared by both loops. The first loop enables the first star_num images, and the
            // second continues from there, hiding the rest. With 3 stars, Image0 to Image2 are
            // shown and Image3 to Image9 are hidden.
            int j = 0;
            for (; j < _evolveVO.success_job_star_num; j++)
            {
                images[j].enabled = true;
            }
            for (; j < 10; j++)
            {
                images[j].enabled = false;
            }
        }

        /// <summary>
        /// A star count of zero or less means there is no accident result. In that case the
        /// background turns white, the toggle and every child are hidden, and the method returns
        /// early. Otherwise the panel is restored and its fields are filled from the accident data.
        /// </summary>
        void SetAfterAccidentEvolveUnit()
        {
            if (_evolveVO.accident_job_star_num <= 0)
            {
                // 事故進化の式姫がいない
                _accidentEvolveUnitGO.GetComponent<Image>().color = Color.white;
                // The toggle is only hidden; OnClickEvolveButton still reads its isOn value.
                _notAccidentToggle.gameObject.SetActive(false);
                // 子を非表示
                foreach (Transform child in _accidentEvolveUnitGO.transform)
                {
                    child.gameObject.SetActive(false);
                }
                return;
            }

            // 事故進化の式姫がいた
            // 背景を元に戻す
            _accidentEvolveUnitGO.GetComponent<Image>().color = Utils.ConvertHexToColor(ACCIDENT_BACK_COLOR);
            _notAccidentToggle.gameObject.SetActive(true);
            // 子を表示
            foreach (Transform child in _accidentEvolveUnitGO.transform)
            {
                child.gameObject.SetActive(true);
            }

            // Joｂ名
            _accidentEvolveUnitGO.FindDeep("JobNameText").GetComponent<Text>().text = _evolveVO.accident_job_name;
            // 進化後Job Lv.
            var lvStr = "Lv." + _evolveVO.accident_job_level;
            _accidentEvolveUnitGO.FindDeep("LevelValue").GetComponent<Text>().text = lvStr;
            // 経験値バーの表示
            _accidentEvolveUnitGO.FindDeep("ExpGauge").GetComponent<Image>().fillAmount = (float)_evolveVO.accident_job_exp / (float)_evolveVO.accident_job_next_exp;
            // 職種アイコンセット
            _accidentEvolveUnitGO.FindDeep("JobKindIcon").GetComponent<JobKindIcon>().SetJobKindIconFromJobKind(_evolveVO.success_job_kind);
            // レアリティの星を取得し表示
            _accidentEvolveUnitGO.FindDeep("RarityStars").GetComponent<RarityStars>().InstantiateRarityStars(_evolveVO.accident_job_rarity);
            // ボーナスアイコン
            _accidentEvolveUnitGO.FindDeep("BonusIcon").GetComponent<BonusIcon>().SetBonusIcon(_unitVO);
            // 式姫画像を差し替える
            var unitIconScript = _accidentEvolveUnitGO.FindDeep("UnitFaceIconSimple").GetComponent<UnitFaceIcon>();
            unitIconScript.SetJobKindColor(_evolveVO.accident_job_kind);	// 職種アイコンでデフォの画像と色が変わる
            // With an empty accident path, nothing was queued for loading, so the icon keeps its
            // current texture.
            if (_accidentFaceIconPath != string.Empty)
            {
                unitIconScript.SetUnitIcon(assetBundleNameToAssetMap[_accidentFaceIconPath] as Texture2D);
            }

            // 星の数の取得＆レアリティに合わせて表示
            Image[] images = new Image[10];
            var rateImgaeParentObj = _accidentEvolveUnitGO.FindDeep("RateImages");
            images[0] = rateImgaeParentObj.FindDeep("Image0").GetComponent<Image>();
            images[1] = rateImgaeParentObj.FindDeep("Image1").GetComponent<Image>();
            images[2] = rateImgaeParentObj.FindDeep("Image2").GetComponent<Image>();
            images[3] = rateImgaeParentObj.FindDeep("Image3").GetComponent<Image>();
            images[4] = rateImgaeParentObj.FindDeep("Image4").GetComponent<Image>();
            images[5] = rateImgaeParentObj.FindDeep("Image5").GetComponent<Image>();
            images[6] = rateImgaeParentObj.FindDeep("Image6").GetComponent<Image>();
            images[7] = rateImgaeParentObj.FindDeep("Image7").GetComponent<Image>();
            images[8] = rateImgaeParentObj.FindDeep("Image8").GetComponent<Image>();
            images[9] = rateImgaeParentObj.FindDeep("Image9").GetComponent<Image>();
            // Same star logic as the success panel, driven by accident_job_star_num.
            int j = 0;
            for (; j < _evolveVO.accident_job_star_num; j++)
            {
                images[j].enabled = true;
            }
            for (; j < 10; j++)
            {
                images[j].enabled = false;
            }
        }

        /// <summary>
        /// Takes the toggle state and the soul code for the selected tab at click time, then opens
        /// a modal confirmation. The evolve request runs only on Yes. Its callback loads the Evolve
        /// scene, queuing that scene's bundles before loading and initializing it with the returned
        /// unit and story afterwards.
        /// </summary>
        public void OnClickEvolveButton()
        {
            // dontAccidentがtrue:事故進化しない（高レア確定）,false:事故進化する
            bool dontAccident = _notAccidentToggle.isOn;
            int useSoulCode;
            // すべてのソウルなら魂玉コードを関数に渡し、そうでないなら必要な魂玉のコードを渡す
            if (_selectedSoulTab == SELECT_ALMIGHTY_SOUL)
            {
                useSoulCode = App.core.gameInfoVO.almighty_soul_item_code;
            }
            else
            {
                useSoulCode = _evolveVO.require_soul_code;
            }

            var win = YesNoWindow.Build(
                "進化",
                "式姫を進化させますか？\n" +
                "※進化元の式姫から、以下の内容が引き継がれます\n" +
                "経験値50%\n" +
                "心技体値・心技体ポイント\n" +
                "ボーナス\n" +
                "特性・技・術",
                () =>
                {
                    // dontAccident and useSoulCode are locals captured at click time. Changing the
                    // tab or the toggle while the window is open does not alter what is sent.
                    App.proxy.evolveProxy.Evolve(_unitVO, dontAccident, useSoulCode, (unitVO, storyVO, partyAlert) =>
                    {
                        // 進化シーンへ遷移
                        SceneLoader.Instance.LoadSceneAsync("Evolve",
                            (SceneControllerBase controller) =>
                            {
                                var c = controller as EvolveSceneController;
                                c.BuildLoadAsseBundleNameList();
                            },
                            (SceneControllerBase controller) =>
                            {
                                var c = controller as EvolveSceneController;
                                c.Initialize(unitVO, storyVO);
                            });
                    });
                });
            WindowManager.OpenWithModal(win);

        }

        //----------------
        // UI Event.
        //----------------
        void OnLongTapUnitIcon()
        {
            // Ignores the tap until Initialize has supplied a unit. The detail screen's return
            // action reloads the evolve unit selection scene.
            if (_unitVO == null)
            {
                return;
            }

            UnitDetailSceneController.Load(
                _unitVO
                , App.core.unitVOs
                , () =>
                {
                    EvolveUnitSelectSceneController.Load();
                }
            );

        }

        /// <summary>
        /// Queues the bundles this screen reads before it opens: the source face icon, the success
        /// face icon and the accident face icon when its path is not empty. The same paths are
        /// later used as keys into assetBundleNameToAssetMap.
        /// </summary>
        public void BuildLoadAsseBundleNameList(UnitVO unitVO, string successFaceIconPath, string accidentFaceIconPath = "")
        {
            // 進化元の式姫アイコン画像
            loadAssetBundleNameList.Add(unitVO.face_icon_image_path);
            loadAssetBundleNameList.Add(successFaceIconPath);

            if (accidentFaceIconPath != string.Empty)
            {
                loadAssetBundleNameList.Add(accidentFaceIconPath);
            }
        }

        /// <summary>
        /// Finishing the quit releases the texture holder through Dispose.
        /// </summary>
        protected override void OnQuitCompleteLocal()
        {
            // コレクションされないクラスがあるのでいっぱい捨てる.

            Dispose();
        }

        //----------------
        // Funcs.
        //----------------
        public override void Dispose()
        {
            // Destroys the holder instantiated on enter and clears the reference so that a second
            // call skips it, then runs the base cleanup.
            if (_itemIconTextures != null)
            {
                Destroy(_itemIconTextures.gameObject);
                _itemIconTextures = null;
            }
            base.Dispose();
        }
    }
}
