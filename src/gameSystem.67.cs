/*
 * Drives a scrolling "drum roll" button list from drag, flick, tap and key input. It also detects
 * flicks and double taps and resets the key buffers and the grid that maps an arrow-key cursor to
 * a button key. Each list is stored across parallel arrays indexed by drag_id. dram_roll_init
 * fills them, and dram_area_set registers the hit area. Each frame, dram_button_ctrl turns
 * drag_ctrl's movement mode into inertia, snapping or a decision, and stores the resulting index
 * and offsets. dram_button_draw_ctrl then reads those stored values to shift drawing.
 * double_touch_ctrl must run each frame before double_touch_chk, and dim_key_work_init must run
 * before check_dim_csr_idx.
 */
using UnityEngine;

public partial class gameSystem {
/// <summary>
/// Ten rows, each null until dim_key_work_init allocates ten ints per row. check_dim_csr_idx reads
/// a cell as a work slot index into sys_button_key.
/// </summary>
private int[][] check_key_dim_tbl = new int[10][];
/// <summary>
/// Three entries per axis. key_buf_clear sets each of them to -1, together with old_mv_x and
/// old_mv_y.
/// </summary>
public volatile int[] old_mv_x2 = new int [3];
public volatile int[] old_mv_y2 = new int [3];


// タッチコントロール用
int[] flick_start_x = new int[4];
/// <summary>
/// Start position of a flick per check slot (key_idx minus KEY_DIR_ANA_ALL); -1 means no flick has
/// started in that slot.
/// </summary>
int[] flick_start_y = new int[4];
/// <summary>
/// Time of the first tap for each finger id 0 to 2, taken from Time.realtimeSinceStartup.
/// </summary>
float[] double_touch_chk_time = new float[3];
/// <summary>
/// Per finger: 0 idle, 1 first tap seen, 2 second tap within 0.3 s. State 2 lasts only until the
/// next double_touch_ctrl call.
/// </summary>
byte[] double_touch_stat = new byte[3];

// ドラッグボタンコントロール用
int[] drag_btn_select_idx = new int[3];
/// <summary>
/// Row offset of the preselected item inside the visible window, or -1 when nothing is preselected.
/// Once set to 1, the next idle frame of dram_button_ctrl turns a pending one-row scroll into a
/// decision at the preselected row.
/// </summary>
int[] drag_btn_select_roll_cnt = new int[3];
short[][] dram_roll_list = new short[3][];
string[][] dram_roll_str_list = new string[3][];
short[][] dram_roll_icon_list = new short[3][];
int[] dram_roll_width = new int[3];
int[] dram_roll_height = new int[3];
/// <summary>
/// 1 when the list originally held a single entry. dram_button_ctrl then ignores every mode except
/// KEY_DIR_4.
/// </summary>
sbyte[] dram_roll_move_flg = new sbyte[3];

// キーボードコントロール用
public static long[] sys_on_key_buff = new long[2];
public static long[] sys_off_key_buff = new long[2];
public static long[] last_sys_key_buff = new long[2];
public static long[] up_sys_key_buff = new long[2];
/// <summary>
/// key_buf_clear sets columns 0 to 7 and column KEY_DIR_SC_UP of each row to -1. check_dim_csr_idx
/// reads column KEY_DIR_SC_UP.
/// </summary>
public static long[,] sys_button_key = new long[KEY_ALL_WORK_IDX, 15];
public static int[,] sys_key_ana = new int[KEY_ALL_WORK_IDX, 2];
public static int[] sys_button_set_idx = new int[KEY_ALL_WORK_IDX];
public static int[,,] sys_button_set_move = new int[KEY_ALL_WORK_IDX, 3, 2];
public static int[] sys_key_proc = new int[KEY_ALL_WORK_IDX];
public static int[] sys_key_draw_proc = new int[KEY_ALL_WORK_IDX];
public static long sys_key_old_cnt_w;

/****************************************************/
/* ドラッグボタン初期化設定                         */
/*                                                  */
/***************************************************/
private void dram_roll_init(int drag_id, int mode,
								 int dram_width, int dram_height,
								 short[] dram_list, string[] dram_str_list, short[] dram_icon_list, int width, int height,
								 ref short list_all_num, int dsp_max, int idx, int select_idx)
{
    // list_all_numの指定が、dsp_maxより少ない場合はlist_all_numが
    // dsp_max以上になるまで繰り返し設定する
    int i,j;
	// A list whose count is not above dsp_max is padded by appending copies of its first j entries
	// until the count exceeds dsp_max. For example, 3 entries with dsp_max 5 become 6, and 5
	// entries with dsp_max 5 become 10. The caller's arrays must be long enough for the padded
	// count, and the padded count is written back through list_all_num.
	int org_list_all_num = list_all_num;
	if (list_all_num <= dsp_max) {
	    j = list_all_num;
		while (list_all_num <= dsp_max) {		
		    for (i = 0; i < j; i++) {
			    dram_list[i+list_all_num] = dram_list[i];
				// The string and icon lists are optional; when either is null, only the other
				// arrays are padded.
				if (dram_str_list != null) {
				    dram_str_list[i+list_all_num] = dram_str_list[i];
				}
				if (dram_icon_list != null) {
				    dram_icon_list[i+list_all_num] = dram_icon_list[i];
				}
		    }
		    // The step j stays at the original count, so each pass appends exactly one more copy
		    // of the original entries.
		    list_all_num += (short)j;
		}
	}

	drag_btn_mode[drag_id] = mode;
	drag_btn_width[drag_id] = width;
	drag_btn_height[drag_id] = height;
	drag_btn_list_all_num[drag_id] = list_all_num;
	// Drum lists always use one column, and dsp_max visible rows.
	drag_btn_retu[drag_id] = 1;
	drag_btn_gyo[drag_id] = dsp_max;
	// A negative start index counts back from the end of the padded list; for example, -1 with 6
	// entries gives 5.
	if (idx < 0) {
		idx += list_all_num;
	}
	// Clears all motion state (speeds, accumulated offsets, snap offsets and steps), so a reused
	// drag_id starts at rest.
	drag_btn_stat[drag_id] = 0;
	drag_btn_idx[drag_id] = idx;
	drag_btn_add_idx[drag_id] = 0;
	drag_btn_spdx[drag_id] = 0;
	drag_btn_spdy[drag_id] = 0;
	drag_btn_addx[drag_id] = 0;
	drag_btn_addy[drag_id] = 0;
	drag_btn_hoseix[drag_id] = 0;
	drag_btn_hoseiy[drag_id] = 0;
	drag_btn_hosei_addx[drag_id] = 0;
	drag_btn_hosei_addy[drag_id] = 0;
	drag_btn_add_posx[drag_id] = 0;
	drag_btn_add_posy[drag_id] = 0;
	drag_btn_select_idx[drag_id] = select_idx;
	drag_btn_select_roll_cnt[drag_id] = 0;
	dram_roll_list[drag_id] = dram_list;
	dram_roll_str_list[drag_id] = dram_str_list;
	dram_roll_icon_list[drag_id] = dram_icon_list;
	dram_roll_width[drag_id] = dram_width;
	dram_roll_height[drag_id] = dram_height;
	dram_roll_move_flg[drag_id] = 0;
	// Tests the count before padding, so a single entry repeated to fill the view still cannot be
	// scrolled.
	if (org_list_all_num == 1) {
		dram_roll_move_flg[drag_id] = 1;
	}
}

/****************************************************/
/* ドラッグボタンのコントロールエリアの設定         */
/*                                                  */
/**************************************************/
public void dram_area_set(int drag_id, int x, int y, int x2, int y2, int wh2, int ht2)
{
    // Uses the drum's own width and height as the area size and centres the button horizontally.
    // The y offset is dram_height/2 - btn_h/2 - btn_h*(gyo/2). For example, a height of 300,
    // buttons 40 high and 5 rows give 150-20-80 = 50, so the third row spans 130 to 170 around the
    // centre 150.
    drag_area_set_sub(drag_id, x, y, dram_roll_width[drag_id], dram_roll_height[drag_id],
	                  x2, y2, wh2, ht2,
					  (dram_roll_width[drag_id] - drag_btn_width[drag_id]) / 2,
					  dram_roll_height[drag_id] / 2 - drag_btn_height[drag_id] /2 - drag_btn_height[drag_id] * ((int)drag_btn_gyo[drag_id] / 2),
					  drag_btn_gyo[drag_id], 1,
					  drag_btn_width[drag_id], drag_btn_height[drag_id], 0, drag_btn_height[drag_id]);
}
/****************************************************/
/* ドラッグボタンコントロール(ボタン)               */
/* s16 dram_button_ctrl(s16 drag_id)                */
/*                                                  */
/* drag_id : 操作するボタン郡の番号                 */
/* list_start(OUT) : ボタン名表示用 / 先頭のindex   */
/* list_idx(OUT)   : 選択しているボタン名のindex    */
/* return : 決定した場合は当たった場所のidx、        */
/*          キャンセルの場合は-1を返す。            */
/**************************************************/
private int dram_button_ctrl(int drag_id, ref int list_start, ref int list_idx, bool flick_on, long key)
{
    int m_add_idx,m_r,m_wk_x,m_wk_y,m_width,m_height,m_all_num;
    int m_add_posx,m_add_posy,m_len,m_hoseiy;
    int m_mv_mode,m_spdx,m_spdy;
    int m_btn_idx,m_lines,m_tmp_all_num;
    int m_ret = -1;
    int m_dcnt = 0;
    int m_chg_cnt=0;
    int m_chg_add_x=0;
    int m_chg_add_y=0;
    int m_key_flg=0;
	
    // An unregistered id returns -1 without touching any state or output.
    if (drag_set_flg[drag_id] == 0) return (-1);

    m_width = drag_btn_width[drag_id];
    m_height = drag_btn_height[drag_id];
    m_all_num = drag_btn_list_all_num[drag_id];
    m_r = drag_btn_retu[drag_id];
    m_lines = drag_btn_gyo[drag_id];


	// drag_ctrl supplies the movement mode, the current drag offsets, the touched row index and
	// the fling speeds used below.
	drag_btn_stat[drag_id] = 0;
	m_mv_mode = drag_ctrl(drag_id, out m_add_posx, out m_add_posy, out m_btn_idx, out m_spdx, out m_spdy, flick_on, 7, 6);
	// When all entries fit in the view, or the list is locked by dram_roll_move_flg, every mode
	// except KEY_DIR_4 returns early. In that case list_start, list_idx and the stored offsets are
	// left as they were.
	if ((m_all_num <= (int)(m_lines * m_r)) && (m_mv_mode != KEY_DIR_4)) {
	    return (-1);
	}
	if ((dram_roll_move_flg[drag_id] != 0)  && (m_mv_mode != KEY_DIR_4)) {
	    return (-1);
	}

	// 予備選択されているならｶｰｿﾙﾀｯﾁ以外はｷｬﾝｾﾙさせない
	if (m_mv_mode == KEY_DIR_4) {
		// With a preselection, a KEY_DIR_4 touch is downgraded to no movement unless it lands on
		// the selected row (locked list) or within one row of it (scrollable list). With selection
		// 2, touches on rows 1, 2 and 3 stay KEY_DIR_4 and a touch on row 4 becomes 0.
		if (drag_btn_select_idx[drag_id] != -1) {
		    if ((dram_roll_move_flg[drag_id] != 0)  && (drag_btn_select_idx[drag_id] != m_btn_idx)) {
				m_mv_mode = 0;
			} else if ((dram_roll_move_flg[drag_id] == 0) && 
			            ((drag_btn_select_idx[drag_id] - 1 > m_btn_idx) ||
						 (drag_btn_select_idx[drag_id] + 1 < m_btn_idx))) {
				m_mv_mode = 0;
			}
		}
	}
	// KEY_DIR_5 is handled exactly like no movement.
	if (m_mv_mode == KEY_DIR_5) m_mv_mode = 0;
	
	drag_btn_stat[drag_id] = m_mv_mode;
    
	m_add_idx = 0;
    // Each call runs exactly one of three states: inertia (a speed is nonzero), snapping (a snap
    // offset is nonzero) or idle.
    if ((drag_btn_spdx[drag_id] != 0) || (drag_btn_spdy[drag_id] != 0)) {
	    // A new drag during inertia stops the motion. The offset reached so far is kept in
	    // m_chg_add_x and m_chg_add_y and folded into the index by the m_chg_cnt block.
	    if ((drag_start_x[drag_id] != -1) || (drag_start_y[drag_id] != -1)) {
		    m_dcnt=1;
		    m_chg_cnt=1;
		    m_chg_add_x = drag_btn_addx[drag_id];
		    m_chg_add_y = drag_btn_addy[drag_id];
		    drag_btn_spdx[drag_id] = 0;
		    drag_btn_spdy[drag_id] = 0;
		    drag_btn_addx[drag_id] = 0;
		    drag_btn_addy[drag_id] = 0;
		    drag_btn_select_roll_cnt[drag_id] = 0;
	    } else if (drag_btn_spdx[drag_id] != 0) {
	       	// Horizontal inertia works in whole pixels: the speed is added to the offset, then
	       	// shrinks by 5 each frame toward zero. For example, -30 adds -30, then -25, then -20.
	       	drag_btn_addx[drag_id] += drag_btn_spdx[drag_id];
		    if (drag_btn_spdx[drag_id] > 0) {
		        drag_btn_spdx[drag_id] -= 5;
		    } else if (drag_btn_spdx[drag_id] < 0) {
		        drag_btn_spdx[drag_id] += 5;
		    }
		    m_add_posx = drag_btn_addx[drag_id];
	        // Once the speed is under 5, the offset is split into whole items and a remainder.
	        // With a width of 100, -260 advances 2 items; the remainder -60 is over half a width,
	        // so it advances one more, leaving 40 to snap at -10 per frame.
	        if ((drag_btn_spdx[drag_id] < 5) && (drag_btn_spdx[drag_id] > -5)) {
		        drag_btn_addx[drag_id] = 0;
	            drag_btn_spdx[drag_id] = 0;
			    m_wk_x = m_add_posx;
		        m_add_posx = 0;
	            // Horizontal lists clamp at the last full window (count minus rows) instead of
	            // wrapping.
	            if ((m_wk_x < 0) && (drag_btn_idx[drag_id] < (m_all_num - m_lines))) {
		            drag_btn_idx[drag_id] += (int)((m_wk_x * -1) / m_width);
		            if (drag_btn_idx[drag_id] > (m_all_num - m_lines)) {
			            drag_btn_idx[drag_id] = (int)(m_all_num - m_lines);
		            } else {
				        if (((m_wk_x * -1) % m_width) > (m_width / 2)) {
						    drag_btn_idx[drag_id]++;
						    m_wk_x = m_width + (m_wk_x % m_width);
				            drag_btn_hosei_addx[drag_id] = -10;
			            } else {
				            drag_btn_hosei_addx[drag_id] = 10;
						}
						drag_btn_hoseix[drag_id] = (int)(m_wk_x % m_width);
						m_add_posx = drag_btn_hoseix[drag_id];
						m_dcnt = 1;
			        }
	            } else if ((m_wk_x > 0) && (drag_btn_idx[drag_id] > 0)) {
		            // A positive offset moves back one item more than the whole count and turns
		            // the remainder negative. For example, 250 gives -3 items and -50 px, which
		            // then snaps at +10.
		            drag_btn_idx[drag_id] += (int)((m_wk_x * -1) / m_width) -1;
					m_wk_x = (int)((m_wk_x % m_width) - m_width);
		            if (drag_btn_idx[drag_id] < 0) {
			            drag_btn_idx[drag_id] = 0;
		            } else {
				        if (((m_wk_x * -1) % m_width) > (m_width / 2)) {
						    drag_btn_idx[drag_id]++;
							m_wk_x = m_width + (m_wk_x % m_width);
				            drag_btn_hosei_addx[drag_id] = -10;
			            } else {
				            drag_btn_hosei_addx[drag_id] = 10;
						}
						drag_btn_hoseix[drag_id] = (int)(m_wk_x % m_width);
						m_add_posx = drag_btn_hoseix[drag_id];
						m_dcnt = 1;
			        }
	            }
			} else {
			    // Still coasting, so only the draw offsets need recomputing.
			    m_dcnt = 1;
			}
		} else {
	       	// Vertical speed is fixed point, scaled by 65535 per pixel per frame, and decays to
	       	// 85% each frame. For example, 40 px becomes 34 and then 28.
	       	drag_btn_addy[drag_id] += (int)(drag_btn_spdy[drag_id] / 65535);
			drag_btn_spdy[drag_id] = (int)((drag_btn_spdy[drag_id] * 85) / 100);
		    m_add_posy = drag_btn_addy[drag_id];
	        // Below 5 px per frame the roll stops. The snap step becomes the last speed's
	        // magnitude, and at least 1.
	        if (((int)(drag_btn_spdy[drag_id] / 65535) < 5) && ((int)(drag_btn_spdy[drag_id] / 65535) > -5)) {
			    int m_tmp_spd = (int)(drag_btn_spdy[drag_id] / 65535);
				if (m_tmp_spd < 0) {
				    m_tmp_spd = m_tmp_spd * -1;
				} else if (m_tmp_spd == 0) {
				    m_tmp_spd = 1;
				}
		        drag_btn_addy[drag_id] = 0;
	            drag_btn_spdy[drag_id] = 0;
			    m_wk_y = m_add_posy;
		        m_add_posy = 0;
	            if (m_wk_y < 0) {
		            // A negative offset advances by whole rows, plus one row if any remainder is
		            // left. With a height of 40, -90 advances 3 rows and leaves 30 px, snapped
		            // toward 0. The result wraps by subtracting the count, because vertical lists
		            // are circular.
		            drag_btn_idx[drag_id] += (int)((m_wk_y * -1) / m_height) * (int)m_r;
				    if ((m_wk_y % m_height) != 0) {
		                drag_btn_idx[drag_id] += (int)m_r;
					}
					m_wk_y = m_height + (m_wk_y % m_height);
					drag_btn_hosei_addy[drag_id] = -m_tmp_spd;
				    if (drag_btn_idx[drag_id] >= drag_btn_list_all_num[drag_id]) {
				        drag_btn_idx[drag_id] -= m_all_num;
				    }
					drag_btn_hoseiy[drag_id] = (int)(m_wk_y % m_height);
					m_add_posy = drag_btn_hoseiy[drag_id];
					m_dcnt = 1;
	            } else if (m_wk_y > 0) {
		            // A positive offset moves back one row more than its whole rows. With a height
		            // of 40, 90 moves back 3 rows to -30 px. A negative index wraps by adding the
		            // count.
		            if ((drag_btn_idx[drag_id] > 0) || (drag_btn_add_idx[drag_id] < 0)) {
					    if ((m_wk_y % m_height) == 0) {
		                    drag_btn_idx[drag_id] += (int)((m_wk_y * -1) / m_height) * (int)m_r;
						} else {
		                    drag_btn_idx[drag_id] += (int)((m_wk_y * -1) / m_height) * (int)m_r - (int)m_r;
						}
					    m_wk_y = (int)((m_wk_y % m_height) - m_height);
						if (drag_btn_idx[drag_id] < 0) {
				            drag_btn_idx[drag_id] += m_all_num;
				        }
					    drag_btn_hosei_addy[drag_id] = m_tmp_spd;
						drag_btn_hoseiy[drag_id] = (int)(m_wk_y % m_height);
						m_add_posy = drag_btn_hoseiy[drag_id];
						m_dcnt = 1;
			        }
	            }
			} else {
			    m_dcnt = 1;
			}
		}
	} else if (drag_btn_hoseix[drag_id] != 0 || drag_btn_hoseiy[drag_id] != 0) {
	    // A new drag during snapping cancels the snap and hands the remaining offset to the
	    // m_chg_cnt block (m_chg_cnt 2).
	    if ((drag_start_x[drag_id] != -1) ||
		         (drag_start_y[drag_id] != -1)) {
			m_dcnt = 1;
		    m_chg_cnt=2;
			m_chg_add_x = drag_btn_hoseix[drag_id];
			m_chg_add_y = drag_btn_hoseiy[drag_id];
			drag_btn_hoseix[drag_id] = 0;
			drag_btn_hoseiy[drag_id] = 0;
			drag_btn_hosei_addx[drag_id] = 0;
			drag_btn_hosei_addy[drag_id] = 0;
			drag_btn_select_roll_cnt[drag_id] = 0;
		} else {
	        if (drag_btn_hoseix[drag_id] != 0) {
		        // A horizontal snap moves 10 px per frame and ends once it is within 10 px of rest
		        // or has passed a whole width.
		        drag_btn_hoseix[drag_id] += drag_btn_hosei_addx[drag_id];
				m_len = drag_btn_hoseix[drag_id];
				if (m_len < 0) {
				    m_len = m_len * -1;
				}
				if (m_len < 10 || m_len >= m_width) {
					drag_btn_hoseix[drag_id] = 0;
					drag_btn_hosei_addx[drag_id] = 0;
				}
		        m_add_posx = drag_btn_hoseix[drag_id];
			    m_dcnt = 1;
			}
	        if (drag_btn_hoseiy[drag_id] != 0) {
		        // A vertical snap ends when the remaining distance is smaller than one step or
		        // reaches a full height. For example, 30 stepping by -4 reaches 2, which is below
		        // 4, so it is set to 0.
		        drag_btn_hoseiy[drag_id] += drag_btn_hosei_addy[drag_id];
				m_len = drag_btn_hoseiy[drag_id];
				if (m_len < 0) {
				    m_len = m_len * -1;
				}
				m_hoseiy = drag_btn_hosei_addy[drag_id];
				if (m_hoseiy < 0) {
				    m_hoseiy = m_hoseiy * -1;
				}
				if (m_len < m_hoseiy || m_len >= m_height) {
					drag_btn_hoseiy[drag_id] = 0;
					drag_btn_hosei_addy[drag_id] = 0;
				}
		        m_add_posy = drag_btn_hoseiy[drag_id];
			    m_dcnt = 1;
			}
		}
	} else {
		// A pending one-row scroll started by a tap beside the selection is turned into a decision
		// at the selected row on the next idle frame.
		if (drag_btn_select_roll_cnt[drag_id] > 0) {
		    drag_btn_select_roll_cnt[drag_id] = 0;
		    m_btn_idx = drag_btn_select_idx[drag_id];
		    drag_btn_stat[drag_id] = KEY_DIR_4;
		    m_mv_mode = KEY_DIR_4;
		}
		// At this point a KEY_DIR_4 touch on a different row can only be next to the selection,
		// because farther touches were downgraded earlier.
		if ((m_mv_mode == 0) ||
			((m_mv_mode == KEY_DIR_4) &&
			(drag_btn_select_idx[drag_id] != -1) &&
			((drag_btn_select_idx[drag_id]-1 >= m_btn_idx) ||
			(drag_btn_select_idx[drag_id]+1 <= m_btn_idx)))) {
			// Key bit 1 scrolls the list back by 10 px and bit 8 scrolls it forward. m_key_flg
			// makes the rounding below count this as a full row.
			if (((key & 9) != 0) && (m_add_posx == 0) && (m_add_posy == 0)) {
			    if ((key & 1) != 0) {
		            m_add_posy = 10;
			    } else {
		            m_add_posy = -10;
			    }
			    m_key_flg = 1;
			} else if ((m_mv_mode == KEY_DIR_4) &&
			           (drag_btn_select_idx[drag_id] != -1)) {
					// A tap above the selection scrolls back one row and a tap below scrolls
					// forward one row. Either way the tapped item moves into the selection slot,
					// and roll_cnt confirms it once the scroll settles.
					if (drag_btn_select_idx[drag_id] - 1 >= m_btn_idx) {
		                m_add_posy = 10;
			        } else if (drag_btn_select_idx[drag_id] + 1 <= m_btn_idx) {
		                m_add_posy = -10;
					}
					m_key_flg = 1;
					m_mv_mode = 0;
					drag_btn_stat[drag_id] = m_mv_mode;
				    drag_btn_select_roll_cnt[drag_id] = 1;
			}
			// ベース位置が設定されていたらそれに添わせる
			if ((m_add_posx != 0) || (m_add_posy != 0)) {
			    m_wk_x = m_add_posx;
				m_wk_y = m_add_posy;
			    m_add_posx = 0;
				m_add_posy = 0;
    		    // Mode 0 is the horizontal layout and uses the same whole-item-plus-remainder
    		    // rounding as inertia, with a fixed snap step of 10.
    		    if (drag_btn_mode[drag_id] == 0) {
	                if ((m_wk_x < 0) && (drag_btn_idx[drag_id] < (m_all_num - m_lines))) {
		                drag_btn_idx[drag_id] += (int)((m_wk_x * -1) / m_width);
		                if (drag_btn_idx[drag_id] > (m_all_num - m_lines)) {
			                drag_btn_idx[drag_id] = (int)(m_all_num - m_lines);
		                } else {
				            if (((m_wk_x * -1) % m_width) > (m_width / 2)) {
						        drag_btn_idx[drag_id]++;
						        m_wk_x = m_width + (m_wk_x % m_width);
				                drag_btn_hosei_addx[drag_id] = -10;
			                } else {
				                drag_btn_hosei_addx[drag_id] = 10;
				   	        }
						    drag_btn_hoseix[drag_id] = (int)(m_wk_x % m_width);
						    m_add_posx = drag_btn_hoseix[drag_id];
							m_dcnt = 1;
			            }
	                } else if ((m_wk_x > 0) && (drag_btn_idx[drag_id] > 0)) {
		                drag_btn_idx[drag_id] += (int)((m_wk_x * -1) / m_width) -1;
					    m_wk_x = (int)((m_wk_x % m_width) - m_width);
		                if (drag_btn_idx[drag_id] < 0) {
			                drag_btn_idx[drag_id] = 0;
		                } else {
				            if (((m_wk_x * -1) % m_width) > (m_width / 2)) {
						        drag_btn_idx[drag_id]++;
						        m_wk_x = m_width + (m_wk_x % m_width);
				                drag_btn_hosei_addx[drag_id] = -10;
			                } else {
				                drag_btn_hosei_addx[drag_id] = 10;
							}
						    drag_btn_hoseix[drag_id] = (int)(m_wk_x % m_width);
						    m_add_posx = drag_btn_hoseix[drag_id];
							m_dcnt = 1;
			            }
	                }
				} else {
					if (m_wk_y < 0) {
		                drag_btn_idx[drag_id] += (int)((m_wk_y * -1) / m_height) * (int)m_r;
				        // A remainder over half a row, or any key or tap step, rounds up to the
				        // next row. A key step of -10 with a height of 40 advances one row and
				        // then snaps back from 30.
				        if ((m_wk_y * -1) % m_height > (m_height / 2) || m_key_flg != 0) {
				            if ((m_wk_y % m_height) != 0) {
		                        drag_btn_idx[drag_id] += (int)m_r;
							}
					        m_wk_y = m_height + (m_wk_y % m_height);
					        drag_btn_hosei_addy[drag_id] = -10;
				        } else {
					        drag_btn_hosei_addy[drag_id] = 10;
				        }
					    drag_btn_hoseiy[drag_id] = (int)(m_wk_y % m_height);
					    m_add_posy = drag_btn_hoseiy[drag_id];
						m_dcnt = 1;
	                } else if (m_wk_y > 0) {
					    if ((m_wk_y % m_height) == 0) {
		                    drag_btn_idx[drag_id] += (int)(((m_wk_y * -1) / m_height) * m_r);
						} else {
		                    drag_btn_idx[drag_id] += (int)(((m_wk_y * -1) / m_height) * m_r - m_r);
						}
					    m_wk_y = (int)((m_wk_y % m_height) - m_height);
						if (drag_btn_idx[drag_id] < 0) {
				            drag_btn_idx[drag_id] += m_all_num;
				        }
				        // For a backward key step the rounding up is skipped. A step of +10
				        // therefore moves back exactly one row and snaps from -30.
				        if (((m_wk_y * -1) % m_height) > (m_height / 2) && (m_key_flg == 0)) {
		                    drag_btn_idx[drag_id] += (int)m_r;
						    m_wk_y = m_height + (m_wk_y % m_height);
				            drag_btn_hosei_addy[drag_id] = -10;
			            } else {
				            drag_btn_hosei_addy[drag_id] = 10;
						}
				        drag_btn_hoseiy[drag_id] = (int)(m_wk_y % m_height);
				        m_add_posy = drag_btn_hoseiy[drag_id];
						m_dcnt = 1;
	                }
					if (drag_btn_idx[drag_id] >= drag_btn_list_all_num[drag_id]) {
		                drag_btn_idx[drag_id] -= m_all_num;
		            }
				}
			}
	    } else if ((m_mv_mode >= 2) && (m_mv_mode <= KEY_DIR_3)) {
		    // Modes 2 to KEY_DIR_3 only recompute offsets; mode 1 also lets the end clamps below
		    // move the drag start point.
		    m_dcnt = 3;
	    } else if (m_mv_mode == 1) {
		    m_dcnt = 2;
	    } else if (m_mv_mode == KEY_DIR_4) {
		    // A KEY_DIR_4 confirmation that reaches this point returns the touched row index,
		    // which is the only non-negative return.
		    m_ret = m_btn_idx;
        }
    }
    // ベース位置をかせるﾓｰﾄﾞ
    if (m_chg_cnt != 0) {
		// Whole rows or items of the interrupted offset are folded into the index, and the negated
		// remainder is passed to drag_ctrl_start_pos_set, so the new drag continues from the same
		// visual position. The index is corrected by at most one count in either direction.
		m_wk_x = m_chg_add_x;
		m_wk_y = m_chg_add_y;
		m_dcnt = 1;
        if (drag_btn_mode[drag_id] == 0) {
                drag_btn_idx[drag_id] += (int)((m_wk_x * -1) / m_width);
                m_add_posx = m_wk_x % m_width;
                drag_ctrl_start_pos_set(drag_id, -m_add_posx, 0);
        } else {
                drag_btn_idx[drag_id] += (int)((m_wk_y * -1) / m_height) * (int)m_r;
                m_add_posy = m_wk_y % m_height;
                drag_ctrl_start_pos_set(drag_id, 0, -m_add_posy);
        }
        if (drag_btn_idx[drag_id] >= drag_btn_list_all_num[drag_id]) {
             drag_btn_idx[drag_id] -= m_all_num;
	    } else if (drag_btn_idx[drag_id] < 0) {
             drag_btn_idx[drag_id] += m_all_num;
	    }
	    drag_btn_stat[drag_id] = drag_mode[drag_id];
	}
	
	if (m_dcnt != 0) {
	    m_wk_x = m_add_posx;
		m_wk_y = m_add_posy;
    	if (drag_btn_mode[drag_id] == 0) {
	        if (m_add_posx < 0) {
		        // Splits the current horizontal offset into an item step and a pixel remainder for
		        // drawing. Past the last window the offset is clamped; on mode 1 the drag start is
		        // also shifted so that further dragging starts from the clamp.
		        m_add_idx = (int)((m_add_posx * -1) / m_width);
		        m_add_posx %= (int)m_width;
				if ((drag_btn_idx[drag_id] + m_add_idx) >= (m_all_num - (int)m_lines)) {
				    m_add_posx = 0;
					drag_btn_idx[drag_id] = (int)(m_all_num - m_lines);
					m_add_idx = 0;
					if (m_dcnt == 2) {
					    drag_start_x[drag_id] = m_wk_x + drag_start_x[drag_id];
					    drag_start_y[drag_id] = m_wk_y + drag_start_y[drag_id];
					}
				}
	        } else if (m_add_posx > 0) {
		        m_add_idx = (int)((m_add_posx * -1) / m_width) -1;
		        m_add_posx = (int)((m_add_posx % m_width) - m_width);
		        if ((drag_btn_idx[drag_id] + m_add_idx) < 0) {
			        m_add_posx = 0;
			        drag_btn_idx[drag_id] = 0;
					m_add_idx = 0;
					if (m_dcnt == 2) {
					    drag_start_x[drag_id] = m_wk_x + drag_start_x[drag_id];
					    drag_start_y[drag_id] = m_wk_y + drag_start_y[drag_id];
				    }
		        }
	        }
	        // Modes 10 to KEY_DIR_SC_DN start horizontal inertia at -30 px per frame (doubled for
	        // mode 11). Modes 2 to 5 start it at KEY_DIR_16 (doubled for mode 3). The current
	        // offset seeds the accumulated offset.
	        if ((m_mv_mode >= 10) && (m_mv_mode <= KEY_DIR_SC_DN)) {
			    m_spdx = -30;
		        if (m_mv_mode == 11) {
			        m_spdx = m_spdx * 2;
		        }
		        drag_btn_spdx[drag_id] = m_spdx;
		        drag_btn_addx[drag_id] = m_wk_x;
	        } else if ((m_mv_mode >= 2) && (m_mv_mode <= 5)) {
			    m_spdx = KEY_DIR_16;
		        if (m_mv_mode == 3) {
			        m_spdx = m_spdx * 2;
		        }
		        drag_btn_spdx[drag_id] = m_spdx ;
		        drag_btn_addx[drag_id] = m_wk_x;
	        }
        } else {
	        if (m_add_posy < 0) {
		        m_add_idx = (int)((m_add_posy * -1) / m_height) * (int)m_r;
		        m_add_posy = (int)(m_add_posy % m_height);
				// Rounds the count up to a multiple of the column count; for example, 7 entries in
				// 3 columns gives 9.
				m_tmp_all_num = (int)(((m_all_num + (m_r-1)) / m_r) * m_r);
				if ((drag_btn_spdx[drag_id] != 0) || (drag_btn_spdy[drag_id] != 0)) {
					// Only during inertia: crossing the bound of the rounded count minus (rows -
					// rows/2) * columns stops the fling there. With 10 entries, 5 rows and 1
					// column, the index is set to 7.
					if ((drag_btn_idx[drag_id] + m_add_idx) >= (m_tmp_all_num - (((int)m_lines - (int)(m_lines / 2)) * (int)m_r)) &&
					       (drag_btn_idx[drag_id] < ((m_tmp_all_num - (((int)m_lines - (int)(m_lines / 2)) * (int)m_r)) - (int)m_r))) {
						m_add_posy = 0;
						drag_btn_idx[drag_id] = (int)(m_tmp_all_num - (((int)m_lines - (int)(m_lines / 2)) * (int)m_r));
						m_add_idx = 0;
						drag_btn_addy[drag_id] = 0;
						drag_btn_spdy[drag_id] = 0;
						if (m_dcnt == 2) {
						    drag_start_x[drag_id] = m_wk_x + drag_start_x[drag_id];
						    drag_start_y[drag_id] = m_wk_y + drag_start_y[drag_id];
						}
					}
				}
	        } else if (m_add_posy > 0) {
		        m_add_idx = (int)((m_add_posy * -1) / m_height) * (int)m_r - (int)m_r;
		        m_add_posy = (int)((m_add_posy % m_height) - m_height);
				if ((drag_btn_spdx[drag_id] != 0) || (drag_btn_spdy[drag_id] != 0)) {
		            // Only during inertia: the backward bound is -(rows/2) * columns. With 5 rows
		            // and 10 entries the fling stops with the index at -2 + 10 = 8.
		            if ((drag_btn_idx[drag_id] + m_add_idx) < ((int)(m_lines / 2) * (int)m_r * -1)) {
			            m_add_posy = 0;
			            drag_btn_idx[drag_id] = (int)((int)(m_lines / 2) * (int)m_r * -1) + (int)m_all_num;
					    m_add_idx = 0;
						drag_btn_addy[drag_id] = 0;
						drag_btn_spdy[drag_id] = 0;
						if (m_dcnt == 2) {
						    drag_start_x[drag_id] = m_wk_x + drag_start_x[drag_id];
						    drag_start_y[drag_id] = m_wk_y + drag_start_y[drag_id];
						}
			        }
				}
	        }
	        if ((m_mv_mode >= 6) && (m_mv_mode <= 9)) {
			    // Modes 6 to 9 start a negative vertical fling and modes 14 to KEY_DIR_3 a
			    // positive one. The speed is KEY_DIR_6 px plus 10 px per mode step, in 65535 fixed
			    // point.
			    m_spdy = -((KEY_DIR_6 + ((int)m_mv_mode - 6) * 10) * 65535);
		        drag_btn_spdy[drag_id] = m_spdy;
		        drag_btn_addy[drag_id] = m_wk_y;
	        } else if ((m_mv_mode >= 14) && (m_mv_mode <= KEY_DIR_3)) {
			    m_spdy = ((KEY_DIR_6 + ((int)m_mv_mode - 14) * 10) * 65535);
		        drag_btn_spdy[drag_id] = m_spdy;
		        drag_btn_addy[drag_id] = m_wk_y;
	        }
       }
    }

	// list_idx is updated only at rest, as start plus the selection offset, wrapped once. For
	// example, start 8, offset 2 and 10 entries give 0.
	list_start = drag_btn_idx[drag_id];
	if ((m_add_posx == 0) && (m_add_posy == 0)) {
	    list_idx = list_start + drag_btn_select_idx[drag_id];
		if (list_idx >= m_all_num) {
		    list_idx -= m_all_num;
		}
    }
	// These stored values are what dram_button_draw_ctrl reads to position the list.
	drag_btn_add_idx[drag_id] = m_add_idx;
	drag_btn_add_posx[drag_id] = m_add_posx;
	drag_btn_add_posy[drag_id] = m_add_posy;
    return (m_ret);
}

/****************************************************/
/* ドラッグボタンコントロール(表示)                  */
/* s16 dram_button_draw_ctrl(s16 drag_id, s16 x,    */
/*                           s16 y, s16 *list_start) */
/*                                                  */
/* drag_id : 操作するボタン郡の番号                 */
/* x,y : 表示する時には、描画アドレスをこの中から   */
/*       得る                                       */
/* list_start(OUT) : ボタン名表示用 / 先頭のindex   */
/* return : スライドするようであれば１を戻す。       */
/*          それ以外は、０                           */
/**************************************************/
private int dram_button_draw_ctrl(int drag_id, ref int x, ref int y, ref int list_start)
{
    int m_add_idx,m_add_posx,m_add_posy;
	int m_dcnt = 0;
	int m_all_num,m_r,m_lines,m_tmp_all_num;
	GameLib tmp_gameLibWork = gameLibWork;
	
    // An unregistered id returns 0 and leaves x, y and list_start unchanged.
    if (drag_set_flg[drag_id] == 0) return (0);
	
    m_all_num = drag_btn_list_all_num[drag_id];
    m_r = drag_btn_retu[drag_id];
    m_lines = drag_btn_gyo[drag_id];

    m_add_idx = drag_btn_idx[drag_id];
    m_add_idx += drag_btn_add_idx[drag_id];
	if (drag_btn_mode[drag_id] == 0) {
        m_tmp_all_num = m_lines;
        if ((drag_btn_add_posx[drag_id] != 0) || (drag_btn_add_posy[drag_id] != 0) || 
            (drag_btn_hoseix[drag_id] != 0) || (drag_btn_hoseiy[drag_id] != 0) || 
             (drag_btn_spdx[drag_id] != 0) || (drag_btn_spdy[drag_id] != 0)) {
		    m_tmp_all_num += 1;
		}
	} else {
        m_tmp_all_num = m_lines * m_r;
        if ((drag_btn_add_posx[drag_id] != 0) || (drag_btn_add_posy[drag_id] != 0) || 
             (drag_btn_hoseix[drag_id] != 0) || (drag_btn_hoseiy[drag_id] != 0) || 
             (drag_btn_spdx[drag_id] != 0) || (drag_btn_spdy[drag_id] != 0)) {
		    m_tmp_all_num += (int)m_r;
		}
	}

    m_add_posx = m_add_posy = 0;
	// The stored offset is applied only while dragging (stat 1), coasting or snapping, and only on
	// the axis of the list's mode.
	if ((drag_btn_stat[drag_id] == 1) || (drag_btn_spdx[drag_id] != 0) ||
         (drag_btn_spdy[drag_id] != 0) || (drag_btn_hoseix[drag_id] != 0) ||
         (drag_btn_hoseiy[drag_id] != 0)) {
		if (drag_btn_mode[drag_id] == 0) {
	        m_add_posx = drag_btn_add_posx[drag_id];
		} else {
	        m_add_posy = drag_btn_add_posy[drag_id];
		}
		m_dcnt = 1;
	}
    // ベース位置をかせるﾓｰﾄﾞ
    if ((m_dcnt != 0) || (drag_btn_stat[drag_id] == 1)) {
	    x = x + m_add_posx;
        y += m_add_posy;
        list_start = drag_btn_idx[drag_id] + drag_btn_add_idx[drag_id];
        return (1);
	}
        
    list_start = drag_btn_idx[drag_id];
    return(0);
}

/****************************************************/
/* ﾀｯﾁコントロールでフリックのチェックを行う         */
/* s16 flick_chk(s16 key_idx, s16 x, s16 y, s16 wh, */
/*              s16 ht, s16 st_x,s16 st_y, s16 st_wh,*/
/*             s16 st_ht)                           */
/*------------------------------------------------- */
/* IN   : key_idx = 判定に使用する領域indexkey       */
/* 　　　 x,y,wh,ht = 領域の座標(本来の値で指定する */
/* 　　  st_x,st_y, st_wh, st_ht = フリック開始判定  */  
/*                                 領域(ここに入って */
/* 　　                             からframe継続    */
/* 　　                             していないと無視 */
/* OUT  : NULL /フリックしていれば、GYRO_UP         */
/* 　　　　　　/GYRO_DOWN / GYRO_LEFT / GYRO_RIGHT　 */
/* 　　  flick_end_flg = フリック指を離したかどうか */
/**************************************************/
public int flick_chk(int key_idx, int x, int y, int wh, int ht,
					  int st_x,int st_y, int st_wh, int st_ht)
{
	int m_tchkcnt,m_te_x,m_te_y;
	int m_flk = -1;
	int m_vcnt, m_hcnt;

	// The check slot is key_idx minus KEY_DIR_ANA_ALL; the start arrays hold four slots.
	m_tchkcnt = key_idx - KEY_DIR_ANA_ALL;
	// Cleared on every call, and set to 1 only on the frame the finger is lifted after a tracked
	// start.
	flick_end_flg = 0;
	// Any DEF_KEY_MOVE bit in the pad input cancels tracking for this slot and reports no flick.
	if ((gameLibWork.joy & DEF_KEY_MOVE) != 0) {
	    flick_start_x[m_tchkcnt] = -1;
		flick_start_y[m_tchkcnt] = -1;
		flick_time[m_tchkcnt] = 0;
		return (-1);
	}

	if (touch_pos_x[0] != -1) {
		m_te_x = touch_pos_x[0];
		m_te_y = touch_pos_y[0];
	    // The start area is tested with screen-offset-corrected, exclusive bounds. The stored
	    // start point stays in raw touch coordinates, matching the release position it is later
	    // compared with.
	    if ((m_te_x-screen_ofx > st_x) && (m_te_x-screen_ofx < st_x + st_wh) && 
		    (m_te_y-screen_ofy> st_y) && (m_te_y-screen_ofy < st_y + st_ht)) {
			// The start is recorded only on the first frame inside the area. While the finger
			// stays inside, the timer stays at 1.
			if (flick_time[m_tchkcnt] == 0) {
		        flick_start_x[m_tchkcnt] = m_te_x;
				flick_start_y[m_tchkcnt] = m_te_y;
			}
		    flick_time[m_tchkcnt] = 1;
		} else if (flick_time[m_tchkcnt] < 10) {
		    // Outside the area the timer counts frames up to 10; a release after that is not
		    // treated as a flick.
		    flick_time[m_tchkcnt] += 1;
		}
	} else {
	    // On release, the start point is compared with the last touched position, provided that
	    // position is still known.
	    if ((flick_start_x[m_tchkcnt] >= 0) &&
		    (flick_time[m_tchkcnt] < 10) &&
			(last_touch_pos_x[0] != -1)) {
            m_hcnt = flick_start_x[m_tchkcnt] - last_touch_pos_x[0];
		    if (m_hcnt < 0) {
		        m_hcnt = m_hcnt * -1;
		    }
            m_vcnt = flick_start_y[m_tchkcnt] - last_touch_pos_y[0];
		    if (m_vcnt < 0) {
		        m_vcnt = m_vcnt * -1;
		    }
		    // The move must exceed KEY_DIR_6 on either axis, and the larger axis wins, with ties
		    // going to horizontal. For example, a start at (100,200) and an end at (40,210) give
		    // 2, because the start x is greater.
		    if ((m_hcnt > KEY_DIR_6) || (m_vcnt > KEY_DIR_6)) {
		        if (m_hcnt >= m_vcnt) {
				    m_flk = 2;
		            if (flick_start_x[m_tchkcnt] - last_touch_pos_x[0] < 0) {
					    m_flk = 0;
		            }
		        } else {
				    m_flk = 1;
				    if (flick_start_y[m_tchkcnt] - last_touch_pos_y[0] < 0) {
					    m_flk = 3;
		            }
		        }
		    }
			// Set even when the move was too short to count as a flick.
			flick_end_flg = 1;
	    }
		// Every release frame clears the slot, so the next flick needs a fresh start.
		flick_start_x[m_tchkcnt] = -1;
		flick_start_y[m_tchkcnt] = -1;
		flick_time[m_tchkcnt] = 0;
	}
	
	return (m_flk);
}
/****************************************************/
/* キーバッファーの初期化                           */
/*                                                  */
/**************************************************/
void key_buf_clear()
{
    int i,j;

// Resets the analog direction state, the key counters, touch state (through touch_ctrl_init) and
// both key buffer halves.
shared_data.analog_key_dir_flg = 0;
shared_data.analog_key_dir_flg_old = 0;
shared_data.analog_key_dir_idx_old = 0;
sys_key_old_cnt = 0;
sys_key_old_cnt_w = 0;
touch_ctrl_init();
sys_on_key_buff[0] = 0;
sys_off_key_buff[0] = -1;
sys_on_key_buff[1] = 0;
sys_off_key_buff[1] = -1;
last_sys_key_buff[0] = 0;
last_sys_key_buff[1] = 0;
up_sys_key_buff[0] = 0;
up_sys_key_buff[1] = 0;
sys_key_buff_idx = 0;
// For every work slot: button keys, move pairs and the set index become -1, and analog values and
// process steps become 0.
for (i = 0; i < KEY_ALL_WORK_IDX; i++) {
	for (j = 0; j < 8; j ++) {
		sys_button_key[i,j] = -1;
	}
	sys_key_ana[i,0] = sys_key_ana[i,1] = 0;
	for (j = 0; j < 3; j++) {
		sys_button_set_move[i,j,0] = sys_button_set_move[i,j,1] = -1;
	}
	sys_key_proc[i] = 0;
	sys_key_draw_proc[i] = 0;
    sys_button_set_idx[i] = -1;
	sys_button_key[i,KEY_DIR_SC_UP] = -1;
}
for (i = 0; i < 3; i++) {
    old_mv_x[i] = -1;
    old_mv_y[i] = -1;
    old_mv_x2[i] = -1;
    old_mv_y2[i] = -1;
}
}

/****************************************************/
/* ダブルタッチ用の処理の初期化                     */
/* void double_touch_init(s16 tid)                  */
/* tid : タッチのid / -1で全部                      */
/**************************************************/
private void double_touch_init(bool mode) {
// mode turns the double-tap tracking on or off; all three finger slots are cleared in both cases.
double_touch_chk_flg = mode;
	for (int i = 0; i < 3; i++) {
		double_touch_chk_time[i] = 0;
	double_touch_stat[i] = 0;
	}
}

/****************************************************/
/* ダブルタッチ用の処理のチェック                   */
/* s16 double_touch_chk(s16 tid)                    */
/* tid : タッチのid / -1で全部                      */
/* return : 1で配置した / 0で配置していない         */
/**************************************************/
private bool double_touch_chk(int tid) {
    // True only when tracking is enabled and the given finger is in state 2. Any id outside 0 to
    // 2, such as -1, checks all three fingers.
    bool m_ret = false;
if(double_touch_chk_flg) {
    if (tid >= 0 && tid < 3) {
        if (double_touch_stat[tid] == 2) {
		    m_ret = true;
		}
	} else {
	    for (int i = 0; i < 3; i++) {
            if (double_touch_stat[i] == 2) {
		        m_ret = true;
		        break;
		    }
		}
	}
}
    return m_ret;
}
/****************************************************/
/* ダブルタッチ用の処理のコントロール               */
/* void double_touch_ctrl()                         */
/**************************************************/
private void double_touch_ctrl()
{
    int i;
    if(double_touch_chk_flg) {
    for (i = 0; i < 3; i++) {
        // State 2 is cleared first, so a double tap is reported for one frame only.
        if (double_touch_stat[i] == 2) {
		    double_touch_stat[i] = 0;
		}
    }
	
	int tid;
	int touchCount = Input.touchCount;
	for (i = 0; i < touchCount; i++) {
		Touch touch = Input.GetTouch(i);
		tid = touch.fingerId;
		
		// Only fingers 0 to 2 are tracked; other touches are ignored.
		if (tid < 3) {
			
			if (double_touch_stat[tid] == 1) {
				// 時間チェック
				if (Time.realtimeSinceStartup - double_touch_chk_time[tid] < 0.3f) {
					if (touch.phase == TouchPhase.Began) {
						double_touch_stat[tid] = 2;
						double_touch_chk_time[tid] = 0f;
					}
				} else {
					if (touch.phase == TouchPhase.Began) {
						double_touch_stat[tid] = 1;
						double_touch_chk_time[tid] = Time.realtimeSinceStartup;
					}
				}
			} else {
				if (touch.phase == TouchPhase.Began) {
					double_touch_stat[tid] = 1;
					double_touch_chk_time[tid] = Time.realtimeSinceStartup;
				}
			}
			
		}
	}
	}
}

/****************************************************/
/* 矢印キー配置場所記入用ワークの初期化             */
/* void dim_key_work_init()                         */
/**************************************************/
private void dim_key_work_init()
{
    // Each row is ten zeroed ints, so until cells are written every cell points to work slot 0.
    for (int i = 0; i < 10; i++) {
        check_key_dim_tbl[i] = new int [10];
	}
}
/****************************************************/
/* 矢印キー配置場所記入用ワークの削除し直し         */
/* void dim_key_work_free()                         */
/**************************************************/
private void dim_key_work_free()
{
    // After this call check_dim_csr_idx cannot be used until dim_key_work_init allocates the rows
    // again.
    for (int i = 0; i < 10; i++) {
        check_key_dim_tbl[i] = null;
	}
}

/****************************************************/
/* 矢印キー配置場所記入用の処理の初期化をリセット   */
/* void dim_key_reset()                             */
/**************************************************/
private void dim_key_reset()
{
	// Clears the key flag and wait, and the current and previous cursor deltas.
	sys_key_flg = sys_key_wait = 0;
	sys_menu_csr_add_x = sys_menu_csr_add_y = 0;
	sys_menu_csr_add_x_old = sys_menu_csr_add_y_old = 0;
}

/****************************************************/
/* 矢印キー配置場所記入用の処理の初期化             */
/* void check_dim_key_init()                        */
/**************************************************/
private void check_dim_key_init()
{
check_key_dim_sx = check_key_dim_sy = 0;
// The minimums start at 9999 so that any real distance found later replaces them; -1 means no
// index has been found yet.
check_key_dim_min_x = 9999;
check_key_dim_min_y = 9999;
check_key_dim_min_idx = -1;
sys_menu_csr_select =0;
sys_menu_csr_add_x = 0;
sys_menu_csr_add_y = 0;
sys_menu_csr_add_x_old = sys_menu_csr_add_y_old = 0;
// The cursor position is also reset here, so callers need not call check_dim_key_csr_init
// separately.
check_dim_key_csr_init();

dim_key_flg = 0;
icade_btn_num = icade_btn_num_trg = -1;
icade_cur_snd_ok = 1;
icade_cur_loop_typ = 0;
menu_ok_wait = 0;
}

/****************************************************/
/* キー配置カーソル位置のリセット                   */
/* void check_dim_key_csr_init()                    */
/**************************************************/
private void check_dim_key_csr_init()
{
// Puts the cursor at cell (0,0) with no key number (-1) and no change wait.
check_dim_key_csr_x = check_dim_key_csr_y = 0;
check_dim_key_csr_num = -1;
check_dim_key_csr_num_chg_wait = 0;
}

/****************************************************/
/* キー配置カーソル位置の設定                       */
/* void check_dem_key_csr_pos_set(s16 num, s16 wait) */
/**************************************************/
private void check_dem_key_csr_pos_set(int num, int wait)
{
// Sets the key number and its change wait without moving the grid cursor.
check_dim_key_csr_num = num;
check_dim_key_csr_num_chg_wait = wait;
}

/****************************************************/
/* キー配置カーソル位置のインデクスを得る           */  
/* s16 check_dim_csr_idx()                          */
/**************************************************/
private int check_dim_csr_idx()
{
    int m_ret;
    
    // Two-step lookup: the grid cell at the cursor gives a work slot, and that slot's
    // KEY_DIR_SC_UP column gives the result. The cursor must lie in 0 to 9, and the cell must be a
    // valid slot.
    m_ret = check_key_dim_tbl[check_dim_key_csr_x][check_dim_key_csr_y];
    // key_buf_clear sets this column to -1, so a slot that was never assigned since then returns
    // -1.
    m_ret = (int)sys_button_key[m_ret,KEY_DIR_SC_UP];

    return (m_ret);
}
}
