/*
 * Draws an integer as a row of digit sprites under this GameObject, optionally with a background
 * or combo mark, then tweens the whole popup upward and destroys it. Init must run first, because
 * the digit builder reads the sprite sets from the stored asset and gives each child renderer the
 * one material created there. The usual order is Init, a Set*Num call, then SetInitPos,
 * SetBgSprite and Anim, and each Set*Num call destroys all existing children before building new
 * digits. Digits sort above backgrounds within the UI layer, and because the children share one
 * material, a color tween on it changes them together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Scenes.ExpeditionMenu.Battle;

namespace Jalriren.Battle.Unit
{
    public class PopNum : MonoBehaviour
    {
        /// <summary>
        /// Chooses the digit sprite set; GetFontType maps a true self flag to the Ally values and a
        /// false one to the Enemy values, while the Recover values come only from the HP and MP
        /// setters.
        /// </summary>
        public enum NumType
        {
            /// <summary>
            /// Has no sprite set of its own; GetNumSprites falls back to the normal ally set for
            /// it.
            /// </summary>
            None,

            // 通常ダメージ
            AllyNormal,

            // クリティカルダメージ
            AllyCritical,

            // 通常ダメージ（敵）
            EnemyNormal,

            // クリティカルダメージ（敵）
            EnemyCritical,

            // HP回復
            RecoverHP,
            /// <summary>
            /// MP recovery, drawn with the asset's MP heal sprites.
            /// </summary>
            RecoverMP,
        }

        /// <summary>
        /// ダメージが発生してるタイム
        /// </summary>
        private const float ANIM_TIME = 2f;

        /// <summary>
        /// ダメージの移動量
        /// </summary>
        private const float ANIM_DISTANCE = 2f;

        /// <summary>
        /// 使用する素材の情報
        /// </summary>
        private BattleNumAsset _asset;

        /// <summary>
        /// アニメーション用コルーチン
        /// </summary>
        private Coroutine _animCoroutine;

        /// <summary>
        /// このダメージのマテリアル
        /// </summary>
        public Material material { get; private set; }


        /// <summary>
        /// 表示する数値
        /// </summary>
        public int num { get; private set; }

        /// <summary>
        /// Returns the sprite array indexed by digit value, so each array must hold at least ten
        /// sprites, one for each digit 0 to 9.
        /// </summary>
        private Sprite[] GetNumSprites(NumType a_type)
        {
            switch (a_type)
            {
                case NumType.AllyNormal:     // Normal
                    return _asset.dm;

                case NumType.AllyCritical:   // Critical
                    return _asset.cdm;

                case NumType.EnemyNormal:    // Normal(違う人)
                    return _asset.o_dm;

                case NumType.EnemyCritical:  // Critical(違う人)
                    return _asset.o_cdm;

                case NumType.RecoverHP:        // HP回復
                    return _asset.hl;
                case NumType.RecoverMP:        // MP回復
                    return _asset.hl_mp;

                // None and any value outside the enum fall back to the normal ally set.
                default:
                    return _asset.dm;
            }
        }

        /// <summary>
        /// 全てのGOを削除する
        /// </summary>
        private void ClearGOs()
        {
            // Destroys every child, digits, backgrounds and combo mark alike; Unity defers Destroy
            // to the end of the frame, so the children still exist until then.
            foreach (Transform item in gameObject.transform)
            {
                Destroy(item.gameObject);
            }
        }

        /// <summary>
        /// 数値のGOを作成する
        /// </summary>
        /// <param name="a_num"></param>
        /// <param name="a_type"></param>
        private void CreateNumGOs(int a_num, NumType a_type)
        {
            // Builds one child sprite per decimal digit, left to right, then shifts them all back
            // by half the row width. a_num must be non-negative, because ToString of a negative
            // value starts with a minus sign that int.Parse cannot read.
            var startOffX = 0f;
            // Running sum of digit widths in world units; it ends as the full row width used for
            // the centering pass.
            var width = 0f;

            var sprites = GetNumSprites(a_type);

            // Example: 305 becomes the characters 3, 0 and 5, each parsed back to a digit that
            // indexes the sprite array.
            var numberText = a_num.ToString();
            for (var i = 0; i < numberText.Length; ++i)
            {
                var index = int.Parse(numberText.Substring(i, 1));
                var go = new GameObject("num");
                go.transform.SetParent(transform);

                var spr = go.AddComponent<SpriteRenderer>();
                var sprite = sprites[index];
                spr.sprite = sprite;
                spr.sortingLayerName = "UI";
                // Order 2 draws digits over the backgrounds and combo mark, which AddSprite puts
                // at order 1.
                spr.sortingOrder = 2;
                spr.material = material;

                // Only the first digit sets the start offset, half its width in world units, found
                // as texture pixels divided by pixels per unit.
                if (i == 0)
                {
                    var r = sprite.textureRect;
                    startOffX = r.width / ( (float)sprite.pixelsPerUnit ) / 2f;
                }

                var numWidth = sprite.textureRect.width / ( (float)sprite.pixelsPerUnit );
                width += numWidth;

                // Each digit is placed at the running width including itself, with world y and z
                // set to 0. Example with three digits 50 px wide at 100 pixels per unit: startOffX
                // is 0.25 and each adds 0.5, giving x+0.25, x+0.75 and x+1.25 with a total width
                // of 1.5.
                go.transform.position = new Vector3(transform.position.x - startOffX + width, 0f);
            }

            // 最後にある程度センターに寄せる
            var trans = GetComponentsInChildren<Transform>();
            // GetComponentsInChildren also returns this transform and any background children, so
            // the name check keeps only digits. Continuing the example, subtracting half the
            // width, 0.75, moves them to x-0.5, x and x+0.5.
            foreach (var t in trans)
            {
                if (t.gameObject.name != "num") continue;

                t.position = new Vector3(t.position.x - width / 2, 0f);
            }
        }

        /// <summary>
        /// Adds a renderer for a background or mark sprite on the given object, sharing the popup
        /// material and using order 1 so the digits at order 2 draw over it.
        /// </summary>
        private SpriteRenderer AddSprite(GameObject go, Sprite bgSprite)
        {
            var sr = go.AddComponent<SpriteRenderer>();
            sr.sprite = bgSprite;
            sr.material = material;
            sr.sortingLayerName = "UI";
            sr.sortingOrder = 1;
            return sr;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init(BattleNumAsset a_asset)
        {
            // Stores the asset read by the digit and background builders.
            _asset = a_asset;

            // マテリアル初期化
            var shader = Shader.Find("Sprites/Default");
            // A fresh material for each popup, so a color tween on one popup's material leaves
            // other popups untouched.
            material = new Material(shader);
        }

        /// <summary>
        /// 画像ベースで数値をセットする
        /// </summary>
        public void SetNum(int a_num, bool a_critical, bool a_self)
        {
            // The critical and self flags only choose the sprite set through GetFontType.
            num = a_num;

            // 今ある数値GOを削除する
            ClearGOs();

            // 新しい数値GOを作成する
            CreateNumGOs(num, GetFontType(a_critical, a_self));
        }

        /// <summary>
        /// HP回復用
        /// </summary>
        /// <param name="a_num"></param>
        public void SetHpNum(int a_num)
        {
            // Same rebuild as SetNum, but with the HP recovery sprites in every case.
            num = a_num;
            ClearGOs();
            CreateNumGOs(num, NumType.RecoverHP);
        }

        /// <summary>
        /// MP回復用
        /// </summary>
        /// <param name="a_num"></param>
        public void SetMpNum(int a_num)
        {
            num = a_num;
            ClearGOs();
            CreateNumGOs(num, NumType.RecoverMP);
        }

        /// <summary>
        /// 初期位置のセット
        /// </summary>
        public void SetInitPos(bool a_player, bool a_self, int a_comboCnt, int a_comboIndex)
        {
            // Player pops and combo hits start at scale 0.6 on the parent's origin; any other pop
            // gets scale 0.7 and a random local offset, x between -0.6 and 0.5 and y between 0.6
            // and 2, so repeated single hits on one unit do not sit exactly on top of each other.
            if (a_player || (a_comboCnt > 1))
            {
                transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
                transform.localPosition = new Vector3(0f, 0f, 0f);
            }
            else
            {
                float x = UnityEngine.Random.Range(-0.6f, 0.5f);
                float y = UnityEngine.Random.Range(0.6f, 2f);

                transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                transform.localPosition = new Vector3(x, y, 0f);
            }


            // コンボの場合は位置をずらしておく
            if (a_comboCnt > 1)
            {
                // Earlier hits sit higher: with a combo of 3, index 0 rises 1.2, index 1 rises 0.8
                // and index 2 rises 0.4.
                float offset = (a_comboCnt - a_comboIndex) * 0.4f;
                // Only the first hit of a combo gets the combo mark, and its scale tween starts at
                // once.
                if (a_comboIndex == 0)
                {
                    transform.Translate(new Vector3(UnityEngine.Random.Range(0.0f, 0.2f), offset, 0f));

                    var dblSr = SetDoubleAttackMark(a_self);
                    AnimBgSprite(dblSr, 1f);
                }
                else
                {
                    // Later hits alternate columns: even indexes keep a small random x jitter, odd
                    // ones move about 1 unit right.
                    if (a_comboIndex % 2 == 0)
                    {
                        transform.Translate(new Vector3(UnityEngine.Random.Range(0.0f, 0.2f), offset, 0f));
                    }
                    else
                    {
                        transform.Translate(new Vector3(1.0f + UnityEngine.Random.Range(-0.1f, 0.1f), offset, 0f));
                    }
                }
            }
        }

        /// <summary>
        /// Returns the background renderer it created, or null: combos get the critical or combo
        /// background, single hits get one only when critical, and a plain single hit yields null,
        /// which the caller must check.
        /// </summary>
        public SpriteRenderer SetBgSprite(int a_comboCnt, bool a_critical, bool a_self)
        {
            SpriteRenderer sr = null;

            if (a_comboCnt > 1)
            {
                // コンボ時背景
                if (a_critical)
                {
                    sr = SetCriticalBg(a_self);
                }
                else
                {
                    sr = SetDoubleAttackBg(a_self);
                }
            }
            else if (a_critical)
            {
                // クリティカル背景
                sr = SetCriticalBg(a_self);
            }

            return sr;
        }

        /// <summary>
        /// アニメーションの再生
        /// </summary>
        public void Anim(int a_comboIndex)
        {
            // Starts the upward tween, which also destroys the popup when it ends.
            AnimTranslate();
        }


        /// <summary>
        /// 廃棄
        /// </summary>
        public void Dispose()
        {
            // Stops the stored coroutine if there is one, then drops the references and destroys
            // the children, so digits cannot be rebuilt until Init runs again.
            if (_animCoroutine != null)
            {
                StopCoroutine(_animCoroutine);
            }
            _animCoroutine = null;

            _asset = null;
            ClearGOs();
            material = null;
        }

        /// <summary>
        /// 上に移動アニメーション
        /// </summary>
        void AnimTranslate()
        {
            var config = new GoTweenConfig();
            config.setEaseType(GoEaseType.Linear);

            // The true flag makes the end value relative, so the popup rises ANIM_DISTANCE from
            // wherever SetInitPos placed it.
            config.localPosition(new Vector3(0f, ANIM_DISTANCE, 0f), true);
            config.onComplete(delegate (AbstractGoTween tween)
            {
                // Destroying the popup GameObject also removes its digit and background children.
                Destroy(gameObject);
            });

            // The rise lasts 3 seconds, longer than ANIM_TIME.
            Go.to(transform, 3f, config);
        }

        /// <summary>
        /// アルファのアニメーション
        /// </summary>
        /// <param name="a_time"></param>
        void AnimAlphaColor(float a_time)
        {
            var config = new GoTweenConfig();
            // QuintIn keeps the material nearly opaque for most of the tween and fades it sharply
            // near the end.
            config.setEaseType(GoEaseType.QuintIn);

            // Tweens the shared material's color property to fully transparent, fading every child
            // that uses it.
            config.colorProp("color", Color.clear);

            Go.to(material, a_time, config);
        }

        /// <summary>
        /// アルファのアニメーション
        /// </summary>
        IEnumerator StartAnimAlphaColor(int a_comboIndex)
        {
            // The first hit fades over one second straight away; later hits are hidden, wait, then
            // show and fade over what is left of ANIM_TIME. Example: index 2 waits 0.34 s and
            // fades over 1.66 s.
            if (a_comboIndex == 0)
            {
                AnimAlphaColor(1f);
                yield break;
            }

            material.color = Color.clear;

            var delayTime = a_comboIndex * 0.17f;
            yield return new WaitForSeconds(delayTime);

            material.color = Color.white;

            var remainingTime = ANIM_TIME - delayTime;
            AnimAlphaColor(remainingTime);

            yield return null;
        }

        /// <summary>
        /// 背景のアニメーション
        /// </summary>
        /// <param name="a_sr"></param>
        /// <param name="a_comboIndex"></param>
        public IEnumerator StartAnimBgSprite(SpriteRenderer a_sr, int a_comboIndex)
        {
            // Same staggering for the background with a shorter step: index 3 waits 0.21 s before
            // its tween starts.
            if (a_comboIndex == 0)
            {
                AnimBgSprite(a_sr, 1f);
                yield break;
            }

            var delayTime = a_comboIndex * 0.07f;

            yield return new WaitForSeconds(delayTime);

            var remainingTime = ANIM_TIME - delayTime;
            AnimBgSprite(a_sr, remainingTime);

            yield return null;
        }

        void AnimBgSprite(SpriteRenderer a_sr, float time)
        {
            var config = new GoTweenConfig();
            config.setEaseType(GoEaseType.ElasticOut);
            config.scale(new Vector3(2f, 2f, 2f));
            
            // The tween lasts ANIM_TIME; backgrounds start at scale 3 and the combo mark at 4, so
            // ElasticOut brings them to 2 with a springy overshoot.
            Go.to(a_sr.transform, ANIM_TIME, config);
        }

        /// <summary>
        /// クリティカル背景のセット
        /// </summary>
        SpriteRenderer SetCriticalBg(bool a_self)
        {
            var go = new GameObject("CriticalBg");

            var sp = AddSprite(go,
                a_self ?
                    _asset.criticalBg :
                    _asset.otherCriticalBg);

            // worldPositionStays false puts the background at the popup's local origin.
            go.transform.SetParent(transform, false);
            go.transform.localScale = new Vector3(3f, 3f, 3f);

            return sp;
        }

        /// <summary>
        /// コンボ背景のセット
        /// </summary>
        SpriteRenderer SetDoubleAttackBg(bool a_self)
        {
            var go = new GameObject("DoubleAttackBg");

            var sp = AddSprite(go,
                a_self ?
                    _asset.doubleAttackBg :
                    _asset.otherDoubleAttackBg);

            go.transform.SetParent(transform, false);
            go.transform.localScale = new Vector3(3f, 3f, 3f);

            return sp;
        }

        /// <summary>
        /// コンボアイコンのセット
        /// </summary>
        /// <param name="a_self"></param>
        SpriteRenderer SetDoubleAttackMark(bool a_self)
        {
            var go = new GameObject("DoubleAttackMark");

            var sp = AddSprite(go,
                a_self ?
                    _asset.doubleAttack :
                    _asset.otherDoubleAttack);

            go.transform.SetParent(transform, false);
            // Translate after parenting moves the mark down and left of the popup along its own
            // axes, then scale 4 enlarges it.
            go.transform.Translate(new Vector3(-0.75f, -0.5f, 0f));
            go.transform.localScale = new Vector3(4f, 4f, 4f);

            return sp;
        }

        /// <summary>
        /// ダメージフォントの取得
        /// </summary>
        /// <param name="a_critical"></param>
        /// <returns></returns>
        NumType GetFontType(bool a_critical, bool a_self)
        {
            // The critical flag selects the critical set, and a_self picks the ally set over the
            // enemy set.
            if (a_critical)
            {
                // クリティカル
                return a_self ? NumType.AllyCritical : NumType.EnemyCritical;
            }
            else
            {
                // 通常
                return a_self ? NumType.AllyNormal: NumType.EnemyNormal;
            }
        }
    }
}
