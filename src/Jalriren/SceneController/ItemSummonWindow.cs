/*
 * Shows a summon window in one of two modes: a daily free summon, or a summon paid with the
 * player's friend gacha points. In point mode, Initialize works out how many summons the balance
 * pays for at a fixed cost, sets the point and count labels, and enables the single and chain
 * buttons to match. The chain button is wired with the capped count. The single and chain paths
 * both close the window, request a lot from the summon proxy under code 101, and load a result
 * scene that receives the gacha result. Dispose runs the base cleanup and then destroys the
 * window's own GameObject.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.VO;
using Jalriren.UI;
using Jalriren.Util;

namespace Jalriren.SceneController
{
    public class ItemSummonWindow : WindowBase
    {		
		#region Serialize Fields

		[SerializeField] private GameObject _freeAreaGO;
		[SerializeField] private GameObject _pointAreaGO;
		[SerializeField] private Text _havePointText;
		[SerializeField] private Text _usePointText;
		[SerializeField] private Text _execNumText;
		[SerializeField] private ColorOutlinedTextButton _summonButtonGo;
		[SerializeField] private ColorOutlinedTextButton _chainSummonButtonGo;

		#endregion Serialize Fields

		/// <summary>
		/// Set by Initialize from its argument; nothing else in this class reads it after that.
		/// </summary>
		private bool _isDailyFree;

		public void Initialize(bool isDailyFree, System.Action callback)
		{
			this._isDailyFree = isDailyFree;
			if(_isDailyFree){
				_freeAreaGO.SetActive(true);
				_pointAreaGO.SetActive(false);
				// In free mode no point labels or button states are touched, so the single and
				// chain summon buttons keep whatever state the prefab gave them.
				return;
			}else{
                _freeAreaGO.SetActive(false);
                _pointAreaGO.SetActive(true);

                int usePoint = 200;
                _usePointText.text = usePoint.ToString () + " P";

                int havePoint = App.core.playerVO.friend_gacha_point;
                _havePointText.text = havePoint.ToString () + " P";

                // Number of affordable summons, rounded down: with 450 points and a cost of 200,
                // 450/200 = 2.25 floors to 2; with 150 points it floors to 0.
                int execChain = (int)Math.Floor((double)havePoint/(double)usePoint);
                if(execChain >= 1){
                    // This label uses the uncapped count, so 2500 points shows 12 here even though
                    // the chain button is later capped at 10.
                    _execNumText.text = execChain + "回召喚する出来ます";
                }else{
                    _execNumText.text = "※フレンドPが足りません";
                    // The warning text is recoloured through Utils.ConvertHexToColor; the colour
                    // change is never undone here.
                    _execNumText.color = Utils.ConvertHexToColor (0xFF4E4EFF);
                }

                // Same condition as execChain >= 1, since both compare the balance with the single
                // cost.
                if (usePoint <= havePoint) {
                    // Caps a chain at ten summons: 2500 points gives 12, which becomes 10 for the
                    // button label and the listener.
                    if (execChain > 10) {
                        execChain = 10;
                    }
                    // A chain needs at least two affordable summons; with exactly one, only the
                    // single button is usable and the chain button shows a generic label.
                    if (1 < execChain) {
                        _summonButtonGo.interactable = true;
                        _chainSummonButtonGo.FindDeep("Text").GetComponent<Text>().text = execChain + "回";
                        _chainSummonButtonGo.interactable = true;
                        // The lambda captures execChain after the cap, so the click passes at most
                        // 10 to the chain summon.
                        _chainSummonButtonGo.onClick.AddListener (() => {
                            OnClickChainSummonButton (execChain);
                        });
                    }else{
                        _summonButtonGo.interactable = true;
                        _chainSummonButtonGo.FindDeep("Text").GetComponent<Text>().text = "連続";
                        _chainSummonButtonGo.interactable = false;
                    }
                } else {
                    _chainSummonButtonGo.FindDeep("Text").GetComponent<Text>().text = "連続";
                    _chainSummonButtonGo.interactable = false;
                    _summonButtonGo.interactable = false;
                }
			}
		}

		public void OnClickFreeSummonButton()
		{
            // The free and the point single-summon buttons run the same request; neither sends
            // anything about which currency pays.
            execFreeSummon ();
		}

		public void OnClickSummonButton()
		{
            execFreeSummon ();
		}

		public void OnClickChainSummonButton(int chain)
		{
            execChainFreeSummon (chain);
		}

		public void OnClickCloseButton()
		{
			AnimationClose();
		}

		protected override void Dispose()
		{
			base.Dispose();
			Destroy(gameObject);
		}

        /// <summary>
        /// Closes the window before the request, then loads the "ItemSummon" scene in the Lot
        /// callback and hands the result to its controller; null is passed as the last argument to
        /// Lot.
        /// </summary>
        void execFreeSummon()
        {
            this.AnimationClose();
            App.proxy.summonProxy.Lot (101, 1, (GachaResultVO gachaResultVO) =>
            {
                SceneLoader.Instance.LoadSceneAsync("ItemSummon", delegate (SceneControllerBase controller) 
                {
                    var s = controller as ItemSummonSceneController;
                    s.Initialize(gachaResultVO);
                });
            }, null);
        }
        /// <summary>
        /// Same sequence as execFreeSummon, but sends the chain count to Lot and loads the
        /// "ChainItemSummon" scene and its controller instead.
        /// </summary>
        void execChainFreeSummon(int chain)
        {
            this.AnimationClose();
            App.proxy.summonProxy.Lot (101, chain, (GachaResultVO gachaResultVO) =>
                {
                    SceneLoader.Instance.LoadSceneAsync("ChainItemSummon", delegate (SceneControllerBase controller) 
                    {
                        var s = controller as ChainItemSummonSceneController;
                        s.Initialize(gachaResultVO);
                    });
                }, null);
        }
    }
}
