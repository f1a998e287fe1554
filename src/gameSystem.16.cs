/*
 * Evaluates and steps through a byte-coded event script held on app. Block scanning tests each
 * condition block's opcodes in order and performs that block's writes. Label searches find
 * numbered message entries. A Shift-JIS NAME=value parser feeds message-battle settings. The jump
 * handler moves the read position, keeps a gosub stack or requests a map warp. All state is shared
 * through app, chiefly scr_hensu, scr_flg and scr_msg_idx. When msg_game_set parks scr_msg_idx at
 * -1 for a key wait, msg_jmp_chk restores it from scr_msg_idx_mem on a same-map jump.
 */
using UnityEngine;
using System.Text;

using System;


public partial class gameSystem
{


	/// <summary>
	/// Walks script blocks from start_idx, skipping a base_size header per block; 0xff or 0xe4
	/// opens a block and 0xfe closes the script. Failing conditions clear all_ok, and write opcodes
	/// run only if every earlier condition in the block held. With makFlg 1 each block is recorded
	/// (0 for a failing one) and the result is 0; otherwise the first passing block's start is
	/// returned, or -1 if none passes.
	/// </summary>
	int scr_action_chk_sub( GameLib app, int start_idx, int base_size , int makFlg , int chk_mode )
	{
		int other_ply = 0;
		int chr_flg = 0;
		start_idx &= 0xffff;
		app.set_par_flg = 0;	// 最終ブランチフラグ
		app.makFlgCnt   = 0;	// 候補ブランチ
		app.makWorpCnt  = 0;    // 候補ワープ
		app.makMstCnt   = app.makObjCnt = 0;	// 候補モンスター
		app.makMedalCnt = 0;	// メダル取得済みかのフラグ

		// makFlg 2 resumes at the position a previous call saved in scr_hensu[2]. other_ply marks
		// scr_hensu[11] naming neither plyIdx nor 200; such blocks pass only if a 238 test or an
		// executed mode-0 232 entry set chr_flg.
		if( makFlg == 2 ) {
			start_idx = app.scr_hensu[2] & 0xffff;
			app.scr_hensu[3] = 0;
			if( app.scr_hensu[11] != app.plyIdx && app.scr_hensu[11] != 200 ) {
				other_ply = 1;
			}
		}

		int p1 = start_idx;
		int p2 = get_byte_code( app, start_idx );

		// A resume position on the 0xfe terminator means the list is exhausted, so the saved
		// position is cleared.
		if( makFlg == 2 && p2 == 254 ) {
			app.scr_hensu[2] = 0;
			return( -1 );
		}

		int all_ok = 1;
		int max_dir_sc = 0;
		// max_dir_sc (block's second byte is KEY_DIR_SC_DN while scr_flg[2] is nonzero) keeps
		// conditions evaluated but suppresses the writes of opcodes 232 to 235.
		if( get_byte_code(app, start_idx+1) == KEY_DIR_SC_DN && app.scr_flg[2] != 0 ) {
			max_dir_sc = 1;
		}
		start_idx += base_size;

		while(true) {
			int now_dat = get_byte_code( app, start_idx );
			// コマンドが来たら調べる
			if ( now_dat == 0xff || now_dat == 0xfe || now_dat == 0xe4 ) {

				// Checked at the block end because chr_flg may be set anywhere inside the block.
				if( all_ok == 1 && other_ply == 1 && chr_flg == 0 ) {
					all_ok = 0;
				}
				chr_flg = 0;

				// With makFlg 1 every block is closed and recorded; otherwise only a failing,
				// non-final block is skipped, and the else branch ends the search.
				if( makFlg == 1 || ( all_ok == 0 && now_dat != 0xfe ) ) {
					// 最終チェック
					if( makFlg == 1 ) {
						if( p2 == 0xe4 ) {

							// Only 0xe4 blocks whose fourth byte has KEY_DIR_SC_DN in its high
							// nibble become warp candidates; other 0xe4 blocks are not recorded.
							int pp = get_byte_code( app, p1+3 );
							pp >>= 4;
							if( pp == KEY_DIR_SC_DN ) {
								app.makWorpIdx[app.makWorpCnt] = ( all_ok == 1) ? p1 : 0;
								app.makWorpCnt++;
							}
						}
						else {
							// Entries past 200 are dropped, so makFlgCnt stays at most 200.
							if( app.makFlgCnt < 200 ) {
								app.makFlgIdx[app.makFlgCnt++] = ( all_ok == 1) ? p1 : 0;
							}
						}
						if( now_dat == 0xfe ) {
							return( 0 );	// お目当てが発見→処理終了
						}
					}

					// The boundary byte starts the next block: conditions reset, its header is
					// skipped and its type kept in p2.
					all_ok = 1;
					max_dir_sc = 0;
					if( get_byte_code(app, start_idx+1) == KEY_DIR_SC_DN && app.scr_flg[2] != 0 ) {
						max_dir_sc = 1;
					}
					p1 = start_idx;
					start_idx += base_size;
					p2 = now_dat;
				}
				else {
					if( makFlg == 2 ) {
						// Saves the boundary position for the next makFlg 2 call; if that byte is
						// 0xfe, that call returns -1.
						app.scr_hensu[2] = (short)start_idx;
					}
					if( all_ok != 0 ) {
						return( p1 );
					}
					return( -1 );
				}
			}
			else {
				// size is the opcode length; an opcode not handled below leaves it 0, which stops
				// the scan with result 0.
				int cnt = 0;
				int size = 0;
				int code;
				int code3;
				int code4;

				switch( now_dat ) {
				case 253:	// ONコマンド
				case 252:	// OFFコマンド
					if( now_dat == 253 ) {
						cnt = 1;
					}
					if( now_dat == 252 ) {
						cnt = 0;
					}
					code = -1;
					size = 1;

					// Operands run until a byte of 228 or more; the first pass only reads one
					// (code -1 means none yet). ON expects 1 and OFF 0, but under ON flags 6 to 9
					// must equal themselves ORed with the bit for scr_flg[10]. Example:
					// scr_flg[10]=2 gives bit 4, so scr_flg[7]=5 passes and scr_flg[7]=1 fails.
					do {
						if ( code != -1 ) {
							if( cnt != 0 ) {
								if( code >= 6 && code <= 9 ) {
									cnt = app.scr_flg[code] | (1<<app.scr_flg[10]);
								}
								else {
									cnt = 1;
								}
							}
							// These three codes are compared with world_flg_ride_map_get results
							// instead of scr_flg.
							if( code == KEY_SENSOR_INIT ) {
								if( world_flg_ride_map_get( app, 1 ) != cnt ) {
									all_ok = 0;
								}
							}
							else if( code == 65 ) {
								if( world_flg_ride_map_get( app, 3 ) != cnt ) {
									all_ok = 0;
								}
							}
							else if( code == 58 ) {
								if( world_flg_ride_map_get( app, 2 ) != cnt ) {
									all_ok = 0;
								}
							}
							else if( app.scr_flg[code] != cnt ) {
								all_ok = 0;
							}
						}
						now_dat = get_byte_code( app, start_idx+size );
						if( now_dat < 228 ) {
							code = get_byte_code( app, start_idx+size );
							size++;
						}
					}while( now_dat < 228 );

					break;
				case 245:
				case 244:
				case 243:
				case 242:
				case 241:
				case 240:
					// The opcode itself is passed to chk_flg as the comparison kind, followed by
					// index and value bytes.
					code3 = now_dat;
					now_dat = get_byte_code( app, start_idx + 1 );
					code4 = get_byte_code( app, start_idx + 2 );
					if( chk_flg( app, now_dat, code4, code3 ) == 0 ) {
						all_ok = 0;
					}
					size = 3;
					break;
				case 251:
				case 250:
				case 249:
				case 248:
				case 247:
				case 246:
				case 230:
				case 229:
					code3 = now_dat;
					now_dat = get_byte_code( app, start_idx + 1 );
					code4 = get_byte_code( app, start_idx + 2 );
					// Before opcode 247 compares variable 307, it is refreshed from chk_event when
					// the operand is 100 or more or scr_flg[230+operand] is 0; otherwise it is set
					// to 9999.
					if( now_dat == 307 && code3 == 247 ) {

						if( code4 >= 100 || app.scr_flg[230+code4] == 0 ) {
							app.scr_hensu[307] = chk_event( app, 4, app.scr_hensu[299] );
						}
						else {
							app.scr_hensu[307] = 9999;
						}
					}
					if( chk_hensu( app, now_dat, code4, code3 ) == 0 ) {
						all_ok = 0;
					}
					size = 3;
					break;
				case 239:
					// The count defaults to 1; a fifth byte below 228 replaces it and makes the
					// opcode 5 bytes. The index checked is item_base_tbl[m_code] plus the offset
					// byte.
					cnt = 1;
					code3 = get_byte_code( app, start_idx + 1 );	// m_code
					now_dat = get_byte_code( app, start_idx + 2 );	// add
					code4 = get_byte_code( app, start_idx + 3 );
					size = 4;
					code = get_byte_code( app, start_idx+4 );	// 追加文字
					if( code < 228 ) {
						cnt = code;
						size++;
					}
					if( chk_data( app, item_base_tbl[code3] + now_dat, code4, cnt ) == 0 ) {
						all_ok = 0;
					}
					break;
				case 238:
				case 237:
					// Operands list accepted values for scr_hensu[10] (237) or scr_hensu[11]
					// (238), and any match passes. chkChrHit keeps the 0-based position of the
					// last match, or -1.
					if( now_dat == 238 ) {
						chr_flg = 1;
					}
					code3 = now_dat - 237;
					size = 1;
					code4 = 0;
					app.chkChrHit = -1;
					while(true) {
						code = get_byte_code( app, start_idx+size );
						if( code < 228 ) {
							if( app.scr_hensu[10+code3] == (short)code ) {
								code4 = 1;
								app.chkChrHit = size - 1;
							}
						}
						else {
							// An earlier failure in the block is never turned back into a pass.
							if( all_ok != 0 ) {
								all_ok = code4;
							}
							break;
						}
						size++;
					}
					break;
				case 231:	// 座標一致
					bool all_ok2 = false;
					code4 = get_byte_code( app, start_idx + 1 );
					size = 4;
					// Tile bytes are scaled by 60, so tile 3 compares as 180.
					int set_x = get_byte_code( app, start_idx + 2 ) * 60;
					int set_y = get_byte_code( app, start_idx + 3 ) * 60;

					// With KEY_DIR_1 set, width and height bytes form an inclusive box: x=2, y=3,
					// w=1, h=1 accepts scr_hensu[294] 120 to 180 and scr_hensu[295] 180 to 240.
					// Otherwise both values must match exactly.
					if( ( code4 & KEY_DIR_1 ) == 1 ) {
						size=6;
						int code6 = get_byte_code( app, start_idx + 4 ) * 60;
						int code7 = get_byte_code( app, start_idx + 5 ) * 60;
						if( app.scr_hensu[294] >= set_x && app.scr_hensu[294] <= ( set_x + code6 ) && app.scr_hensu[295] >= set_y && app.scr_hensu[295] <= ( set_y + code7 ) ) {
							all_ok2 = true;
						}
					}
					else if( app.scr_hensu[294] == set_x && app.scr_hensu[295] == set_y ) {
						all_ok2 = true;
					}
					if( !all_ok2 ) {
						all_ok = 0;
					}
					break;
				case 236:
					// A passing block restarts makParDat; outside chk_mode 0 set_par_flg is still
					// raised but nothing is stored.
					if( all_ok != 0 ) {
						app.makParCnt = 0;
						app.set_par_flg = 1;
					}
					size = 1;
					while(true) {
						now_dat = get_byte_code( app, start_idx+size );
						if( now_dat < 228 ) {
							if( chk_mode == 0 && all_ok != 0 ) {
								app.makParDat[app.makParCnt++] = (sbyte)now_dat;
							}
						}
						else {
							break;
						}
						size++;
					}
					break;
				case 235:
					// Write opcodes 233 to 235 need chk_mode 0, a still-passing block and no
					// max_dir_sc; they always consume 3 bytes.
					if( chk_mode == 0 && all_ok != 0 && max_dir_sc == 0 ) {
						now_dat = get_byte_code( app, start_idx+1 );	// code
						code4 = get_byte_code( app, start_idx+2 );	// flg
						if( now_dat >= 6 && now_dat <= 9 ) {
							// 今の章を対象に
							if( code4 != 0 ) {
								// For flags 6 to 9, a nonzero value sets and a zero value clears
								// only the scr_flg[10] bit, keeping the other bits.
								code4 = app.scr_flg[now_dat] | (1<<app.scr_flg[10]);
							}
							else {
								code4 = app.scr_flg[now_dat] & ~(1<<app.scr_flg[10]);
							}
						}
						app.scr_flg[now_dat] = (sbyte)code4;
						app.chrMakChk = true;
					}
					size = 3;
					break;
				case 234:
					if( chk_mode == 0 && all_ok != 0 && max_dir_sc == 0 ) {
						now_dat = get_byte_code( app, start_idx+1 );	// code
						code4 = get_byte_code( app, start_idx+2 );	// flg
						app.scr_hensu[now_dat] = (short)code4;
						app.chrMakChk = true;
					}
					size = 3;
					break;
				case 233:
					if( chk_mode == 0 && all_ok != 0 && max_dir_sc == 0 ) {
						now_dat = get_byte_code( app, start_idx+1 );	// code
						code4 = get_byte_code( app, start_idx+2 );	// flg
						item_chk( app, now_dat, code4 );
					}
					size = 3;
					break;
				case 232:
					// The mode byte applies to every listed character: 0 clears bit 0x10, resets
					// it and requests a map redraw, 1 sets 0x2 and 0xc0, and 2 clears them.
					// Operands are consumed even when nothing is written.
					int plus4 = get_byte_code( app, start_idx+1 );	// b.pchr flg + or - flag
					size = 2;
					int num;
					while(true) {
						now_dat = get_byte_code( app, start_idx+size );
						if( now_dat < 228 ) {
							if( chk_mode == 0 && all_ok != 0 && max_dir_sc == 0 ) {
								if( plus4 == 0 ) {
									app.gchr_flg[now_dat] &= ~0x10;
									gchr_Reset( app, now_dat );
									num = chr_idx_search( app, now_dat, app.gchr_x[now_dat], app.gchr_y[now_dat], 1 );
									app.map_rewrite_flg = 1;
									chr_flg = 1;
								}
								else if( plus4 == 1 ) {
									app.gchr_flg[now_dat] |= (0x2|0xc0);
								}
								else if( plus4 == 2 ) {
									app.gchr_flg[now_dat] &= ~(0x2|0xc0);
								}
							}
							size++;
						}
						else {
							break;
						}
					}
					break;
				}
				start_idx += size;
				if( size == 0 ) {
					break;
				}
			}
		}
		return( 0 );
	}

