/*
 * Holds nested helper types for the game: a tilt-key state record, timed screen image effects, a
 * monster message record and a private delegate type. Each image effect moves one parameter of a
 * Unity Standard Assets camera effect linearly from its current value to a target over a set
 * number of frames. The target is then written exactly, and the component is turned off when the
 * target is zero. Effects wait in the shared static list, and Draw advances each one once per call
 * and removes those that finished. The effect property must be assigned before Init, because Init
 * reads it.
 */
using Object = System.Object;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Xml.Serialization;
using UnityStandardAssets.ImageEffects;
using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem
{
    public class KATAMUKI_KEY
    {	// 傾きキー
        public KATAMUKI _katamuki_key_pos;  // カメラの方向 角度
        public KATAMUKI _katamuki_key_pos_old;  // 前の回転角
        public KATAMUKI _katamuki_key_move_spd; // 回転速度
        public long _katamuki_key;              // カーソルの方向
        public int _key_asobix;
        public int _key_asobiy;
        public short	base_degx;          // 角度(基準地) X
        public short	base_degy;          // 角度(基準地) Y
        public short	base_degz;          // 角度(基準地) Z
        public short	nor_degx;           // 角度(基準地+モーションの影響) X
        public short	nor_degy;           // 角度(基準地+モーションの影響) Y
        public short	nor_degz;           // 角度(基準地+モーションの影響) Z
        public short	now_degx;
        public short	now_degy;
        public short	now_degz;
        public short	mv_degx;
        public short	mv_degy;
        public short	mv_degz;
        public short spd_degx;  // 角度移動量 X
        public short spd_degy;  // 角度移動量 Y
        public short spd_degz;  // 角度移動量 Z
        public short	_katamuki_power_right_left;
        public short	_katamuki_power_up_down;

        /// <summary>
        /// Allocates the three KATAMUKI members so that callers can write to their fields at once
        /// without a null check.
        /// </summary>
        public KATAMUKI_KEY()
        {
            _katamuki_key_pos = new KATAMUKI();
            _katamuki_key_pos_old = new KATAMUKI();
            _katamuki_key_move_spd = new KATAMUKI();
        }
    };
    //--------------------------------------------------
    // イメージエフェクト
    //　処理フレームの後半にしか反映しないようにする
 	//--------------------------------------------------
    public class ImageEffect
    {
        protected int mode;
        protected int cnt;      // 適用フレームカウント
        protected int time;     // 全体適用フレーム(モード0の場合はモード1に移行する時間)
        protected float value; // 適用時の値
        protected float param; // 設定値(0の場合は解除)
        public bool endFlag { get; set; }   // このイメージエフェクトを終了する場合はtrueが代入される

        // パラメータ(0 or 設定値, %値, モード1(保持)に移行するまでの時間)
        public virtual void Init(int[] num)
        {
            mode = num[0];          // 0のみなので保留。使用する場合は要変更
            param = num[1];         // パーセント値か値
            time = num[2];
            cnt = 0;
            endFlag = false;

        }
        public virtual void Run() {}

        /// <summary>
        /// Holds all active effects; it is shared by every subclass and emptied only through Remove
        /// or ResetImageEfeList.
        /// </summary>
        public static List<ImageEffect> _list = new List<ImageEffect>();
        public static void Draw()
        {
            if (_list.Count == 0)
            {
                return;
            }
            // Finished effects are only flagged during the foreach and deleted after it, because
            // removing items from a List while enumerating it throws InvalidOperationException.
            bool flag = false;
            foreach (var e in _list)
            {
                e.Run();
                flag |= e.endFlag;
            }
            if (flag)
            {
                Remove();
            }
        }
        public static void Remove()
        {
            // Walks backwards so that RemoveAt shifts only the entries that have already been
            // checked.
            for (int i = _list.Count - 1; i >= 0; i--)
            {
                if (_list[i].endFlag)
                {
                    _list.RemoveAt(i);
                }
            }
        }
        public static void ResetImageEfeList()
        {
            // Deletes every entry from last to first, leaving the list empty.
            for(int count = _list.Count-1; count >= 0 ; --count)
            {
                _list.RemoveAt(count);
            }
        }
    }


    //--------------------------------------------------
    // Twrirl
    //--------------------------------------------------
    public class Twirl : ImageEffect
    {
        public Twirl()
        {

        }
        public UnityStandardAssets.ImageEffects.Twirl effect { get; set; }
        public override void Init(int[] num)
        {
            base.Init(num);
            // A nonzero mode turns the effect on at the start of the transition; with mode 0 it
            // keeps its current enabled state until Run finishes.
            effect.enabled = mode != 0;
            // For example, param 90, current angle 0 and time 30 give 3 degrees added on each
            // frame.
            value = ( param - effect.angle ) / time;
        }
        public override void Run()
        {
            // After time steps the angle is set to param exactly, which discards any drift built
            // up by the float additions. A target of 0 then hides the effect.
            if (cnt >= time) {
                endFlag = true;
                effect.angle = param;
                if (param == 0) effect.enabled = false;
            }else{
                effect.angle += value;
                cnt++;
            }
        }

    }
    //--------------------------------------------------
    // Bloom
    //--------------------------------------------------
    public class Bloom : ImageEffect
    {
        public Bloom()
        {
            
        }
        public UnityStandardAssets.ImageEffects.Bloom effect { get; set; }
        public override void Init(int[] num)
        {
            base.Init(num);
            // The percentage becomes a fraction: with num {1, 50, 10} and a current intensity of
            // 0, param becomes 0.5 and value becomes 0.05. After ten Run calls the intensity
            // reaches 0.5, and the eleventh call sets it exactly and ends the effect.
            param /= 100;       // % 1.0型にする
            effect.enabled = mode != 0;
            value = (param - effect.bloomIntensity) / time;
        }
        public override void Run()
        {
            if (cnt >= time)
            {
                endFlag = true;
                effect.bloomIntensity = param;
                if (param == 0) effect.enabled = false;
            }
            else
            {
                effect.bloomIntensity += value;
                cnt++;
            }
        }
    }
    //--------------------------------------------------
    // SepiaTone
    //--------------------------------------------------
    public class SepiaTone : ImageEffect
    {
        public SepiaTone()
        {
            
        }
        public UnityStandardAssets.ImageEffects.SepiaTone effect { get; set; }
        /// <summary>
        /// Only mode is read, and endFlag is set at once, so the inherited empty Run does nothing
        /// and the next Draw removes the entry. The enable switch is the whole effect.
        /// </summary>
        public override void Init(int[] num)
        {
            mode = num[0];          // 0のみなので保留。使用する場合は要変更
            effect.enabled = mode != 0;
            endFlag = true;
        }
    }
    //--------------------------------------------------
    // Vignette(中央に集中しコントラストがあがる)
    //--------------------------------------------------
    public class Vignette : ImageEffect
    {
        public Vignette()
        {
            
        }
        public UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration effect { get; set; }
        public override void Init(int[] num)
        {
            base.Init(num);
            // Same percentage scaling as Bloom: an input of 30 gives a target intensity of 0.3.
            param /= 100;       // % 1.0型にする
            effect.enabled = mode != 0;
            value = (param - effect.intensity) / time;
        }
        public override void Run()
        {
            // Snaps to the exact target once the frame count is used up, then turns the effect off
            // if the target is zero.
            if (cnt >= time)
            {
                endFlag = true;
                effect.intensity = param;
                if (param == 0) effect.enabled = false;
            }
            else
            {
                effect.intensity += value;
                cnt++;
            }
        }
    }
    //--------------------------------------------------
    // Vortex
    //--------------------------------------------------
    public class Vortex : ImageEffect
    {
        public Vortex()
        {
            
        }
        public UnityStandardAssets.ImageEffects.Vortex effect { get; set; }
        public override void Init(int[] num)
        {
            base.Init(num);
            effect.enabled = mode != 0;
            // Uses the same per-frame angle step as Twirl, taken from the distance between the
            // current angle and the target.
            value = (param - effect.angle) / time;
        }
        public override void Run()
        {
            if (cnt >= time) {
                endFlag = true;
                effect.angle = param;
                if (param == 0) effect.enabled = false;
            }else{
                effect.angle += value;
                cnt++;
            }
        }
    }

    //----------モンスターメッセージ管理用
    public class MON_MSG
    {
        /// <summary>
        /// Stores the monster number and its two messages as given, with no validation.
        /// </summary>
        public MON_MSG( int no , string msg1 , string msg2 )
        {
            mon_no = no;                    //モンスター番号	
            like_msg = msg1;                //好ましい場所のメッセージ
            place_msg = msg2;               //出現場所のメッセージ
        }
        public int mon_no;                  //モンスター番号
        public string like_msg;             //好ましい場所のメッセージ
        public string place_msg;            //出現場所のメッセージ
    };

    /// <summary>
    /// Inside gameSystem the name Delegate refers to this type, which hides System.Delegate, so
    /// that one must be fully qualified here.
    /// </summary>
    private delegate void Delegate(GameLib app);
}
