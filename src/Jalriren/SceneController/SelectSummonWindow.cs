/*
 * Modal window for one chosen summon, offering two ways to pay: the summon's own soul, or the
 * almighty soul whose code comes from gameInfoVO. Build instantiates the prefab published by
 * SelectListSceneController, so that scene's Awake must already have run. Build then calls
 * Initialize, which fills both info panels with an icon, a name, the required count and the held
 * count. Each button is enabled only when the inventory holds enough of its soul. A button click
 * closes the window, calls Summon with the summon code and the chosen soul code, and loads the
 * "SelectSummon" scene. Dispose destroys the window's GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using Jalriren.Proxy;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.UI;
using Jalriren.Util;

namespace Jalriren.SceneController
{
    public class SelectSummonWindow : WindowBase
    {
        #region Serialize Fields
        [SerializeField] GameObject _soulInfoGO;
        [SerializeField] GameObject _almightySoulInfoGO;

        [SerializeField] GameObject _useSoulButtonGO;
        [SerializeField] GameObject _useAlmightySoulButtonGO;
        [SerializeField] GameObject _soulIconTexturePrefab;

        #endregion
        protected override void Awake()
        {
            base.Awake();
        }
        
        /// <summary>
        /// Returns the window already filled in for this summon; opening it is left to the caller,
        /// as SelectSummonListItem does with WindowManager.OpenWithModal.
        /// </summary>
        public static SelectSummonWindow Build(SummonVO summonVO)
        {
            var window = Instantiate(SelectListSceneController.selectSummonWindowPrefab).GetComponent<SelectSummonWindow>();
            window.Initialize(summonVO);
            return window;
        }

        public void OnClickCloseButton()
        {
            AnimationClose();
        }

        /// <summary>
        /// Private, so it runs only through Build. Each panel and button is filled with the same
        /// pattern: icon from SoulIconTextures, name from JobVO, required count from the summon,
        /// held count from the inventory.
        /// </summary>
        private void Initialize(SummonVO summonVO)
        {
            //------------------------------------
            //追加ソウル情報セット
            //------------------------------------
            //アイコン画像をセット
            RawImage soulIconImage =  _soulInfoGO.FindDeep("Icon").GetComponent<RawImage>();
            soulIconImage.texture = (Texture) _soulIconTexturePrefab.GetComponent<SoulIconTextures> ().GetIcon (summonVO.require_soul_code);
            //ソウル名をセット
            Text soulName =  _soulInfoGO.FindDeep("Name").GetComponent<Text>();
            soulName.text = JobVO.getSoulKindName(summonVO.require_soul_code);
            //必要数
            Text requireNum =  _soulInfoGO.FindDeep("RequireNum").GetComponent<Text>();
            requireNum.text = summonVO.require_soul_num.ToString();
            //所持数
            Text haveNum =  _soulInfoGO.FindDeep("HaveSoulInfo").FindDeep("HaveNum").GetComponent<Text>();
            // The held count shown comes from the static InventoryProxy.GetItemNumFromSoul, while
            // the enable checks below use the inventory proxy instance's HasEnoughSoul.
            haveNum.text = InventoryProxy.GetItemNumFromSoul(summonVO.require_soul_code).ToString ();
            //ボタンラベル
            RawImage buttonLabel =  _useSoulButtonGO.FindDeep("Icon").GetComponent<RawImage>();
            buttonLabel.texture = (Texture) _soulIconTexturePrefab.GetComponent<SoulIconTextures> ().GetIcon (summonVO.require_soul_code);
            Text buttonText =  _useSoulButtonGO.FindDeep("Text").GetComponent<Text>();
            buttonText.text = JobVO.getSoulKindName(summonVO.require_soul_code) + "を使う";
            //------------------------------------
            //全能ソウル情報セット
            //------------------------------------
            //アイコン画像をセット
            RawImage allSoulIconImage =  _almightySoulInfoGO.FindDeep("Icon").GetComponent<RawImage>();
            allSoulIconImage.texture = (Texture) _soulIconTexturePrefab.GetComponent<SoulIconTextures> ().GetIcon (App.core.gameInfoVO.almighty_soul_item_code);
            //ソウル名をセット
            Text allSoulName =  _almightySoulInfoGO.FindDeep("Name").GetComponent<Text>();
            allSoulName.text = JobVO.getSoulKindName(App.core.gameInfoVO.almighty_soul_item_code);
            //必要数をセット
            Text allSoulRequireNum =  _almightySoulInfoGO.FindDeep("RequireNum").GetComponent<Text>();
            allSoulRequireNum.text = summonVO.require_almighty_soul_num.ToString();
            //所持数をセット
            Text haveAllSouleNum =  _almightySoulInfoGO.FindDeep("HaveSoulInfo").FindDeep("HaveNum").GetComponent<Text>();
            haveAllSouleNum.text = InventoryProxy.GetItemNumFromSoul(App.core.gameInfoVO.almighty_soul_item_code).ToString ();
            //ボタンラベル
            RawImage buttonAllLabel =  _useAlmightySoulButtonGO.FindDeep("Icon").GetComponent<RawImage>();
            buttonAllLabel.texture = (Texture) _soulIconTexturePrefab.GetComponent<SoulIconTextures> ().GetIcon (App.core.gameInfoVO.almighty_soul_item_code);
            Text buttonAllText =  _useAlmightySoulButtonGO.FindDeep("Text").GetComponent<Text>();
            // The button label is the soul's name followed by a fixed suffix.
            buttonAllText.text = JobVO.getSoulKindName(App.core.gameInfoVO.almighty_soul_item_code) + "を使う";
            //全能ソウルを所持してるか
            bool hasAllSoul = App.proxy.inventoryProxy.HasEnoughSoul(App.core.gameInfoVO.almighty_soul_item_code ,summonVO.require_almighty_soul_num);
            //追加ソウルを所持してるか
            bool hasAddSoul = App.proxy.inventoryProxy.HasEnoughSoul(summonVO.require_soul_code , summonVO.require_soul_num);

            //追加ソウルボタン
            var useSoulButton = _useSoulButtonGO.GetComponent<ColorOutlinedTextButton>();
            // Without enough soul the button is disabled and gets no listener, and the held count
            // text is recoloured as a shortage warning.
            if (hasAddSoul) {
                //召喚できる
                useSoulButton.interactable = true;
                useSoulButton.onClick.AddListener (() => {
                    // Pays with the summon's own soul; the lambda captures summonVO, so the click
                    // uses the values from the time Initialize ran.
                    StartSelectSummon(summonVO.code, summonVO.require_soul_code);
                });
            }else{
                //ソウル不足
                useSoulButton.interactable = false;
                //所持数を赤くする
                GameObject eachSoulGO = _soulInfoGO.FindDeep("HaveSoulInfo");
                Text eachSoulNumText = eachSoulGO.FindDeep("HaveNum").GetComponent<Text>();
                eachSoulNumText.color = Utils.ConvertHexToColor (0xFF4E4EFF);
            }

            //全能ソウルボタン
            var useAlmightySoulButton = _useAlmightySoulButtonGO.GetComponent<ColorOutlinedTextButton>();
            if (hasAllSoul) {
                //召喚できる
                useAlmightySoulButton.interactable = true;
                useAlmightySoulButton.onClick.AddListener (() => {
                    // Same summon code, but pays with the almighty soul item code.
                    StartSelectSummon(summonVO.code, App.core.gameInfoVO.almighty_soul_item_code);
                });
            }else{
                //ソウル不足
                useAlmightySoulButton.interactable = false;
                //所持数を赤くする
                GameObject eachSoulGO = _almightySoulInfoGO.FindDeep("HaveSoulInfo");
                Text eachSoulNumText = eachSoulGO.FindDeep("HaveNum").GetComponent<Text>();
                eachSoulNumText.color = Utils.ConvertHexToColor (0xFF4E4EFF);
            }
        }

        /// <summary>
        /// Closes the window first, then loads the result scene when Summon returns. The first
        /// callback lists the received units' images for loading, and the second passes the gacha
        /// result to the scene's Initialize.
        /// </summary>
        private void StartSelectSummon(int summonCode, int useSoulCode){
            AnimationClose();
            App.proxy.summonProxy.Summon(summonCode, useSoulCode, (GachaResultVO gachaResultVO) =>
                {
                    SceneLoader.Instance.LoadSceneAsync(
                        "SelectSummon",
                        (controller) => { 
                            var s = controller as SelectSummonSceneController;
                            s.BuildLoadAsseBundleNameList(gachaResultVO.receiveUnitVOList);
                        },
                        (controller) => {
                            var s = controller as SelectSummonSceneController;
                            s.Initialize(gachaResultVO);
                        }
                    , true);
                }, null);
        }

        protected override void Dispose()
        {
            base.Dispose();
            Destroy(gameObject);
        }
    }
}
