/*
 * Shows one unit on an area slot and drives its animated chip. Initialize stores the unit, binds a
 * long tap that opens the unit detail scene (which returns to the main menu), tints the area by
 * job kind and replaces the clip component on _movieClipGO with a heroine or shikihime clip chosen
 * by player_unit_flg. SetCharChipMotion then switches that clip between a one-off selected motion,
 * followed 0.2 seconds later by walk_f, and stay_f when deselected. The delayed step is kept in
 * _iEnumerator so that deselection can cancel it. ClearCharChip empties the slot, after which
 * SetCharChipMotion does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Jalriren.VO;
using Jalriren.SwfMovieClip;
using Jalriren.UI;

namespace Jalriren.SceneController
{
    public class CharChipOnArea : MonoBehaviour
    {
        private UnitVO _unitVO;
        private IEnumerator _iEnumerator;
        [SerializeField]
        private GameObject _movieClipGO;
        [SerializeField]
        private Image _areaImage;

        public UnitVO unitVO
        {
            get{ return this._unitVO; }
        }

        public void Initialize(UnitVO unitVO, SwfMovieClip.MovieClipAsset chipAsset, List<UnitVO> inPartyUnitVOs)
        {
            this._unitVO = unitVO;

            // Assigned rather than added, so calling Initialize again replaces the previous
            // handler; the lambda reads _unitVO when the tap happens, not when it was bound.
            this.gameObject.GetComponent<LongTap>().onLongTap = (() =>
                {
                    UnitDetailSceneController.Load(this._unitVO, inPartyUnitVOs, (() =>
                        {
                            MainMenuSceneController.Load();
                        }));
                });

            // COLOR_JOB is indexed by job_kind; index 0 is the colour ClearCharChip uses for an
            // empty slot.
            this._areaImage.color = UIConstValues.COLOR_JOB[unitVO.job_kind];

            this._movieClipGO.SetActive(true);
            // Removes clip components left by an earlier unit before a new one is added to the
            // same GameObject.
            DestroyAllMovieClip();
            if(this._unitVO.player_unit_flg)
            {
                var hMovieClip = this._movieClipGO.AddComponent<HeroineMovieClip>();
                hMovieClip.Initialize(chipAsset);
                hMovieClip.GotoAndPlay("walk_f");
            }
            else
            {
                var sMovieClip = this._movieClipGO.AddComponent<ShikihimeMovieClip>();
                sMovieClip.Initialize(chipAsset);
                sMovieClip.GotoAndPlay("stay_f");
            }
        }

        public void ClearCharChip()
        {
            this._unitVO = null;
            this._areaImage.color = UIConstValues.COLOR_JOB[0];
            this._movieClipGO.SetActive(false);
        }

        public void SetCharChipMotion(bool selected)
        {
            if(this._unitVO == null){return;}

            if(selected)
            {
                if(this._unitVO.player_unit_flg)
                {
                    var hMovieClip = this._movieClipGO.GetComponent<HeroineMovieClip>();
                    // The routine is stored before it is started so that a later deselection can
                    // pass this exact instance to StopCoroutine.
                    _iEnumerator = WaitAndStay(hMovieClip);
                    hMovieClip.GotoAndPlay("win_f_" + this._unitVO.job_code,false,()=>
                        {
                            StartCoroutine(_iEnumerator);
                        });
                }
                else
                {
                    var sMovieClip = this._movieClipGO.GetComponent<ShikihimeMovieClip>();
                    _iEnumerator = WaitAndStay(sMovieClip);
                    sMovieClip.GotoAndPlay("attack_f",false,()=>
                        {
                            StartCoroutine(_iEnumerator);
                        });
                }
            }
            else
            {
                if(_iEnumerator != null)
                {
                    StopCoroutine(_iEnumerator);
                }

                if(this._unitVO.player_unit_flg)
                {
                    var hMovieClip = this._movieClipGO.GetComponent<HeroineMovieClip>();
                    hMovieClip.GotoAndPlay("stay_f");
                }
                else
                {
                    var sMovieClip = this._movieClipGO.GetComponent<ShikihimeMovieClip>();
                    sMovieClip.GotoAndPlay("stay_f");
                }
            }
        }

        /// <summary>
        /// Takes the common UnitMovieClip type so heroine and shikihime clips share the same 0.2
        /// second delay before walk_f.
        /// </summary>
        private IEnumerator WaitAndStay(UnitMovieClip movieClip)
        {
            yield return new WaitForSeconds(0.2f);
            movieClip.GotoAndPlay("walk_f");
        }

        private void DestroyAllMovieClip()
        {
            Destroy(this._movieClipGO.GetComponent<ShikihimeMovieClip>());
            Destroy(this._movieClipGO.GetComponent<HeroineMovieClip>());
            Destroy(this._movieClipGO.GetComponent<CanvasSwfMovieClip>());
        }
    }
}
