/*
 * Fetches the player's purchase information from the payment shop proxy, then loads the
 * "BuyInformation" scene and passes the result to the new controller. The controller formats the
 * free and charged point totals into two text fields. Open the scene through Load, because
 * Initialize is what supplies the data that setBuyInformation reads.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.Util;
using Jalriren.VO;
using UniRx;

namespace Jalriren.SceneController
{
    public class BuyInformationSceneController : SceneControllerBase
    {
        public override string sceneName
        {
            get { return "BuyInformation"; }
        }
        [SerializeField] private Text _freePointText;
        [SerializeField] private Text _chargePointText;


        private BuyInformationVO _buyInformationVO;

        protected override void Awake()
        {
            base.Awake();

            // The default return action goes back to the "OtherMenu" scene.
            onReturnButtonClickDefault = () =>
            {
                SceneLoader.Instance.LoadSceneAsync("OtherMenu");
            };
        }

        public static void Load()
        {
            App.proxy.paymentShopProxy.BuyInformation((buyInformationVO)
                =>
            {
                // 購入情報の取得が成功したらシーンの読み込み(非同期)開始
                SceneLoader.Instance.LoadSceneAsync("BuyInformation", controller =>
                {
                    BuyInformationSceneController _controller = controller as BuyInformationSceneController;
                    _controller.Initialize(buyInformationVO);
                });
            });
        }

        public void Initialize(BuyInformationVO buyInformationVO)
        {
            _buyInformationVO = buyInformationVO;

            setBuyInformation();
        }

        public override string explainText
        {
            get { return string.Empty; }
        }

        public void setBuyInformation()
        {
            // "N0" adds group separators and drops decimals in the current culture, so 1234567
            // shows as "1,234,567" under a comma-grouping culture.
            _freePointText.text = _buyInformationVO.free_point.ToString("N0");
            _chargePointText.text = _buyInformationVO.charge_point.ToString("N0");
        }

    }
}