	/// <summary>
	/// Returns the first position from start_idx whose get_scr_code equals chk_dat's low byte.
	/// Reaching 0xff followed by 252 in scr_data returns -1, and that check runs first.
	/// </summary>
	int chk_scr_dat( GameLib app, int start_idx, int chk_dat )
	{
		int now_dat;
		int chk_byte = chk_dat & 0xff;

		while(true) {
			now_dat = get_scr_code( app, start_idx, 0 );
			if( now_dat == 0xff ) {
				if( ( app.scr_data[start_idx+1]&0xff ) == 252 ) {
					break;
				}
			}
			if( now_dat == chk_byte ) {
				return( start_idx );
			}
			start_idx++;
		}
		return( -1 );	// エラー
	}

	/// <summary>
	/// A label is a 92 byte, digit codes from KEY_DIR_SHARP to 57, then a 0 byte. Label 9999
	/// matches any chknum. For 92,'1','2',0 at p with chknum 12, the result is p+4 and
	/// scr_now_chk_msg becomes 12; -1 means no label.
	/// </summary>
	int chk_scr_msg( GameLib app, int start, int chknum )
	{
		int set_idx;
		int end_flg;
		int code;
		int hit_start_idx;
		hit_start_idx = -1;
		StringBuilder stringBuilder = new StringBuilder (string.Empty);
		app.scr_now_chk_msg = -1;
		if( start < 0 ) {
			start &= 0xffff;
		}

		do {
			start = this.chk_scr_dat( app, start, 92 );
			if( start >= 0 ) {
				set_idx = 1;
				end_flg = 0;
				do {
					code = this.get_scr_code( app, start + set_idx, 0 );
					if( code >= KEY_DIR_SHARP && code <= 57 ) {
						stringBuilder.Append ((char)code);
						set_idx++;
					}
					else {
						end_flg = 1;
					}
				} while( end_flg == 0 );
				// A digit run not ended by 0 is skipped; one that int.Parse rejects counts as
				// label 0.
				if( code == 0 ) {
					try {
						code = int.Parse (stringBuilder.ToString ());
					} catch (Exception) {
						code = 0;
					}
					if( code == chknum || code == 9999 ) {
						hit_start_idx = start + set_idx + 1;
						app.scr_now_chk_msg = code;
					}
				}
				stringBuilder.Length = 0;
				// Resumes one byte past this 92 so the same marker is not found again.
				start++;
			}
		} while( hit_start_idx == -1 && start >= 0 );

		return( hit_start_idx );
	}

