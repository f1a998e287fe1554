/*
 * Turns tilt-sensor readings, touch-pad events and back/menu requests into key bit masks each
 * frame, in the gameSystem partial class. Sensor vectors are scaled by 1000, converted to three
 * 0..359 degree angles and compared with a base pose taken during a warm-up countdown; the signed
 * offsets set key bits once they pass the play thresholds. Touch events gathered into a double
 * buffer are replayed by sys_touch_ctrl, and key_on_proc_ana maps the angle between a stored touch
 * point and the pad centre to direction bits in shared_data. sys_touch_ana_on and
 * sys_touch_ana_ctrl share frame counters through a call flag that the first sets and the second
 * consumes. key_ctrl then merges these sources with sys_key_ctrl, and _key_set and _key_make turn
 * the result into press, release and held masks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem {
    /// <summary>
    /// Each axis angle is the result of line_rad_get from the origin to a pair of scaled
    /// components, multiplied by 180/PI, shifted by 180 and wrapped into 0..359. The output array
    /// must hold at least three elements; index 0 uses x against a magnitude built from x and z
    /// with the sign of y, index 1 uses x and z, and index 2 uses z and y.
    /// </summary>
    public void sys_katamuki_deg_calc( KATAMUKI katamuki , short[] degxyz )
        {
        // Scaling by 1000 and truncating to int keeps three decimal places of each component, so
        // 0.7071 becomes 707.
        int x = ( int )( katamuki.x * 1000 );
        int y = ( int )( katamuki.y * 1000 );
        int z = ( int )( katamuki.z * 1000 );
        int sy;
        int sz;
        int sx;
        if( x < 0 )
            {
            sx = -1;
            }
        else
            {
            sx = 1;
            }
        if( y < 0 )
            {
            sy = -1;
            }
        else
            {
            sy = 1;
            }
        if( z < 0 )
            {
            sz = -1;
            }
        else
            {
            sz = 1;
            }
        // ｙ軸
        degxyz[ 0 ] = ( short )( line_rad_get( 0 ,  0 ,  x , ( int )( sy * Mathf.Sqrt( ( float )( x * x + z * z ) ) ) ) * 180f / PI );
        // Shifting by 180 moves a result in -180..180 into 0..360. For example -90 becomes 90, 170
        // becomes 350, and 180 becomes 360, which the modulo below turns into 0.
        degxyz[ 0 ] += 180;
        while( degxyz[ 0 ] < 0 )
            {
            degxyz[ 0 ] += 360;
            }
        // After the loop the value is not negative, so the modulo leaves 0..359.
        degxyz[ 0 ] = ( short )( degxyz[ 0 ] %  360 );
        //ｘ軸
        degxyz[ 1 ] = ( short )( ( float )( line_rad_get( 0 ,  0 ,  x ,  z ) ) * 180f / PI );
        degxyz[ 1 ] += 180;
        while( degxyz[ 1 ] < 0 )
            {
            degxyz[ 1 ] += 360;
            }
        degxyz[ 1 ] = ( short )( degxyz[ 1 ] %  360 );
        //ｚ軸
        degxyz[ 2 ] = ( short )( ( float )( line_rad_get( 0 ,  0 ,  z ,  y ) ) * 180f / PI );
        degxyz[ 2 ] += 180;
        while( degxyz[ 2 ] < 0 )
            {
            degxyz[ 2 ] += 360;
            }
        degxyz[ 2 ] = ( short )( degxyz[ 2 ] %  360 );
        }

    /// <summary>
    /// Same conversion as sys_katamuki_deg_calc, except that index 0 is taken from x and y instead
    /// of from the magnitude built with x and z. The sensor controller stores this result as the
    /// nor_deg angles.
    /// </summary>
    public void sys_katamuki_deg_calc2( KATAMUKI katamuki , short[] degxyz )
        {
        int x = ( int )( katamuki.x * 1000 );
        int y = ( int )( katamuki.y * 1000 );
        int z = ( int )( katamuki.z * 1000 );
        int sy;
        int sz;
        int sx;
        if( x < 0 )
            {
            sx = -1;
            }
        else
            {
            sx = 1;
            }
        if( y < 0 )
            {
            sy = -1;
            }
        else
            {
            sy = 1;
            }
        if( z < 0 )
            {
            sz = -1;
            }
        else
            {
            sz = 1;
            }
        //ｘ軸
        degxyz[ 0 ] = ( short )( ( float )( line_rad_get( 0 ,  0 ,  x ,  y ) ) * 180f / PI );
        degxyz[ 0 ] += 180;
        while( degxyz[ 0 ] < 0 )
            {
            degxyz[ 0 ] += 360;
            }
        degxyz[ 0 ] = ( short )( degxyz[ 0 ] %  360 );
        //ｙ軸
        degxyz[ 1 ] = ( short )( ( float )( line_rad_get( 0 ,  0 ,  x ,  z ) ) * 180f / PI );
        degxyz[ 1 ] += 180;
        while( degxyz[ 1 ] < 0 )
            {
            degxyz[ 1 ] = 360;
            }
        degxyz[ 1 ] = ( short )( degxyz[ 1 ] %  360 );
        //ｚ軸
        degxyz[ 2 ] = ( short )( ( float )( line_rad_get( 0 ,  0 ,  z ,  y ) ) * 180f / PI );
        degxyz[ 2 ] += 180;
        while( degxyz[ 2 ] < 0 )
            {
            degxyz[ 2 ] += 360;
            }
        degxyz[ 2 ] = ( short )( degxyz[ 2 ] %  360 );
        }

    /// <summary>
    /// Computes the same three angles as sys_katamuki_deg_calc2, from x/y, x/z and z/y, each
    /// wrapped into 0..359.
    /// </summary>
    public void sys_katamuki_nor_deg_calc( KATAMUKI katamuki , short[] degxyz )
        {
        int x = ( int )( katamuki.x * 1000 );
        int y = ( int )( katamuki.y * 1000 );
        int z = ( int )( katamuki.z * 1000 );
        int sy;
        int sz;
        int sx;
        if( x < 0 )
            {
            sx = -1;
            }
        else
            {
            sx = 1;
            }
        if( y < 0 )
            {
            sy = -1;
            }
        else
            {
            sy = 1;
            }
        if( z < 0 )
            {
            sz = -1;
            }
        else
            {
            sz = 1;
            }
        //ｘ軸
        degxyz[ 0 ] = ( short )( ( float )( line_rad_get( 0 ,  0 ,  x ,  y ) ) * 180f / PI );
        degxyz[ 0 ] += 180;
        while( degxyz[ 0 ] < 0 )
            {
            degxyz[ 0 ] += 360;
            }
        degxyz[ 0 ] = ( short )( degxyz[ 0 ] %  360 );
        //ｙ軸
        degxyz[ 1 ] = ( short )( ( float )( line_rad_get( 0 ,  0 ,  x ,  z ) ) * 180f / PI );
        degxyz[ 1 ] += 180;
        while( degxyz[ 1 ] < 0 )
            {
            degxyz[ 1 ] += 360;
            }
        degxyz[ 1 ] = ( short )( degxyz[ 1 ] %  360 );
        //ｚ軸
        degxyz[ 2 ] = ( short )( ( float )( line_rad_get( 0 ,  0 ,  z ,  y ) ) * 180f / PI );
        degxyz[ 2 ] += 180;
        while( degxyz[ 2 ] < 0 )
            {
            degxyz[ 2 ] += 360;
            }
        degxyz[ 2 ] = ( short )( degxyz[ 2 ] %  360 );
        }

    /// <summary>
    /// Returns the signed shortest step from sdeg to ddeg, with both assumed in 0..359, giving a
    /// result in -180..180. Traces: (10, 350) gives ofs1 20 and ofs2 340, so -20. (350, 10) gives
    /// ofs1 340 and ofs2 20, so +20. Equal angles give 0. An exact half turn, such as (0, 180) or
    /// (180, 0), always returns +180 because the comparison is strict.
    /// </summary>
    public int deg_ofs_calc( int sdeg , int ddeg )
        {
        int ofs1 , ofs2;
        // When sdeg is larger, ofs1 is the step back to ddeg and ofs2 the step forward across 0.
        // Otherwise ofs1 is the step back across 0 and ofs2 the step forward.
        if( sdeg > ddeg )
            {
            ofs1 = sdeg - ddeg;
            ofs2 = 360 - sdeg + ddeg;
            if( ofs1 < ofs2 )
                {
                return -ofs1;
                }
            return ofs2;
            }
        ofs1 = sdeg + ( 360 - ddeg );
        ofs2 = ddeg - sdeg;
        if( ofs1 < ofs2 )
            {
            return -ofs1;
            }
        return ofs2;
        }

    /// <summary>
    /// Picks the same shorter arc as deg_ofs_calc but returns its size, so (10, 350) and (350, 10)
    /// both give 20. The sign checks only change the result when an input lies outside 0..359,
    /// where ofs2 or ofs1 can go negative.
    /// </summary>
    public int abs_deg_ofs_calc( int sdeg , int ddeg )
        {
        int ofs1 , ofs2;
        if( sdeg > ddeg )
            {
            ofs1 = sdeg - ddeg;
            ofs2 = 360 - sdeg + ddeg;
            if( ofs1 < ofs2 )
                {
                if( ofs1 < 0 )
                    {
                    return -ofs1;
                    }
                return ofs1;
                }
            if( ofs2 < 0 )
                {
                return -ofs2;
                }
            return ofs2;
            }
        ofs1 = sdeg + ( 360 - ddeg );
        ofs2 = ddeg - sdeg;
        if( ofs1 < ofs2 )
            {
            if( ofs1 < 0 )
                {
                return -ofs1;
                }
            return ofs1;
            }
        if( ofs2 < 0 )
            {
            return -ofs2;
            }
        return ofs2;
        }

    /// <summary>
    /// Puts the tilt handling back into warm-up. With sensor_data_in cleared,
    /// sys_katamui_sensor_ctrl does nothing until new data is flagged. The 9999 in x marks the base
    /// as unset, and init_wait gives ten frames with data during which the base pose is retaken.
    /// </summary>
    public void sys_katamuki_deg_init()
        {
        sensor_data_in = 0;
        _sys_katamuki.x = 9999;
        _sys_katamuki.init_wait = 10;
        }

    /// <summary>
    /// Returns 1 while the warm-up countdown is still running and 0 once it has reached zero.
    /// </summary>
    public int sys_katamui_sensor_init_chk()
        {
        if( _sys_katamuki.init_wait > 0 )
            {
            return 1;
            }
        return 0;
        }

    /// <summary>
    /// Returns 1 only when all three angles are inside their windows: degx within 90 of 0 (&lt;= 90
    /// or &gt;= 270), degy &lt;= KEY_DIR_31 or &gt;= 295, and degz between KEY_DIR_16 and 70
    /// inclusive. Otherwise it returns 0.
    /// </summary>
    public int chk_sensor_deg( int degx , int degy , int degz )
        {
        if( degx <= 90 || degx >= 270 )
            {
            if( degy <= KEY_DIR_31 || degy >= 295 )
                {
                if( degz >= KEY_DIR_16 && degz <= 70 )
                    {
                    return 1;
                    }
                }
            }
        return 0;
        }

    /// <summary>
    /// Runs once per frame from key_ctrl and turns the current tilt into _katamuki_key bits. The
    /// key is cleared first, so frames with no sensor data report no tilt. While the base is unset
    /// or warm-up is running, the current reading becomes the base and the now, mv and nor angles
    /// are filled from it. Only after init_wait reaches 0 are offsets from that base compared with
    /// the play thresholds.
    /// </summary>
    public void sys_katamui_sensor_ctrl()
        {
        int i0;
        short[] degs = new short[ 3 ];
        _katamuki_key_work._katamuki_key = 0;
        if( sensor_data_in == 0 )
            {
            return;
            }
        if( _sys_katamuki.x == 9999 || _sys_katamuki.init_wait > 0 )
            {
            // Each warm-up frame replaces the base with the latest reading, so the pose held on
            // the last frame before init_wait reaches 0 becomes the reference.
            _sys_katamuki = _sys_now_katamuki;
            sys_katamuki_deg_calc( _sys_katamuki , degs );
            _katamuki_key_work.base_degx = degs[ 0 ];
            _katamuki_key_work.base_degy = degs[ 1 ];
            _katamuki_key_work.base_degz = degs[ 2 ];
            sys_katamuki_deg_calc( _sys_now_katamuki , degs );
            _katamuki_key_work.now_degx = degs[ 0 ];
            _katamuki_key_work.now_degy = degs[ 1 ];
            _katamuki_key_work.now_degz = degs[ 2 ];
            _katamuki_key_work.mv_degx = _katamuki_key_work.now_degx;
            _katamuki_key_work.mv_degy = _katamuki_key_work.now_degy;
            _katamuki_key_work.mv_degz = _katamuki_key_work.now_degz;
            sys_katamuki_deg_calc2( _sys_now_katamuki , degs );
            _katamuki_key_work.nor_degx = degs[ 0 ];
            _katamuki_key_work.nor_degy = degs[ 1 ];
            _katamuki_key_work.nor_degz = degs[ 2 ];
            chk_sensor_deg( _katamuki_key_work.nor_degx ,  _katamuki_key_work.nor_degy ,  _katamuki_key_work.nor_degz );
            }
        // The frame that counts init_wait from 1 down to 0 still sets the base above, so key bits
        // appear from the next frame onward.
        if( _sys_katamuki.init_wait > 0 )
            {
            _sys_katamuki.init_wait -= 1;
            }
        else if( _sys_katamuki.x != 9999 )
            {
            sys_katamuki_deg_calc( _sys_now_katamuki , degs );
            _katamuki_key_work.now_degx = degs[ 0 ];
            _katamuki_key_work.now_degy = degs[ 1 ];
            _katamuki_key_work.now_degz = degs[ 2 ];
            int ofs_x , ofs_y , ofs_z;
            // deg_ofs_calc(now, base) is positive when base lies ahead of now. For example, now 40
            // and base 100 give +60, and now 100 and base 40 give -60. The abs_ copies hold the
            // magnitude used for the thresholds.
            int abs_x = ofs_x = deg_ofs_calc( _katamuki_key_work.now_degx ,  _katamuki_key_work.base_degx );
            int abs_y = ofs_y = deg_ofs_calc( _katamuki_key_work.now_degy ,  _katamuki_key_work.base_degy );
            int abs_z = ofs_z = deg_ofs_calc( _katamuki_key_work.now_degz ,  _katamuki_key_work.base_degz );
            if( abs_x < 0 )
                {
                abs_x *= -1;
                }
            if( abs_y < 0 )
                {
                abs_y *= -1;
                }
            if( abs_z < 0 )
                {
                abs_z *= -1;
                }
            _katamuki_key_work._katamuki_key = 0;
            // A z tilt of at least _key_asobiy sets bit 1 when the offset is negative and bit 8
            // otherwise. Its size is stored as _katamuki_power_up_down.
            if( abs_z >= _katamuki_key_work._key_asobiy )
                {
                if( ofs_z < 0 )
                    {
                    _katamuki_key_work._katamuki_key |= 1;
                    }
                else
                    {
                    _katamuki_key_work._katamuki_key |= 8;
                    }
                if( ofs_z < 0 )
                    {
                    _katamuki_key_work._katamuki_key |= 1;
                    }
                else
                    {
                    _katamuki_key_work._katamuki_key |= 8;
                    }
                _katamuki_key_work._katamuki_power_up_down = ( short )( abs_z );
                }
            // The x threshold starts at _key_asobix. When a z bit (1 or 8) is already set, it is
            // rescaled by KEY_ALL_WORK_IDX/100, so the x axis can use a different dead zone while
            // z is active.
            i0 = _katamuki_key_work._key_asobix;
            if( ( _katamuki_key_work._katamuki_key & 9 ) != 0 )
                {
                i0 = i0 * KEY_ALL_WORK_IDX / 100;
                }
            // x tilt sets bit 128 for a negative offset and bit 64 otherwise, which are the same
            // bit values key_on_proc_ana uses for the pad directions.
            if( abs_x >= i0 )
                {
                if( ofs_x < 0 )
                    {
                    _katamuki_key_work._katamuki_key |= 128;
                    }
                else
                    {
                    _katamuki_key_work._katamuki_key |= 64;
                    }
                _katamuki_key_work._katamuki_power_right_left = ( short )( abs_x );
                }
            }
        else
            {
            _katamuki_key_work._katamuki_key = 0;
            }
        }

    /// <summary>
    /// Clears gameWork.msg on every call. For key_mode 256 or 768, a key_idx between
    /// KEY_DIR_ANA_ALL and KEY_DIR_ANA_ALL4 selects gauge slot key_idx - KEY_DIR_ANA_ALL. That slot
    /// then receives the point stored at index 2 of sys_button_set_move, the same point
    /// key_on_proc_ana records under key_sel_idx 2. Any other mode leaves the gauges alone.
    /// </summary>
    public void key_on_proc( int key_idx , int key_mode )
        {
        int i0;
        int _key_dir = 0;

        string str = string.Empty;
        gameWork.msg = str;
        i0 = 0;
        switch( key_mode )
            {
            case 256:
                if( key_idx >=  KEY_DIR_ANA_ALL && key_idx <= KEY_DIR_ANA_ALL4 )
                    {
                    i0 = 1;
                    _key_dir = key_idx -  KEY_DIR_ANA_ALL;
                    }
                break;
            case 512:
            case 1024:
                break;
            case 768:
                if( key_idx >= KEY_DIR_ANA_ALL && key_idx <= KEY_DIR_ANA_ALL4 )
                    {
                    i0 = 1;
                    _key_dir = key_idx -  KEY_DIR_ANA_ALL;
                    }
                break;
            }
        if( i0 != 0 )
            {
            // key_ctrl copies slot 0 of analog_gage_y_w into analog_gage_y at the start of each
            // frame.
            shared_data.analog_gage_x_w[ _key_dir ] = sys_button_set_move[ key_idx , 2 ,  0  ];
            shared_data.analog_gage_y_w[ _key_dir ] = sys_button_set_move[ key_idx , 2 ,  1  ];
            }
        }

    public void key_on_proc_menu( int key_idx , int key_mode )
        {
        }
    /// <summary>
    /// Calling sys_touch_ana_ctrl with a nonzero mode skips the per-frame counting, zeroes
    /// sys_ana_touch_on_time and drops straight into the reset branch. The anchor and the touch
    /// flags are therefore cleared at once instead of after the 60-frame linger.
    /// </summary>
    public void sys_touch_ana_off()
        {
        sys_touch_ana_ctrl( 1 );
        }

    public int chk_sys_touch_ena()
        {
        int o = sys_touch_ana_off_time;
        sys_touch_ana_off_time = sys_touch_ana_off_time;
        if( sys_touch_ana_off_time < 2 || o == sys_touch_ana_off_time && sys_touch_ana_off_time >= 2 )
            {
            return 1;
            }
        return 0;
        }

    /// <summary>
    /// Called while the analog pad is touched. A nonzero mode takes the current touch as the anchor
    /// right away, if there is one, and starts the 60-frame linger. Mode 0 first spends one frame
    /// of the post-release cool-down, if any remains; otherwise it flags the call for
    /// sys_touch_ana_ctrl and, once the touch has lasted a frame, places the anchor at the last
    /// touch position.
    /// </summary>
    public void sys_touch_ana_on( int mode = 0 )
        {
        if( mode != 0 )
            {
            // A zero x means no touch position is recorded, so no anchor is set. The 280 ms in
            // key_start_on_time delays the select handling in key_on_proc_ana, which compares
            // against this time.
            if( last_key_pos_on_x > 0 )
                {
                sys_ana_touch_set_flg = 1;
                sys_ana_touch_set_x = last_key_pos_on_x;
                sys_ana_touch_set_y = last_key_pos_on_y;
                key_start_on_time = DateTime.Now;
                key_start_on_time = key_start_on_time.AddMilliseconds( 280 );
                }
            sys_touch_ana_on_call = 1;
            sys_ana_touch_on_flg = 1;
            sys_ana_touch_on_time = 60;
            sys_ana_touch_set_chk = 0;
            return;
            }
        // sys_touch_ana_ctrl sets sys_touch_ana_off_time to 10 when a touch ends. While it is
        // positive, each call uses one unit and wipes positions and the anchor, so a new touch
        // right after a release cannot place an anchor for up to ten calls.
        if( sys_touch_ana_off_time > 0 )
            {
            sys_touch_ana_off_time -= 1;
            sys_ana_touch_set_x = last_key_pos_on_x = 0;
            sys_ana_touch_set_y = last_key_pos_on_y = 0;
            old_last_key_pos_on_x = 0;
            old_last_key_pos_on_y = 0;
            sys_ana_touch_set_flg = 0;
            sys_touch_ana_on_time = 0;
            return;
            }
        sys_touch_ana_on_call = 1;
        // sys_ana_touch_set_chk is set by key_on_proc_ana for the SOFT1 and 768 modes. Here it
        // turns into a fresh 60-frame linger, and it is cleared afterwards so each request counts
        // once.
        if( sys_ana_touch_set_chk != 0 )
            {
            sys_ana_touch_on_flg = 1;
            sys_ana_touch_on_time = 60;
            }
        sys_ana_touch_set_chk = 0;
        // The anchor is taken at most once per touch: when the held-frame count is at least 1, no
        // anchor exists yet and a position is present.
        if( sys_touch_ana_on_time >= 1 && sys_ana_touch_set_flg == 0 && last_key_pos_on_x > 0 )
            {
            if( sys_ana_touch_set_flg == 0 )
                {
                sys_ana_touch_set_flg = 1;
                sys_ana_touch_set_x = last_key_pos_on_x;
                sys_ana_touch_set_y = last_key_pos_on_y;
                key_start_on_time = DateTime.Now;
                key_start_on_time = key_start_on_time.AddMilliseconds( 280d );
                }
            }
        else if( sys_touch_ana_on_time < 3 && sys_ana_touch_set_flg != 0 )
            {
            last_key_pos_on_x = last_key_pos_on_y = 0;
            old_last_key_pos_on_x = last_key_pos_on_x;
            old_last_key_pos_on_y = last_key_pos_on_y;
            }
        else if( sys_touch_ana_on_time >= 3 && last_key_pos_on_x > 0 )
            {
            old_last_key_pos_on_x = last_key_pos_on_x;
            old_last_key_pos_on_y = last_key_pos_on_y;
            }
        }

    /// <summary>
    /// Per-frame bookkeeping paired with sys_touch_ana_on. sys_touch_ana_on_time counts frames with
    /// a touch, up to 6, and sys_ana_touch_on_time counts down a 60-frame linger that keeps the
    /// anchor alive. A frame without an on call ends the touch and starts the 10-step cool-down if
    /// the touch had lasted at least one frame.
    /// </summary>
    public void sys_touch_ana_ctrl( int mode = 0 )
        {
        if( mode == 0 )
            {
            // sys_touch_ana_on_call acts as a handshake: sys_touch_ana_on sets it and this method
            // consumes it, so exactly one increment happens per frame in which the pad was
            // touched.
            if( sys_touch_ana_on_call != 0 )
                {
                sys_touch_ana_on_time++;
                if( sys_touch_ana_on_time > 6 )
                    {
                    sys_touch_ana_on_time = 6;
                    }
                sys_touch_ana_on_call = 0;
                }
            else
                {
                if( sys_touch_ana_on_time > 0 )
                    {
                    sys_touch_ana_off_time = 10;
                    }
                last_key_pos_on_x = last_key_pos_on_y = 0;
                old_last_key_pos_on_x = last_key_pos_on_x;
                old_last_key_pos_on_y = last_key_pos_on_y;
                sys_touch_ana_on_time = 0;
                
                
                }
            }
        if( mode != 0 )
            {
            sys_ana_touch_on_time = 0;
            }
        // When the linger reaches 0, the anchor, its flags and the previous positions are all
        // dropped. Until then the anchor survives short gaps in touch input.
        if( sys_ana_touch_on_time > 0 )
            {
            sys_ana_touch_on_time -= 1;
            }
        else
            {
            sys_ana_touch_on_time = 0;
            sys_ana_touch_on_flg = 0;
            sys_ana_touch_set_flg = 0;
            sys_ana_touch_set_x = 0;
            sys_ana_touch_set_y = 0;
            old_last_key_pos_on_x = 0;
            old_last_key_pos_on_y = 0;
            }
        }

    /// <summary>
    /// Runs key_on_proc_ana as if the analog pad were touched, so the distance and direction code
    /// uses the key's centre instead of the -9999 placeholder. The caller's flag value is restored
    /// afterwards.
    /// </summary>
    public void key_on_proc_ana_d( int key_idx , int key_mode )
        {
        int sys_ana_touch_on = sys_ana_touch_on_flg;
        sys_ana_touch_on_flg = 1;
        key_on_proc_ana( key_idx ,  key_mode );
        sys_ana_touch_on_flg = sys_ana_touch_on;
        }

    /// <summary>
    /// Handles one pad event. SOFT1 and 768 request the direction computation, each with its own
    /// stored point (index 0 or 2 of sys_button_set_move). The select modes only manage the anchor
    /// and the move-to-select flag. When a direction is computed, the angle from the key centre to
    /// the point is turned into bits in shared_data.analog_key_dir_flg, and old_key keeps that
    /// value for dead-zone frames.
    /// </summary>
    public void key_on_proc_ana( int key_idx , int key_mode )
        {
        int key_ctrl_flg = 0;
        int idx = 0;
        int key_sel_idx = 0;
        int key_line;
        long mode = key_mode;
        switch( mode )
            {
            case _KEY_DIR_SOFT1:
                sys_move_key_to_select_flg = 0;
                idx = 1;
                key_sel_idx = 0;
                // Opens a 300 ms window. A select event inside it that lands near the anchor sets
                // sys_move_key_to_select_flg, and mode 768 waits for the window to close before it
                // computes a direction.
                key_start_wait_time = DateTime.Now;
                key_start_wait_time = key_start_wait_time.AddMilliseconds( 300d );
                sys_ana_touch_set_chk = 1;
                break;
            case 0x0000000000000200:
            case _KEY_DIR_SELECT:
                // Select events clear any direction in progress and cap the linger at KEY_DIR_6.
                // idx stays 0, so the direction block below is skipped for these modes.
                shared_data.analog_key_dir_flg = 0;
                shared_data.analog_key_dir_flg_old = 0;
                shared_data.analog_key_dir_idx_old = 0;
                if( sys_ana_touch_on_time > KEY_DIR_6 )
                    {
                    sys_ana_touch_on_time = KEY_DIR_6;
                    }
                if( sys_msg_key_wait == 0 )
                    {
                    if( DateTime.Compare( key_start_on_time , DateTime.Now ) < 0 )
                        {
                        // Key centre: the origin in column 4 (5 for y) minus the column 8 (9)
                        // value, plus half of column 6 (7) plus column 8 (9). For example, origin
                        // 100, size 200 and 20 give 80 + 110 = 190. With 0 in column 8 the result
                        // is the origin plus half the size.
                        int pos_x = ( int )( sys_button_key[ key_idx , 4 ] - sys_button_key[ key_idx , 8 ] + ( sys_button_key[ key_idx , 6 ] + sys_button_key[ key_idx , 8 ] ) / 2 );
                        int pos_y = ( int )( sys_button_key[ key_idx , 5 ] - sys_button_key[ key_idx , 9 ] + ( sys_button_key[ key_idx , 7 ] + sys_button_key[ key_idx , 9 ] ) / 2 );
                        int sx = sys_button_set_move[ key_idx , 1 ,  0 ] - pos_x;
                        if( sx < 0 )
                            {
                            sx *= -1;
                            }
                        int sy = sys_button_set_move[ key_idx , 1 ,  1 ] - pos_y;
                        if( sy < 0 )
                            {
                            sy *= -1;
                            }
                        int dist = ( int )Mathf.Sqrt( ( float )( sx * sx + sy * sy ) );
                        // Only one select inside the open window, with no cool-down running and an
                        // anchor present, is checked. Resetting key_start_wait_time to now closes
                        // the window so later selects are not checked again. A point under 200
                        // pixels from the centre counts as a move-to-select.
                        if( DateTime.Compare( key_start_wait_time , DateTime.Now ) > 0 && sys_touch_ana_off_time == 0 && sys_ana_touch_set_flg != 0 )
                            {
                            if( dist < 200 )
                                {
                                sys_move_key_to_select_flg = 1;
                                }
                            key_start_wait_time = DateTime.Now;
                            }
                        // If no move-to-select was seen, a valid stored point (both coordinates
                        // positive) becomes the anchor, unless an anchor is already flagged.
                        // key_ctrl_flg stops the same call from clearing it again.
                        if( sys_move_key_to_select_flg == 0 && sys_button_set_move[ key_idx , 1 ,  0 ] > 0 && sys_button_set_move[ key_idx , 1 ,  1 ] > 0 && sys_ana_touch_set_flg != 1 )
                            {
                            sys_ana_touch_set_x = sys_button_set_move[ key_idx , 1 ,  0 ];
                            sys_ana_touch_set_y = sys_button_set_move[ key_idx , 1 ,  1 ];
                            key_start_on_time = DateTime.Now;
                            key_start_on_time = key_start_on_time.AddMilliseconds( 280 );
                            sys_ana_touch_set_flg = 1;
                            sys_ana_touch_on_time = 60;
                            key_ctrl_flg = 1;
                            }
                        }
                    else if( sys_button_set_move[ key_idx , 1 ,  0 ] > 0 && sys_button_set_move[ key_idx , 1 ,  1 ] > 0 && sys_ana_touch_set_flg != 1 )
                        {
                        sys_ana_touch_set_x = sys_button_set_move[ key_idx , 1 ,  0 ];
                        sys_ana_touch_set_y = sys_button_set_move[ key_idx , 1 ,  1 ];
                        key_start_on_time = DateTime.Now;
                        key_start_on_time = key_start_on_time.AddMilliseconds( 280 );
                        sys_ana_touch_set_flg = 1;
                        sys_ana_touch_on_time = 60;
                        key_ctrl_flg = 1;
                        }
                    }
                else
                    {
                    sys_move_key_to_select_flg = 0;
                    }
                break;
            case 768:
                sys_ana_touch_set_chk = 1;
                // A move-to-select cancels the direction, and so does an event while the 300 ms
                // window from SOFT1 is still open.
                if( sys_move_key_to_select_flg == 0 && DateTime.Compare( key_start_wait_time , DateTime.Now ) < 0 )
                    {
                    idx = 2;
                    key_sel_idx = 2;
                    key_start_on_time = DateTime.Now;
                    }
                break;
            }
        if( idx != 0 )
            {
            int key_pos_x;
            int key_pos_y;
            int dist;
            int _KEY_DIR_WAIT_tmp = KEY_DIR_16;
            // Without an active touch the -9999 marker leads to dist -1, which fails the range
            // test and takes the reset branch.
            if( sys_ana_touch_on_flg != 0 )
                {
                int pos_x = ( int )( sys_button_key[ key_idx , 4 ] - sys_button_key[ key_idx , 8 ] + ( sys_button_key[ key_idx , 6 ] + sys_button_key[ key_idx , 8 ] ) / 2 );
                int pos_y = ( int )( sys_button_key[ key_idx , 5 ] - sys_button_key[ key_idx , 9 ] + ( sys_button_key[ key_idx , 7 ] + sys_button_key[ key_idx , 9 ] ) / 2 );
                key_pos_x = pos_x;
                key_pos_y = pos_y;
                }
            else
                {
                key_pos_x = -9999;
                key_pos_y = -9999;
                }
            if( key_pos_x != -9999 )
                {
                int pos_x = sys_button_set_move[ key_idx , key_sel_idx ,  0 ] - key_pos_x;
                if( pos_x < 0 )
                    {
                    pos_x *= -1;
                    }
                int pos_y = sys_button_set_move[ key_idx , key_sel_idx ,  1 ] - key_pos_y;
                if( pos_y < 0 )
                    {
                    pos_y *= -1;
                    }
                dist = ( int )Mathf.Sqrt( ( float )( pos_x * pos_x + pos_y * pos_y ) );
                }
            else
                {
                dist = -1;
                }
            // The point must lie at least KEY_DIR_16 from the centre and no farther than the key's
            // width (column 6). Outside that ring, all direction state is cleared.
            if( dist >= KEY_DIR_16 && dist <= sys_button_key[ key_idx , 6 ] )
                {
                int deg_rem;
                long _key_dir_tmp = 0;
                int key_deg;
                int key_div = 4;
                if( japan )
                    {
                    _KEY_DIR_WAIT_tmp = KEY_DIR_1;
                    }
                else
                    {
                    _KEY_DIR_WAIT_tmp = KEY_DIR_6;
                    }
                key_line = get_distance( key_pos_x , key_pos_y , sys_button_set_move[ key_idx , key_sel_idx ,  0 ] , sys_button_set_move[ key_idx , key_sel_idx ,  1 ] );
                // Inside the inner dead zone (KEY_DIR_1 when japan is set, KEY_DIR_6 otherwise),
                // the direction from the previous frame is republished once and old_key is zeroed.
                // A second frame in the dead zone therefore reports no direction.
                if( japan )
                    {
                    if( key_line < _KEY_DIR_WAIT_tmp )
                        {
                        shared_data.analog_key_dir_flg = old_key;
                        shared_data.analog_key_dir_flg_old = old_key;
                        old_key = 0;
                        return;
                        }
                    }
                else if( key_line < _KEY_DIR_WAIT_tmp )
                    {
                    shared_data.analog_key_dir_flg = old_key;
                    shared_data.analog_key_dir_flg_old = old_key;
                    old_key = 0;
                    return;
                    }
                // The angle comes back in 4096 steps per turn and is stored raw in
                // shared_data.key_deg before it is split into sectors.
                key_deg = search_deg4096( key_pos_x , key_pos_y ,  sys_button_set_move[ key_idx , key_sel_idx ,  0 ] ,  sys_button_set_move[ key_idx , key_sel_idx ,  1 ] );
                shared_data.key_deg = key_deg;
                gameWork.key_dis = 1000;
                // With key_div 4, adding 512 centres each 1024-step quarter on its axis, and
                // integer division gives 0..3, which is then doubled. Examples: 1000 becomes 1512,
                // then 1, then 2, giving bit 8. 3800 becomes 4312, wraps to 216, then 0, giving
                // bit 64. Only the single-bit cases 0, 2, 4 and 6 are reached this way.
                if( key_div == 4 )
                    {
                    key_deg += 4096 / key_div / 2;
                    for( ; key_deg < 0; key_deg += 4096 )
                    { }
                    for( ; key_deg >= 4096; key_deg -= 4096 )
                    { }
                    deg_rem = key_deg % ( 4096 / key_div );
                    key_deg /= 4096 / key_div;
                    if( key_div == 4 )
                        {
                        key_deg *= 2;
                        }
                    switch( key_deg )
                        {
                        case 0:
                            _key_dir_tmp |= 64;
                            break;
                        case 1:
                            _key_dir_tmp |= 72;
                            break;
                        case 2:
                            _key_dir_tmp |= 8;
                            break;
                        case 3:
                            _key_dir_tmp |= 136;
                            break;
                        case 4:
                            _key_dir_tmp |= 128;
                            break;
                        case 5:
                            _key_dir_tmp |= 129;
                            break;
                        case 6:
                            _key_dir_tmp |= 1;
                            break;
                        case 7:
                            _key_dir_tmp |= 65;
                            break;
                        }
                    }
                else
                    {
                    int E_REACH_8DIR;
                    int E_REACH_4DIR;

                    E_REACH_8DIR = E_DIR_8DIR;
                    E_REACH_4DIR = E_DIR_4DIR;
                    key_deg += E_REACH_4DIR / 2;
                    for( ; key_deg < 0; key_deg += 4096 )
                    { }
                    for( ; key_deg >= 4096; key_deg -= 4096 )
                    { }
                    if( key_deg < E_REACH_4DIR )
                        {
                        _key_dir_tmp |= 64;
                        }
                    else if( key_deg < E_REACH_4DIR + E_REACH_8DIR )
                        {
                        _key_dir_tmp |= 72;
                        }
                    else if( key_deg < E_REACH_4DIR + E_REACH_8DIR + E_REACH_4DIR )
                        {
                        _key_dir_tmp |= 8;
                        }
                    else if( key_deg < E_REACH_4DIR + E_REACH_8DIR + E_REACH_4DIR + E_REACH_8DIR )
                        {
                        _key_dir_tmp |= 136;
                        }
                    else if( key_deg < E_REACH_4DIR + E_REACH_8DIR + E_REACH_4DIR + E_REACH_8DIR + E_REACH_4DIR )
                        {
                        _key_dir_tmp |= 128;
                        }
                    else if( key_deg < E_REACH_4DIR + E_REACH_8DIR + E_REACH_4DIR + E_REACH_8DIR + E_REACH_4DIR + E_REACH_8DIR )
                        {
                        _key_dir_tmp |= 129;
                        }
                    else if( key_deg < E_REACH_4DIR + E_REACH_8DIR + E_REACH_4DIR + E_REACH_8DIR + E_REACH_4DIR + E_REACH_8DIR + E_REACH_4DIR )
                        {
                        _key_dir_tmp |= 1;
                        }
                    else
                        {
                        _key_dir_tmp |= 65;
                        }
                    }
                // The bits are stored three times: old_key is the dead-zone fallback, and the _old
                // copy and the sector index are what sys_touch_ctrl and the select modes reset.
                old_key = _key_dir_tmp;
                shared_data.analog_key_dir_flg = _key_dir_tmp;
                shared_data.analog_key_dir_flg_old = _key_dir_tmp;
                shared_data.analog_key_dir_idx_old = key_deg;
                }
            else
                {
                // The anchor placed earlier in this same call is kept. Otherwise leaving the ring
                // also drops the anchor.
                if( key_ctrl_flg == 0 )
                    {
                    sys_ana_touch_set_flg = 0;
                    }
                if( shared_data.analog_key_dir_idx_old != -1 )
                    {
                    shared_data.analog_key_dir_flg = shared_data.analog_key_dir_flg_old;
                    }
                old_key = 0;
                shared_data.analog_key_dir_idx_old = -1;
                shared_data.analog_key_dir_flg = 0;
                shared_data.analog_key_dir_flg_old = 0;
                }
            }
        }

    /// <summary>
    /// Returns 1 when any occupied pointer slot (old_mv_x not -1) has its old_mv_x2/old_mv_y2
    /// position inside the half-open box from (sx, sy) up to but not including (ex, ey). Returns 0
    /// otherwise.
    /// </summary>
    private int last_move_chk( int sx , int sy , int ex , int ey )
        {

        int m;
        int r = 0;
        for( m = 0; m < 3; m += 1 )
            {
            if( old_mv_x[ m ] != -1 && sx <= old_mv_x2[ m ] && ex > old_mv_x2[ m ] && sy <= old_mv_y2[ m ] && ey > old_mv_y2[ m ] )
                {
                return 1;
                }
            }
        return r;
        }

    /// <summary>
    /// Picks one of the three pointer slots for a touch at (x, y); (0, 0) means no touch and gives
    /// -1. An occupied slot within ofs + ofs_add on both axes wins at once, in slot order.
    /// Otherwise an empty slot is preferred when ofs is nonzero, and the slot with the smallest
    /// |dx| + |dy| is used when ofs is 0 or all slots are taken.
    /// </summary>
    private int getPointerId( int x , int y , int ofs , int ofs_add )
        {
        if( x == 0 && y == 0 )
            {
            return -1;
            }
        int lx;
        int ly;
        int j;
        int dis_min;
        int min_len = 9999;
        int dis_idx = -1;
        int empty_idx = -1;
        dis_min = ofs + ofs_add;
        for( int m = 0; m < 3; m += 1 )
            {
            if( old_mv_x[ m ] == -1 )
                {
                if( empty_idx == -1 )
                    {
                    empty_idx = m;
                    }
                }
            else
                {
                lx = old_mv_x[ m ] - x;
                if( lx < 0 )
                    {
                    lx *= -1;
                    }
                ly = old_mv_y[ m ] - y;
                if( ly < 0 )
                    {
                    ly *= -1;
                    }
                // Example: touch (100, 100), ofs 10, ofs_add 5, slot 0 at (130, 90). dx 30 is over
                // 15, so slot 0 is only a candidate at distance 40. If slot 1 is empty and ofs is
                // nonzero, 1 is returned.
                if( lx <= dis_min && ly <= dis_min )
                    {
                    return m;
                    }
                j = lx + ly;
                if( min_len > j )
                    {
                    dis_idx = m;
                    min_len = j;
                    }
                }
            }
        // If every slot is empty, dis_idx is still -1 and is returned as is.
        if( ofs == 0 )
            {
            return dis_idx;
            }
        if( empty_idx == -1 )
            {
            return dis_idx;
            }
        return empty_idx;
        }

    /// <summary>
    /// Replays the touch events of the previous half of the double buffer. The write side flips and
    /// its counts are zeroed first, so events arriving now go to the other half. Each entry holds a
    /// type (0 press, 1 move, 2 release) and an x, y position. Afterwards the analog direction is
    /// dropped when no tracked pointer is still inside the move pad's box.
    /// </summary>
    private void sys_touch_ctrl()
        {
        if( sys_msg_key_wait > 0 )
            {
            sys_msg_key_wait -= 1;
            }
        old_ev_time++;
        key_up_down_flg = 0;
        key_ctrl_move_flg = 1;
        sys_move_key_to_select_set = 0;
        // sys_touch_now_idx becomes the half that was filled last frame, and the & 1 keeps
        // sys_touch_swap alternating between 0 and 1.
        sys_touch_now_idx = sys_touch_swap;
        sys_touch_swap = ( sys_touch_swap + 1 ) & 1;
        sys_touch_on_cnt[ sys_touch_swap ] = 0;
        sys_touch_off_cnt[ sys_touch_swap ] = 0;
        in_key_work = out_key_work = 0;
        key_reset_buff_idx = 0;
        int sys_key;
        for( sys_key = 0; sys_key < sys_touch_on_cnt[ sys_touch_now_idx ]; sys_key += 1 )
            {
            if( sys_touch_on_buff[ sys_touch_now_idx , sys_key ,   0  ] == 0 )
                {
                sys_key_button_on( sys_touch_on_buff[ sys_touch_now_idx , sys_key ,  1 ] , sys_touch_on_buff[ sys_touch_now_idx , sys_key ,  2 ] , 1 );
                }
            else if( sys_touch_on_buff[ sys_touch_now_idx , sys_key ,   0  ] == 1 )
                {
                sys_key_button_move( sys_touch_on_buff[ sys_touch_now_idx , sys_key ,  1 ] , sys_touch_on_buff[ sys_touch_now_idx , sys_key ,  2 ] , 1 );
                }
            else if( sys_touch_on_buff[ sys_touch_now_idx , sys_key ,   0  ] == 2 )
                {
                sys_key_button_off( sys_touch_on_buff[ sys_touch_now_idx , sys_key ,  1 ] , sys_touch_on_buff[ sys_touch_now_idx , sys_key ,  2 ] , 1 );
                }
            }

        // A -1 origin in column 4 means the move pad is not placed, so the check is skipped. The
        // box runs from the origin across the width and height in columns 6 and 7.
        if( sys_button_key[ KEY_DIR_MOVE , 4 ] != -1 )
            {
            int ax = ( int )sys_button_key[ KEY_DIR_MOVE , 4 ];
            int ay = ( int )sys_button_key[ KEY_DIR_MOVE , 5 ];
            int bx = ax + ( int )sys_button_key[ KEY_DIR_MOVE , 6 ];
            int by = ay + ( int )sys_button_key[ KEY_DIR_MOVE , 7 ];
            int flg = last_move_chk( ax , ay , bx , by );
            if( flg == -1 || ( flg == 0 && shared_data.analog_key_dir_flg != 0 ) )
                {
                shared_data.analog_key_dir_flg = 0;
                shared_data.analog_key_dir_flg_old = 0;
                shared_data.analog_key_dir_idx_old = 0;
                for( sys_key = 0; sys_key < 2; sys_key += 1 )
                    {
                    sys_on_key_buff[ sys_key ] = 0;
                    }
                }
            }
        key_ctrl_move_flg = 0;
        }

    /// <summary>
    /// Per-frame input merge. Menu return and end flags are rebuilt from the soft-key labels. Then
    /// the key buffer is advanced, the analog direction is gated, tilt is updated, and the result
    /// of sys_key_ctrl is ORed with the analog direction before _key_set and _key_make build the
    /// masks. A -1 from sys_key_ctrl discards every source for this frame.
    /// </summary>
    private void key_ctrl()
        {
        shared_data.analog_gage_y = shared_data.analog_gage_y_w[ 0 ];
        
        gameLibWork.menu_return[ 0 ] = ( sbyte )( gameLibWork.menu_return[ 1 ] =  0  );
        gameLibWork.menu_end[ 0 ] = ( sbyte )( gameLibWork.menu_end[ 1 ] =  0  );
        int key_ctrl;
        // The labels the screens ask for (sftKeyChg, sftKeyChg2) become soft_label when they change; sftKeyNum and
        // sftKeyNum2 keep the ones set, so a screen that cleared a label sets sftKeyNum 0 to have it set again.
        if( gameLibWork.sftKeyChg != gameLibWork.sftKeyNum )
            {
            _setSoftLabel( gameLibWork, 0, sftKeyTbl[ gameLibWork.sftKeyChg ] );
            gameLibWork.sftKeyNum = gameLibWork.sftKeyChg;
            }
        if( gameLibWork.sftKeyChg2 != gameLibWork.sftKeyNum2 )
            {
            _setSoftLabel( gameLibWork, 1, sftKeyTbl[ gameLibWork.sftKeyChg2 ] );
            gameLibWork.sftKeyNum2 = gameLibWork.sftKeyChg2;
            }
        // The label text decides the flags: Japanese or English back labels set menu_return and
        // exit labels set menu_end. Slot 0 also accepts "やめる" as a back label. onKeyEventBack
        // reads these flags to turn the device back key into a soft-key trigger.
        if( gameLibWork.soft_label[ 0 ] != null )
            {
            if( gameLibWork.soft_label[ 0 ] == "戻る" || gameLibWork.soft_label[ 0 ] == "やめる" )
                {
                gameLibWork.menu_return[ 0 ] = 1;
                }
            if( gameLibWork.soft_label[ 0 ] == "終了" )
                {
                gameLibWork.menu_end[ 0 ] = 1;
                }
            if( gameLibWork.soft_label[ 0 ] == "BACK" )
                {
                gameLibWork.menu_return[ 0 ] = 1;
                }
            if( gameLibWork.soft_label[ 0 ] == "EXIT" )
                {
                gameLibWork.menu_end[ 0 ] = 1;
                }
            }
        if( gameLibWork.soft_label[ 1 ] != null )
            {
            if( gameLibWork.soft_label[ 1 ] == "戻る" )
                {
                gameLibWork.menu_return[ 1 ] = 1;
                }
            if( gameLibWork.soft_label[ 1 ] == "終了" )
                {
                gameLibWork.menu_end[ 1 ] = 1;
                }
            if( gameLibWork.soft_label[ 1 ] == "BACK" )
                {
                gameLibWork.menu_return[ 1 ] = 1;
                }
            if( gameLibWork.soft_label[ 1 ] == "EXIT" )
                {
                gameLibWork.menu_end[ 1 ] = 1;
                }
            }

        key_ctrl = sys_key_buff_idx_chg();
        // The analog direction only counts when chk_key_req_ana reports it as requested. Tilt is
        // processed after this gate and before gameWork.key takes the direction bits.
        if( chk_key_req_ana() == 0 )
            {
            shared_data.analog_key_dir_flg = 0;
            }
        sys_katamui_sensor_ctrl();
        gameWork.key = shared_data.analog_key_dir_flg;

        long key;
        long key_up;
        
        key = sys_key_ctrl( key_ctrl , out key_up );
        if( key == -1 )
            {
            shared_data.analog_key_dir_flg = 0;
            gameWork.key = gameWork.key_trg = 0;
            gameLibWork.joyTrg = gameLibWork.joyNowTrg = 0;
            key = key_up = 0;
            }
        gameWork.key |= key;
        gameWork.up_key = key_up;
        _key_set( gameLibWork , gameWork.key , gameWork.up_key );
        _key_make( gameLibWork );
        gameWork.key_trg = gameLibWork.joyTrg;
        if( shared_data.not_sel_cnt > 0 )
            {
            shared_data.not_sel_cnt -= 1;
            }
        // Any of the DEF_KEY_MOVE bits being held clears old_key, so a later dead-zone frame in
        // key_on_proc_ana cannot republish an older direction.
        if( ( gameLibWork.joy & DEF_KEY_MOVE ) != 0 )
            {
            old_key = 0;
            }
        if( pinch_flg != 0 )
            {
            }
        }

    /// <summary>
    /// Keeps the previous joy in joyKeyOld and stores this frame's held and released masks. It must
    /// run before _key_make, which reads joy and joyOffTrg.
    /// </summary>
    public void _key_set( gameSystem.GameLib app , long now_key , long up_key )
        {
        app.joyKeyOld = app.joy;
        app.joy = now_key;
        app.joyOffTrg = up_key;
        }

    /// <summary>
    /// Builds the masks from joy and joyOld. joyNowTrg keeps the press edges, for example old
    /// 0b0001 and now 0b0101 give 0b0100. joyTrg then becomes the release mask plus the one-shot
    /// back and menu triggers, which are cleared after they are merged. joyAdd and joyAddTrg do the
    /// same edge test on the union of this frame and the previous one.
    /// </summary>
    public void _key_make( gameSystem.GameLib app )
        {
        long now_joy = app.joy;
        app.joyTrg = ( now_joy ^ app.joyOld ) & now_joy;
        app.joyAdd = now_joy | app.joyOld;
        app.joyAddTrg = ( app.joyAdd ^ app.joyAddOld ) & app.joyAdd;
        // backKeyOnFlg is set only when a back trigger arrives together with the flag that
        // onKeyEventBack sets, and both are cleared here so it lasts one frame.
        backKeyOnFlg = 0;
        if( backKeyTrg != 0 && backKeyPadFlg != 0 )
            {
            backKeyOnFlg = 1;
            }
        backKeyPadFlg = 0;
        app.joyNowTrg = app.joyTrg;
        app.joyTrg = app.joyOffTrg & app.joy;
        app.joyTrg = app.joyTrg | backKeyTrg;
        backKeyTrg = 0;
        app.joyTrg = app.joyTrg | menuKeyTrg;
        menuKeyTrg = 0;
        // A move-to-select from the touch pad is injected as SELECT in the held, press and release
        // masks.
        if( sys_move_key_to_select_set != 0 )
            {
            app.joyTrg |= _KEY_DIR_SELECT;
            app.joyNowTrg |= _KEY_DIR_SELECT;
            app.joy |= _KEY_DIR_SELECT;
            }
        sys_move_key_to_select_set = 0;
        // joyJustTrg keeps the triggers from before the suppression below.
        app.joyJustTrg = app.joyTrg;
        // While either not_flip counter is nonzero, every mask is zeroed and joy_wait is reloaded
        // with 7. After the counters clear, the wait is decremented first and then tested, so 6
        // more frames are blanked and the 7th passes.
        if( gameLibWork.not_flip_cnt != 0 || gameLibWork.not_flip_cnt_w != 0 )
            {
            app.joyTrg = 0;
            app.joy = 0;
            app.joy_wait = 7;
            app.joyAdd = 0;
            app.joyAddTrg = 0;
            app.joyNowTrg = 0;
            }
        else if( app.joy_wait > 0 )
            {
            app.joy_wait -= 1;
            if( app.joy_wait > 0 )
                {
                app.joyTrg = 0;
                app.joy = 0;
                app.joyAdd = 0;
                app.joyAddTrg = 0;
                app.joyNowTrg = 0;
                }
            }
        app.joyAddOld = app.joyAdd;
        // joyOld keeps the raw input from before suppression, so a key held through a blanked
        // period does not produce a fresh press edge when input resumes.
        app.joyOld = now_joy;
        }

    /// <summary>
    /// Turns the device back key into a one-shot trigger read by _key_make. The first matching case
    /// wins: soft label 0 gives SOFT1, soft label 1 gives 512 (the same value key_on_proc_ana
    /// handles as 0x200), an open dialog or return selection gives SELECT, and a pending backKeyChk
    /// is passed on. Only mode 0 reaches the end-of-game handling.
    /// </summary>
    public void onKeyEventBack( int mode )
        {
        int qterminate;

        qterminate = 0;
        if( gameLibWork.menu_return[ 0 ] == 1 )
            {
            backKeyTrg |= _KEY_DIR_SOFT1;
            qterminate = 1;
            }
        else if( gameLibWork.menu_return[ 1 ] == 1 )
            {
            backKeyTrg |= 512;
            qterminate = 1;
            }
        else if( gameLibWork.dialogFlg != 0 || gameLibWork.ret_sel_flg != 0 )
            {
            backKeyTrg |= _KEY_DIR_SELECT;
            qterminate = 1;
            }
        else if( backKeyChk != 0 )
            {
            backKeyTrg |= backKeyChk;
            backKeyChk = 0;
            qterminate = 1;
            }
        else if( mode == 0 )
            {
            int key_idx = 0;
            // Any of the three request flags turns the press into SOFT1 and skips the end-of-game
            // handling below.
            if( twitter_req_stat != 0 )
                {
                backKeyTrg |= _KEY_DIR_SOFT1;
                key_idx = 1;
                }

            if (admob_show_interstitial_flg != 0)
            {
                backKeyTrg |= _KEY_DIR_SOFT1;
                key_idx = 1;
            }
            if (cb_show_interstitial_flg != 0)
            {
                backKeyTrg |= _KEY_DIR_SOFT1;
                key_idx = 1;
            }

            if (key_idx == 0)
            {
                // The first back press with back enabled starts the end sequence (game_end_flg 1)
                // and blocks input for 3 frames through joy_wait. In states above 2 other than 5
                // it moves to 4, and in phase 7 the key work and the cursor position are also
                // reset.
                if( ( gameLibWork.game_end_flg == 0 ) && ( back_enable_flg != 0 ) )
                    {
                    gameLibWork.game_end_flg = 1;
                    gameLibWork.joy_wait = 3;
                    }
                else if( 2 < gameLibWork.game_end_flg && gameLibWork.game_end_flg != 5 )
                    {
                    gameLibWork.game_end_flg = 4;
                    if (gameLibWork.gamPha == 7)
                        {
                        sys_key_work_init();
                        check_dem_key_csr_pos_set( gameLibWork.selNum ,  -1 );
                        }
                    }
                }
            }
        // Always set, so _key_make treats the trigger gathered here as a back-key press.
        backKeyPadFlg = 1;
        }

    /// <summary>
    /// Moves a pending menu key request into menuKeyTrg and clears it, so each request reaches
    /// joyTrg in _key_make once.
    /// </summary>
    public void onKeyEventMenu()
        {
        if( shared_data.menuKeyChk != 0 )
            {
            menuKeyTrg |= shared_data.menuKeyChk;
            shared_data.menuKeyChk = 0;
            }
        }
    }
