/*
 * Spawns number popups as children of this object for damage, HP recovery and MP recovery. Init
 * must be called with the asset first, or each Pop method throws. Each popup is a new GameObject
 * whose PopNum is initialised, given its digits, parented, positioned and then animated. For
 * damage, an optional background is added, and its delayed scale tween runs as a coroutine on this
 * emitter. Dispose tears down the PopNum on each child.
 */
using System;
using UnityEngine;
using Scenes.ExpeditionMenu.Battle;

namespace Jalriren.Battle.Unit
{
    public class PopNumEmitter : MonoBehaviour
    {
        /// <summary>
        /// 使用する素材の情報
        /// </summary>
        BattleNumAsset _asset;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init(BattleNumAsset a_asset)
        {
            _asset = a_asset;
        }

        /// <summary>
        /// ダメージを発生させる
        /// </summary>
        public void PopDamage(int damage, int a_comboCnt, int a_comboIndex, bool a_critical, bool a_player, bool a_self)
        {
            if (_asset == null)
            {
                throw new System.Exception("[PopNumEmitter.PopDamage] _asset == null");
            }

            // 単なるDamageポップアップの親となるGOを作成する
            var go = new GameObject("Damage");
            var pop = go.AddComponent<PopNum>();
            pop.Init(_asset);
            // Damage is shown as its magnitude because the digit builder cannot read a minus sign;
            // Math.Abs throws OverflowException for int.MinValue.
            pop.SetNum(Math.Abs(damage), a_critical, a_self);
            // Digits are built before parenting; passing false keeps the local transform, which
            // SetInitPos then overwrites.
            pop.transform.SetParent(transform, false);

            // 初期位置をセットする
            pop.SetInitPos(a_player, a_self, a_comboCnt, a_comboIndex);

            // ダメージの背景を作成する
            var sr = pop.SetBgSprite(a_comboCnt, a_critical, a_self);
            // Only combos and critical hits produce a background, so null is the normal case for a
            // plain hit.
            if (sr != null)
            {
                // The coroutine runs on the emitter, so it stops if the emitter is disabled or
                // destroyed, not when the popup is.
                StartCoroutine(pop.StartAnimBgSprite(sr, a_comboIndex));

            }

            // アニメーションする
            pop.Anim(a_comboIndex);
        }

        /// <summary>
        /// HP回復のポップアップを発生させる
        /// </summary>
        public void PopRecoveryHP(int a_value, bool a_player)
        {
            if ( _asset == null )
            {
                throw new System.Exception( "[PopNumEmitter.PopRecoveryHP] _asset == null" );
            }

            // 単なる回復ポップアップの親となるGOを作成する
            var go = new GameObject("RecoverHP");
            var pop = go.AddComponent<PopNum>();
            pop.Init( _asset );
            // a_value is passed unchanged, so it must not be negative.
            pop.SetHpNum( a_value );
            pop.transform.SetParent( transform, false);

            // 初期位置をセットする
            pop.SetInitPos( a_player, false, 0, 0 );

            // アニメーションする
            pop.Anim( 0 );
        }

        /// <summary>
        /// MP回復のポップアップを発生させる
        /// </summary>
        public void PopRecoveryMP(int a_value, bool a_player)
        {
            if (_asset == null)
            {
                throw new System.Exception("[PopNumEmitter.PopRecoveryMP] _asset == null");
            }

            // 単なる回復ポップアップの親となるGOを作成する
            var go = new GameObject("RecoverMP");
            var pop = go.AddComponent<PopNum>();
            pop.Init(_asset);
            pop.SetMpNum(a_value);
            pop.transform.SetParent(transform, false);

            // 初期位置をセットする
            pop.SetInitPos(a_player, false, 0, 0);

            // アニメーションする
            pop.Anim(0);
        }

        /// <summary>
        /// 廃棄
        /// </summary>
        public void Dispose()
        {
            foreach (Transform child in transform)
            {
                var pop = child.GetComponent<PopNum>();
                if (pop == null) continue;

                // Stops the popup and destroys its children, then the PopNum component itself is
                // destroyed.
                pop.Dispose();

                Destroy(pop);
            }
        }
    }
}