	/// <summary>
	/// A state machine reads one NAME=value item from str: 0 waits for KEY_DIR_26 or KEY_DIR_30, 1
	/// takes the name up to '=', and 2 parses the value up to KEY_DIR_30 or KEY_DIR_27. State 3
	/// follows KEY_DIR_27 until 92 or KEY_DIR_26. It returns 1 only when 92 ends the list and
	/// leaves the next start in str_num_idx.
	/// </summary>
	int cmd_dat_get( GameLib app, sbyte[] str, int idx , int mode=0 )
	{
		string source = string.Empty;
		
		int st = idx;
		app.str_num_idx=st; app.str_end_cod='\0';
		int set_idx = 0;
		int num2 = 1;
		while (set_idx < 4) {
			int num3 = str [idx];
			if (set_idx == 0) {
				if (num3 == KEY_DIR_26 || num3 == KEY_DIR_30) {
					st = idx;
					set_idx = 1;
				}
				// st stays one past idx while waiting, so after the opener it marks the name's
				// first byte.
				st++;
			} else {
				if (set_idx == 1) {
					if (num3 == 61) {
						app.get_cmd = this.sjis_to_unicode (str, st, idx - st);
						st = idx + 1;
						set_idx = 2;
					} else if (mode == 1 && (num3 == KEY_DIR_30 || num3 == KEY_DIR_27)) {
						app.get_cmd = string.Empty;
						set_idx = 2;
					}
				}
				if (set_idx == 2) {
					if (num3 == KEY_DIR_30 || num3 == KEY_DIR_27) {
						source = this.sjis_to_unicode (str, st, idx - st + 1);
						app.get_dat = this.str_num_get (app, source, 0, ",)", 0);
						if (num3 == KEY_DIR_30) {
							// This KEY_DIR_30 also opens the next item, so the next call starts on
							// it.
							app.str_num_idx = idx;
							num2 = 0;
							set_idx = 4;
						} else {
							set_idx = 3;
						}
					}
				} else if (set_idx == 3) {
					if (num3 == 92) {
						app.str_num_idx = idx;
						set_idx = 4;
					} else if (num3 == KEY_DIR_26) {
						app.str_num_idx = idx;
						set_idx = 4;
						num2 = 0;
					}
				}
			}
			idx++;
		}
		return num2;
	}

