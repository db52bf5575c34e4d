/*
 * Animates one unit's row in the expedition result: its level label, an experience gauge that
 * fills across any level-ups, and level-up effects. Initialize binds the label and gauge to
 * reactive values and resets them to the unit's pre-expedition state. GetExpTween then builds a
 * tween chain that drives the gauge value. OnLevelUp runs at the end of each full-gauge segment
 * and raises the level, spawns an effect and reports a message. The caller decides when the
 * returned chain plays.
 */
using System;
using Jalriren.UI;
using Jalriren.Util;
using Jalriren.VO;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.ExpeditionMenu.Result
{
    public class ExpeditionResultUnitsItem : MonoBehaviour
    {
        LevelUpResultUnitVO _levelUpResultUnitVO;

        public LevelUpResultUnitVO levelUpResultUnitVO { get { return _levelUpResultUnitVO; } }

        [SerializeField]
        GameObject _levelUpEffectGO;

        [SerializeField]
        GameObject _unitInfoWrapperGO;

        [SerializeField]
        GameObject _unitPaperGO;

        [SerializeField]
        GameObject _unitInfoGO;

        [SerializeField]
        GameObject _levelUpExclamationGO;

        [SerializeField]
        GameObject _levelUpBackEffectGO;

        public Action<LevelUpResultUnitVO> onClickCallBack;

        public Action<string> onLevelUpCallBack;

        /// <summary>
        /// Displayed level; the text subscription made in Initialize renders it as "Lv." plus the
        /// number.
        /// </summary>
        readonly ReactiveProperty<int> _level = new ReactiveProperty<int>();

        /// <summary>
        /// Gauge fill from 0 to 1; tweens animate this property, and the subscription copies it to
        /// the image fillAmount.
        /// </summary>
        readonly ReactiveProperty<float> _expRatio = new ReactiveProperty<float>();

        GoTweenChain _expTweenChain;

        /// <summary>
        /// Counts level-ups shown so far, so the exclamation and looping background effect start
        /// only on the first.
        /// </summary>
        int _currentLevelUpNum;

        [SerializeField]
        Text _levelText;

        [SerializeField]
        Image _expGauge;

        /// <summary>
        /// The texture is optional and used only if a paper object is assigned; InitializeExp runs
        /// last so the gauge starts from the old values.
        /// </summary>
        public void Initialize(LevelUpResultUnitVO levelUpResultUnitVO, Texture2D unitPaperTexture = null)
        {
            _level.Select(a => "Lv." + a).SubscribeToText(_levelText);
            _expRatio.Subscribe(a =>
            {
                _expGauge.fillAmount = a;
            });

            _levelUpResultUnitVO = levelUpResultUnitVO;

            if (_unitInfoGO != null)
            {
                SetUnitInfo();
            }

            if (_unitPaperGO != null)
            {
                _unitPaperGO.GetComponent<Jalriren.UI.UnitPaper>().SetData(_levelUpResultUnitVO.unitVO, unitPaperTexture);
            }

            InitializeExp();
        }

        void SetUnitInfo()
        {
            var charNameText = _unitInfoGO.FindDeep("CharNameText").GetComponent<Text>();
            charNameText.text = Utils.ConvertVerticalText(_levelUpResultUnitVO.unitVO.name);

            var jobKindIcon = _unitInfoGO.FindDeep("JobKindIcon").GetComponent<JobKindIcon>();
            jobKindIcon.SetJobKindIcon(_levelUpResultUnitVO.unitVO);

            // BonusIcon is found with the extra true argument, unlike the name text and job kind
            // icon.
            var bonusIcon = _unitInfoGO.FindDeep("BonusIcon", true).GetComponent<BonusIcon>();
            bonusIcon.SetBonusIcon(_levelUpResultUnitVO.unitVO);
        }

        void InitializeExp()
        {
            _currentLevelUpNum = 0;

            _expRatio.Value = (float)_levelUpResultUnitVO.exp_old / (float)_levelUpResultUnitVO.exp_next_old;
            // The level starts at job_level minus levelup_times; with job_level 12 and 2 level-ups
            // it shows Lv.10, and two OnLevelUp calls bring it back to 12.
            _level.Value = _levelUpResultUnitVO.unitVO.job_level - _levelUpResultUnitVO.levelup_times;

            _levelText.color = UnityEngine.Color.white;

            _levelUpExclamationGO.SetActive(false);
            _levelUpBackEffectGO.SetActive(false);

            _levelUpBackEffectGO.GetComponent<UVLinearMove>().EndMove();
        }

        void OnLevelUp()
        {
            _level.Value += 1;
            // Changes the level text to a fixed highlight colour; InitializeExp sets it back to
            // white.
            _levelText.color = Utils.ConvertHexToColor(0x38FF41FF);
            // Empties the gauge so the next segment fills from zero.
            _expRatio.Value = 0;

            var effectTransform = Instantiate(_levelUpEffectGO).transform;
            effectTransform.SetParent(transform, false);

            if (onLevelUpCallBack != null)
            {
                onLevelUpCallBack(_levelUpResultUnitVO.unitVO.name + "が" + "Lv." + _level.Value + "にレベルアップしました");
            }

            // Only the first level-up turns on the exclamation and starts the back effect; later
            // ones only spawn the rising effect and post a message.
            if (_currentLevelUpNum <= 0)
            {
                _levelUpExclamationGO.SetActive(true);
                _levelUpBackEffectGO.SetActive(true);

                _levelUpBackEffectGO.GetComponent<UVLinearMove>().StartMove();
            }

            _currentLevelUpNum += 1;
        }

        public void SetVisibleUnitInfoWrapper(bool visible)
        {
            if (_unitInfoWrapperGO != null)
            {
                _unitInfoWrapperGO.SetActive(visible);
            }
        }

        public void OnClickButton()
        {
            // Does nothing before Initialize, without a listener, or for a unit that did not level
            // up.
            if (_levelUpResultUnitVO == null || onClickCallBack == null) { return; }
            if (_levelUpResultUnitVO.levelup_times <= 0) { return; }

            onClickCallBack(_levelUpResultUnitVO);
        }

        public void SetPaperColor(UnityEngine.Color paperColor)
        {
            if (_unitPaperGO != null)
            {
                _unitPaperGO.GetComponent<UnitPaper>().SetColor(paperColor);
            }
        }

        /// <summary>
        /// Splits moveSec across the gauge segments in proportion to how much gauge each covers, so
        /// the fill speed stays even. Example: exp_old 30 of 100, 2 level-ups, then 50 of 200 with
        /// moveSec 3. That gives first 0.7, middle 1 and last 0.25, for a total of 1.95. The
        /// segments last about 1.08s to full, 1.54s to full and 0.38s to 0.25.
        /// </summary>
        public GoTweenChain GetExpTween(float moveSec)
        {
            _expTweenChain = new GoTweenChain();

            if (_levelUpResultUnitVO.levelup_times > 0)
            {
                // 現在レベルまで上げるのにかかるトータルの倍率を算出する
                var totalRatio = 0f;
                // 以前のステータスから次レベルアップまでかかる倍率
                var firstRatio = 0f;
                // A zero exp_next_old leaves firstRatio at 0, so no first segment is added.
                if (_levelUpResultUnitVO.exp_next_old != 0)
                {
                    firstRatio = (float)(_levelUpResultUnitVO.exp_next_old - _levelUpResultUnitVO.exp_old) / (float)_levelUpResultUnitVO.exp_next_old;
                }
                // 何レベル上げたか
                var levelUpTimes = _levelUpResultUnitVO.levelup_times - 1f;
                // 現在のステータスからレベルアップに必要な倍率
                var lastRatio = 0f;
                if (_levelUpResultUnitVO.unitVO.next_exp != 0)
                {
                    lastRatio = (float)_levelUpResultUnitVO.unitVO.exp / (float)_levelUpResultUnitVO.unitVO.next_exp;
                }
                totalRatio = firstRatio + levelUpTimes + lastRatio;

                // 元のステータスから次のレベルアップまでにかかる時間
                var firstMoveSec = moveSec * (firstRatio / totalRatio);
                // レベルアップしてから次レベルアップまでにかかる時間
                var middleMoveSec = 0f;
                if (_levelUpResultUnitVO.levelup_times > 1)
                {
                    // Splits the middle share evenly among the levelup_times minus 1 full refills.
                    middleMoveSec = moveSec * levelUpTimes / totalRatio / (_levelUpResultUnitVO.levelup_times - 1);
                }
                // レベルアップしてから最後のステータスまでにかかる時間
                var lastMoveSec = moveSec * (lastRatio / totalRatio);

                // A zero-length segment is skipped along with its OnLevelUp, so the level then
                // ends below job_level.
                if (firstMoveSec > 0)
                {
                    // 一番最初にレベルアップする場合
                    _expTweenChain.append(ExpGaugeTween(1f, firstMoveSec, OnLevelUp));
                }
                for (var i = 0; i < _levelUpResultUnitVO.levelup_times - 1; i++)
                {
                    if (middleMoveSec > 0)
                    {
                        // 二回以上レベルアップする場合
                        _expTweenChain.append(ExpGaugeTween(1f, middleMoveSec, OnLevelUp));
                    }
                }
                if (lastMoveSec > 0)
                {
                    // # レベルアップ後招集戦闘している場合
                    _expTweenChain.append(ExpGaugeTween(lastRatio, lastMoveSec));
                }
            }
            // 招集戦闘のみ、レベルアップなしの場合
            else
            {
                if (_levelUpResultUnitVO.exp_next_old != 0)
                {
                    _expRatio.Value = (float)_levelUpResultUnitVO.exp_old / (float)_levelUpResultUnitVO.exp_next_old;
                }

                var lastRatio = 0f;
                if (_levelUpResultUnitVO.unitVO.next_exp != 0)
                {
                    lastRatio = (float)_levelUpResultUnitVO.unitVO.exp / (float)_levelUpResultUnitVO.unitVO.next_exp;
                }

                if (moveSec > 0)
                {
                    _expTweenChain.append(ExpGaugeTween(lastRatio, moveSec));
                }
            }

            return _expTweenChain;
        }

        /// <summary>
        /// Tweens the reactive property's Value to toRatio over sec; the optional callback runs
        /// when the tween completes.
        /// </summary>
        GoTween ExpGaugeTween(float toRatio, float sec, Action onComplete = null)
        {
            var config = new GoTweenConfig();
            config.floatProp("Value", toRatio);
            var tween = new GoTween(_expRatio, sec, config);
            tween.setOnCompleteHandler(completedTween =>
            {
                if (onComplete != null)
                {
                    onComplete();
                }
            });
            return tween;
        }
    }
}