	/// <summary>
	/// Applies each parsed item to app as a battle setting until cmd_dat_get returns 1; the byte
	/// after the list then decides how reading continues.
	/// </summary>
	void msg_game_set( GameLib app ) {
		btl_wait_jyoken_reset( app );
		initMessageGameWait( app );
		app.scr_msg_idx++;
		app.scr_hensu[276] = 2;
		int msg_flg = 0;
		int def_de_drop = -1;
		int mode = 0;
		while( msg_flg == 0 ) {
			msg_flg = cmd_dat_get( app, app.scr_data, app.scr_msg_idx , mode );
			if( app.get_cmd == "G" ) {
				app.scr_hensu[277] = (short)app.get_dat;
				def_de_drop = app.get_dat;
			}
			else if( app.get_cmd == "P" ) {
				app.scr_hensu[317] = (short)app.get_dat;
			}
			else if( app.get_cmd == "F" ) {
				app.scr_btl_field = (short)app.get_dat;
				app.btbg_kousei_tbl_sub_idx = 0;
			}
			else if( app.get_cmd == "W" ) {
				// Each W opens a new wait slot, and later D, C and L items fill that slot.
				app.scr_btl_wait_idx++;
				app.scr_btl_wait[app.scr_btl_wait_idx] = (short)app.get_dat;
			}
			else if( app.get_cmd == "D" ) {
				app.scr_btl_wait_dat[app.scr_btl_wait_idx] = app.get_dat;
			}
			else if( app.get_cmd == "C" ) {
				app.scr_btl_wait_chr[app.scr_btl_wait_idx] = (short)btl_chr_idx_get( app , app.get_dat );
			}
			else if( app.get_cmd == "L" ) {
				app.scr_btl_wait_label[app.scr_btl_wait_idx] = app.get_dat;
			}
			else if( app.get_cmd == "I" ) {
			}
			else if( app.get_cmd == "K" || app.get_cmd == "TOP" || app.get_cmd == "NXT" ) {
				// Only values 210 to 223 are queued; K and TOP use slot 0 and NXT slot 1, each one
				// higher in btl_pha 5, so NXT then uses slot 2.
				if( app.get_dat >= 210 && app.get_dat <= 223 ) {
					int chr = btl_chr_idx_get( app , app.get_dat );
					int INI = 0;
					if( app.get_cmd == "NXT" ) {
						INI = 1;
					}
					if( app.btl_pha == 5 ) {
						INI++;
					}
					app.btl_que_chr_pos_ini[INI] = chr;
					btl_que_chr_pos_set( app , chr , INI );
				}
			}
			else if( app.get_cmd == "KS" ) {
			}
			else if( app.get_cmd == "COM" ) {
				switch( app.get_dat ) {
				case 4:
					app.btl_tut_flg = 1;
					app.scr_btl_sakusen_lock = 1;
					break;
				case 2:
					app.scr_btl_sakusen_lock = 1;
					break;
				case 9:
					app.btl_tut_flg = 0;
					app.scr_btl_sakusen_lock = 0;
					break;
				case 3:
					app.scr_btl_sakusen_lock = 0;
					break;
				case 5:
				case 6:
					app.btl_last_flg = (short)app.get_dat;
					break;
				case 7:
					app.que_irekae_lock = 1;
					break;
				}
			}
			else if( app.get_cmd == "US" ) {
				app.btl_skl_use_select = (short)app.get_dat;
			}
			else if( app.get_cmd == "ND" ) {
				int chr = btl_chr_idx_get( app , app.get_dat );
				// Bits accumulate, so several ND, OD or SC items mark several characters.
				app.btl_chr_no_death |= (1<<chr);
			}
			else if( app.get_cmd == "OD" ) {
				int chr = btl_chr_idx_get( app , app.get_dat );
				app.btl_chr_one_death |= (1<<chr);
			}
			else if( app.get_cmd == "EC" ) {
				int chr = btl_chr_idx_get( app , app.get_dat );
				app.btl_end_chr = chr;
			}
			else if( app.get_cmd == "TGT" ) {
				int chr = btl_chr_idx_get( app , app.get_dat );
				app.btl_eve_target = (short)chr;
			}
			else if( app.get_cmd == "SC" ) {
				int chr = btl_chr_idx_get( app , app.get_dat );
				app.btl_menu_sel_chr |= (1<<chr);
			}
			else if( app.get_cmd == "EX" ) {
			}
			else if( app.get_cmd == "TK0US" ) {
				app.toki_btl_skl_use_select[0] = (short)app.get_dat;
			}
			else if( app.get_cmd == "TK1US" ) {
				app.toki_btl_skl_use_select[1] = (short)app.get_dat;
			}
			else if( app.get_cmd == "KOUSEI" ) {
				app.btbg_kousei_tbl_sub_idx = (sbyte)app.get_dat;
			}
			else if( def_de_drop == KEY_DIR_SC_UP ) {
				setParaMessageGameWait( app , app.get_cmd , app.get_dat );
				mode = 1;
			}
			app.scr_msg_idx = app.str_num_idx;
		}
		// 0x4b skips two bytes; 0x45 requests a key wait and parks the index in scr_msg_idx_mem
		// with scr_msg_idx at -1.
		int next_code = app.scr_data[app.scr_msg_idx+1] & 0xff;
		if( next_code == 0x4b ) {
			app.scr_msg_idx+=2;
		}
		else if( next_code == 0x45 ) {
			sys_msg_key_wait_req = 1;
			app.scr_msg_idx_mem = app.scr_msg_idx;
			app.scr_msg_idx=(-1);
		}
		if( app.scr_hensu[277] != 5 ) {
			app.name_kao_set_flg = 0;
			app.name_win_cod = 999;
			app.name_win_cod_old = 999;
		}
		bup_set( app , 0,3,-1 );
		clearUpdateBustupPosition();
		app.sftKeyChg = 0;
		app.sftKeyChg2 = 0;
	}

	/// <summary>
	/// Resolves a choice result first, then a gosub return (flag 4) or call (flag 5), then the
	/// jump: a label search in the current script or a warp to another map.
	/// </summary>
	void msg_jmp_chk( GameLib app ) {
		int gosub_flg = 0;
		if( app.msg_if_jyoken != -1 ) {
			// Only choices 0 and 1 below msg_if_jmp_cnt with a positive label jump; a nonzero
			// msg_if_jmp_lavel_adr makes it direct (flag 3), otherwise a search (flag 1).
			if( app.msg_if_jyoken >= 0 && app.msg_if_jyoken < 2 && app.msg_if_jyoken < app.msg_if_jmp_cnt && app.msg_if_jmp_lavel[app.msg_if_jyoken] > 0 ) {
				if( app.msg_if_jmp_lavel_adr[app.msg_if_jyoken] != 0 ) {
					app.msg_jmp_flg = 3;
				}
				else {
					app.msg_jmp_flg = 1;
				}
				app.msg_jmp_lavel = app.msg_if_jmp_lavel[app.msg_if_jyoken];
				app.msg_jmp_map = app.msg_if_jmp_map[app.msg_if_jyoken];
				app.msg_jmp_x = app.msg_if_jmp_x[app.msg_if_jyoken];
				app.msg_jmp_y = app.msg_if_jmp_y[app.msg_if_jyoken];
				app.msg_jmp_muki = app.msg_if_jmp_muki[app.msg_if_jyoken];
			}
			app.msg_if_jyoken = -1;
			app.uin_sindo = app.sel_idx = app.uin_cnt = app.uin_cnt_max = 0;
		}
		// A return pops the saved index and clears the flag, skipping the jump code below; with an
		// empty stack the index is unchanged.
		if( app.msg_jmp_flg == 4 ) {
			// gosubりたーん
			if( app.wk_scr_gosub_cnt >= 0 ) {
				app.scr_msg_idx = app.wk_scr_gosub[app.wk_scr_gosub_cnt];
				app.wk_scr_gosub_cnt--;
			}
			app.msg_jmp_flg = 0;
			gosub_flg = 1;
		}
		else if( app.msg_jmp_flg == 5 ) {
			// gosub
			app.wk_scr_gosub_cnt++;
			app.wk_scr_gosub[app.wk_scr_gosub_cnt] = app.scr_msg_idx+1;
			app.msg_jmp_map = app.scr_hensu[299];
			app.msg_jmp_x = -1;
			app.msg_jmp_flg = 1;
			gosub_flg = 1;
		}
		if( app.msg_jmp_flg != 0 ) {
			if( gosub_flg == 0 && app.msg_jmp_flg != 3 ) {
				// Labels 10000 to 10169 name events: label 10005 releases the event in
				// scr_hensu[275] and makes 5 current. Gosub calls and direct jumps skip this.
				int event_no = app.msg_jmp_lavel - 10000;
				if( event_no >= 0 && event_no < 170 ) {
					flg_eve_sys_set( app , app.scr_hensu[275] );	// 前のイベントの解除
					app.scr_hensu[275] = (short)(app.map_msg_eve = (short)event_no);
				}
				app.scr_hensu[293] = (short)app.msg_jmp_lavel;
			}
			// On the same map, flag 3 uses the label as the index and flag 2 searches from
			// scr_hensu[306]. Other flags search from the current position, then scr_hensu[306],
			// then scr_hensu[5800].
			if( app.msg_jmp_map == app.scr_hensu[299] ) {
				if( app.scr_msg_idx == -1 ) {
					app.scr_msg_idx = app.scr_msg_idx_mem;
				}
				if( app.msg_jmp_flg == 3 ) {
					app.scr_msg_idx = app.msg_jmp_lavel;
				}
				else if( app.msg_jmp_flg == 2 ) {
					app.scr_msg_idx = chk_scr_msg( app , app.scr_hensu[306] , app.msg_jmp_lavel );
				}
				else {
					app.scr_msg_idx = chk_scr_msg( app , app.scr_msg_idx , app.msg_jmp_lavel );
					if( app.scr_msg_idx == -1 ) {
						app.scr_msg_idx = chk_scr_msg( app , app.scr_hensu[306] , app.msg_jmp_lavel );
					}
					if( app.scr_msg_idx == -1 ) {
						app.scr_msg_idx = chk_scr_msg( app , app.scr_hensu[5800] , app.msg_jmp_lavel );
					}
				}
				if( app.msg_jmp_x >= 0 ) {
					chara_worp( app , (short)( app.msg_jmp_x*60 ) , (short)( app.msg_jmp_y*60 ) , (sbyte)app.msg_jmp_muki );
					app.msg_jmp_x = -1;
				}
				app.scr_hensu[293] = 9999;
			}
			else {
				// Another map only stores a warp request with coordinates scaled by 60; no label
				// is searched here.
				app.scr_hensu[6] = 6;
				app.worpPosX = app.msg_jmp_x*60;
				app.worpPosY = app.msg_jmp_y*60;
				app.worpMuki = (sbyte)app.msg_jmp_muki;
				app.worpMap = app.msg_jmp_map;
				app.worpFlg = 2;
				app.mes_worp_flg = 1;
			}
			app.msg_jmp_flg = 0;
			app.uin_sindo = app.sel_idx = app.uin_cnt = app.uin_cnt_max = 0;
		}
	}
}
