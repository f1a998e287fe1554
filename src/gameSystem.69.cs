/*
 * Turns keyboard keys, pad buttons and analog-stick bits into twelve button slots and drives menu
 * cursors from them, plus a few tick-driven tables for cursor pulsing and colour. Each call to
 * icade_key_event_chk picks one table row with icade_key_idx_get, resolves its slot with
 * icade_key_code_idx_get (possibly through sys_save), and feeds it to icade_setState.
 * icade_setState updates icade_button_selected, icade_button_type, sys_key_flg and the
 * sys_menu_csr_* fields that the menu code reads. When no row fires, icade_key_err_release_chk
 * lets go of slots whose keys are no longer held. icade_opt_chk consumes the one-shot
 * icade_btn_num_trg and icade_opt_chg_btn requests to move the options cursor and to swap button
 * assignments stored in sys_save.
 */
using UnityEngine;


public partial class gameSystem
{

	/// <summary>
	/// Returns skill_name_tbl itself, the array reference, so element writes by a caller change the
	/// shared static table.
	/// </summary>
	public static string[] SkillList
	{
		get
		{
			return skill_name_tbl;
		}
	}

	/////////////////////////////
	// iCade対応
	
	private void icade_opt_chk(sbyte[] idx_cnt_tbl, sbyte[] syssave_idx_tbl, sbyte[] typ_tbl)
	{
		// icade_btn_num_trg is a one-shot request and is reset to -1 at the end of this block.
		// Request 1 wraps column 0 to the row's last column (idx_cnt_tbl[y]-1), and request 3
		// wraps the last column to 0. Otherwise the current position is passed to
		// icade_csr_move_num_set.
		if (icade_btn_num_trg != -1)
		{
			if (icade_btn_num_trg == 1)
			{
				if (check_dim_key_csr_x == 0)
				{
					// Example: for a row with 4 entries and the cursor at 0, the column becomes 3.
					// The move helper is not called on this path.
					check_dim_key_csr_x = (int)idx_cnt_tbl[check_dim_key_csr_y]-1;
				}
				else
				{
					icade_csr_move_num_set(check_dim_key_csr_x, check_dim_key_csr_y, 0);
				}
			}
			else if (icade_btn_num_trg == 3)
			{
				if (check_dim_key_csr_x == (int)idx_cnt_tbl[check_dim_key_csr_y]-1)
				{
					check_dim_key_csr_x = 0;
				}
				else
				{
					icade_csr_move_num_set(check_dim_key_csr_x, check_dim_key_csr_y, 0);
				}
			}
			// Requests 0 and 2 resync the column from the row's setting. Rows of type 1 go to
			// column 0, and others go to the value saved at sys_save[syssave_idx_tbl[y]]. With
			// typ_tbl null, every row counts as type 0.
			if (icade_btn_num_trg == 0 || icade_btn_num_trg == 2)
			{
				int i0,wk;
				i0 = 0;
				if (typ_tbl != null) {
					i0 = typ_tbl[check_dim_key_csr_y];
				}
				wk = syssave_idx_tbl[check_dim_key_csr_y];
				if (i0 == 1)
				{
					check_dim_key_csr_x = 0;
				}
				else
				{
					check_dim_key_csr_x = gameLibWork.sys_save[wk];
				}
				icade_csr_move_num_set(check_dim_key_csr_x, check_dim_key_csr_y, 0);
			}
			icade_btn_num_trg = -1;
		}
		// Reassignment runs only when a type table exists. It first maps the flat option index
		// icade_opt_chg_num to its row by subtracting each row's entry count.
		if (icade_opt_chg_btn != -1 && typ_tbl != null)
		{
			GameLib gameLib = gameLibWork;
			int s1;
			int line,pos,temp;

			s1 = 0;
			pos = 0;
			temp = 0;
			while (true)
			{
				temp = idx_cnt_tbl[pos];
				if (icade_opt_chg_num < (s1+temp))
					break;
				s1 += temp;
				pos = pos+1;
			}
			line = pos;
			int save_pos = syssave_idx_tbl[line];
			int b1 = gameLibWork.sys_save[save_pos];
			// Nothing changes when the row already holds the requested button. Otherwise any other
			// type-1 row holding that button receives this row's old value, so the two rows trade
			// values instead of both holding it. The scan stops at the first zero in
			// syssave_idx_tbl, so save index 0 acts as the end marker.
			if (b1 != icade_opt_chg_btn)
			{
				for (pos = 0; syssave_idx_tbl[pos] != 0; pos++)
				{
					if (line != pos && typ_tbl[pos] == 1)
					{
						temp = syssave_idx_tbl[pos];
						int b0 = gameLibWork.sys_save[temp];
						if (b0 == icade_opt_chg_btn)
						{
							gameLibWork.sys_save[temp] = (sbyte)b1;
							gameLibWork.sys_save[save_pos] = (sbyte)icade_opt_chg_btn;
							// Each swap plays a sound, writes sys_save back with data_idx_save and
							// refreshes the joystick work data.
							snd_req_sub(gameLib, KEY_DIR_11, 1);
							data_idx_save(gameLib, gameLibWork.sys_save, 0, 0, SYS_KEY_BUTTON_ON);
							icade_joy_data_work_set();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Cursor scale pulse. The table is scanned to its -1 end to find its length (12), and sysTim %
	/// 12 picks one entry per tick. For example, sysTim 7 gives 104, ramping 100→105→100.
	/// </summary>
	private int icade_csr_zoom_get()
	{
		int[] tbl = {
			100, 101, 102, 103, 104, 105, 105, 104, 103, 102, 101, 100, -1,
		};
		int i;

		for (i = 0; tbl[i] != -1; i++);
		return tbl[gameLibWork.sysTim % i];
	}
	
	private int icade_col_par_get()
	{
		// A wait of 2 holds each step of the fade for two ticks of sysTim.
		return(icade_col_par_get_sub(2, gameLibWork.sysTim));
	}
	
	/// <summary>
	/// Uses the same length scan, over 10 entries, but the tick is divided by wait first so each
	/// entry lasts wait ticks. For example, time 9 with wait 2 gives 9/2=4, index 4, value 50. A
	/// wait of 0 throws DivideByZeroException.
	/// </summary>
	private int icade_col_par_get_sub(int wait, int time)
	{
		int[] tbl = {
			100, 87, 75, 62, 50, 50, 62, 75, 87, 100, -1,
		};
		int i;
		for (i = 0; tbl[i] != -1; i++);
		return tbl[time / wait % i];
	}
	
	/// <summary>
	/// Grey brightness cycle as 0xRRGGBB ints, one step per tick over 10 entries. For example,
	/// sysTim 13 gives index 3, which is 0xa0a0a0. The -1 end marker cannot clash, since every
	/// colour is non-negative.
	/// </summary>
	private int icade_fnt_col_get()
	{
		int[] tbl = {
			0xffffff, 0xe0e0e0, 0xc0c0c0, 0xa0a0a0,
			0x808080, 0x808080, 0xa0a0a0, 0xc0c0c0,
			0xe0e0e0, 0xffffff, -1,
		};
		int i;

		for (i = 0; tbl[i] != -1; i++);
		return tbl[gameLibWork.sysTim % i];
	}
	
	/// <summary>
	/// Slots 0–3 are the direction slots that icade_setState turns into cursor deltas, so this
	/// reports whether any direction is held.
	/// </summary>
	private bool icade_move_key_on()
	{
		bool ret = false;
		for (int num = 0; num <= 3; ++num)
		{
			if (icade_button_selected[num] == true)
			{
				ret = true;
				break;
			}
		}

		return ret;
	}

	/// <summary>
	/// -1 marks "no selection yet", which icade_key_csr_get treats as unset.
	/// </summary>
	private void icade_key_csr_init()
	{
		shared_data._selNum = -1;
	}
	
	/// <summary>
	/// The first call after init seeds the shared selection with csr. Later calls return the stored
	/// value and ignore csr until icade_key_csr_init clears it.
	/// </summary>
	private int icade_key_csr_get(int csr)
	{
		if (shared_data._selNum == -1)
		{
			icade_key_csr_set(csr);
		}
		return shared_data._selNum;
	}
	
	/// <summary>
	/// Stores the selection and passes it to check_dem_key_csr_pos_set with -1 as the second
	/// argument.
	/// </summary>
	private void icade_key_csr_set(int csr)
	{
		shared_data._selNum = csr;
		check_dem_key_csr_pos_set(csr, -1);
	}

	/// <summary>
	/// Clears all twelve slots and their type masks, the escape and menu flags and the counters.
	/// icade_active is left as it is.
	/// </summary>
	private void icade_init()
	{
		for (int num = 0; num < 12; ++num)
		{
			icade_button_selected[num] = false;
			icade_button_type[num] = 0;
		}
		dim_key_reset();
		code_escape_on = code_menu_on = false;
		
		icade_button_type_now = -1;
		icade_btn_on_cnt = 0;
		icade_joy_mem = 0;
	}
	
	/// <summary>
	/// Maps a one-bit mask 1&lt;&lt;n (n 0–11) to slot n. Zero, combined bits or higher bits leave
	/// num at -1 and the call does nothing; for example, 4096 (slot 12) is ignored.
	/// </summary>
	private void icade_setState(bool state, int button)
	{
		int num = -1;
		switch (button)
		{
		case 1:
			num = 0;
			break;
		case 2:
			num = 1;
			break;
		case 4:
			num = 2;
			break;
		case 8:
			num = 3;
			break;
		case 16:
			num = 4;
			break;
		case 32:
			num = 5;
			break;
		case 64:
			num = 6;
			break;
		case 128:
			num = 7;
			break;
		case 256:
			num = 8;
			break;
		case 512:
			num = 9;
			break;
		case 1024:
			num = 10;
			break;
		case 2048:
			num = 11;
			break;
		}
		if (num >= 0 && icade_active == true)
		{
			// While a source type is current, a press ORs bit (1<<type) into the slot's mask, so
			// several sources can be recorded, and a release clears the whole mask.
			if (icade_button_type_now != -1)
			{
				if (state == true)
				{
					icade_button_type[num] |= (short)(1 << icade_button_type_now);
				}
				else
				{
					icade_button_type[num] = 0;
				}
			}
			// Only a change of state acts. A press counts as a new key only when sys_key_flg is 0,
			// and it then starts the key with an 8-tick wait and records the slot. A press while
			// another key is active falls to the else branch, like a release.
			if (icade_button_selected[num] != state)
			{
				icade_button_selected[num] = state;
				if (state == true && sys_key_flg == 0)
				{
					sys_key_flg = 1;
					sys_key_wait = 8;
					icade_btn_num = num;
					if (num >= 4)
					{
						GameLib gameLib = gameLibWork;
						// sys_save[102] holds a slot number, and pressing that slot sets the menu
						// select flag to 1.
						if (num == gameLibWork.sys_save[102])
						{
							sys_menu_csr_select = 1;
						}
					}
					else
					{
						// Direction slots give cursor deltas: 0 is up (y-1), 1 right (x+1), 2 down
						// (y+1) and 3 left (x-1).
						switch (num)
						{
						case 0:
							sys_menu_csr_add_x = 0;
							sys_menu_csr_add_y = -1;
							break;
						case 2:
							sys_menu_csr_add_x = 0;
							sys_menu_csr_add_y = 1;
							break;
						case 3:
							sys_menu_csr_add_x = -1;
							sys_menu_csr_add_y = 0;
							break;
						case 1:
							sys_menu_csr_add_x = 1;
							sys_menu_csr_add_y = 0;
							break;
						}
					}
				}
				else
				{
					if (sys_key_flg != 0)
					{
						// An active key moves to state 3. For non-direction slots, a select flag
						// of 2 becomes -1 and any other value becomes 0.
						sys_key_flg = 3;
					}
					if (num >= 4)
					{
						if (sys_menu_csr_select == 2)
						{
							sys_menu_csr_select = -1;
						}
						else
						{
							sys_menu_csr_select = 0;
						}
					}
				}
			}
		}
	}
	
	private void icade_buttonDown(int button)
	{
		icade_setState(true, button);
	}
	
	private void icade_buttonUp(int button)
	{
		icade_setState(false, button);
	}
	
	/// <summary>
	/// Linear search for the first row whose key code equals keyCode, returning -1 when none
	/// matches. Codes repeat in the table, so later rows with the same code are never returned.
	/// </summary>
	private int icade_key_code_tbl_idx_get(int keyCode)
	{
		int i;
		int ni = -1;
		for (i = 0; (int) icade_key_code_tbl[i][0] != -1; ++i)
		{
			if ((int) icade_key_code_tbl[i][0] == keyCode)
			{
				ni = i;
				break;
			}
		}
		return(ni);
	}

	/// <summary>
	/// Translates a table key code into "went down this frame". Letters, Return and F1–F6 use Unity
	/// keys, and 24–27 use bits 1, 64, 8 and 128 of chk_real_ana_key_trg. Codes 28–33 use
	/// Input_GetButtonDown with non-sequential indices (28→4, 29→6, 30→7, 31→5, 32→9, 33→8). Codes
	/// not listed return false.
	/// </summary>
	private bool key_code_event_down_chk(int code)
	{
		bool flg = false;
		switch (code)
		{
		case 4:
			flg = Input.GetKeyDown(KeyCode.Y);
			break;
		case 5:
			flg = Input.GetKeyDown(KeyCode.H);
			break;
		case 6:
			flg = Input.GetKeyDown(KeyCode.U);
			break;
		case 7:
			flg = Input.GetKeyDown(KeyCode.J);
			break;
		case 8:
			flg = Input.GetKeyDown(KeyCode.I);
			break;
		case 9:
			flg = Input.GetKeyDown(KeyCode.K);
			break;
		case 10:
			flg = Input.GetKeyDown(KeyCode.O);
			break;
		case 11:
			flg = Input.GetKeyDown(KeyCode.L);
			break;
		case 16:
			flg = Input.GetKeyDown(KeyCode.T);
			break;
		case 17:
			flg = Input.GetKeyDown(KeyCode.R);
			break;
		case 18:
			flg = Input.GetKeyDown(KeyCode.F);
			break;
		case 19:
			flg = Input.GetKeyDown(KeyCode.N);
			break;
		case 20:
			flg = Input.GetKeyDown(KeyCode.M);
			break;
		case 21:
			flg = Input.GetKeyDown(KeyCode.P);
			break;
		case 22:
			flg = Input.GetKeyDown(KeyCode.G);
			break;
		case 23:
			flg = Input.GetKeyDown(KeyCode.V);
			break;
		case 24:
			if ((chk_real_ana_key_trg & 1) != 0)
			{
				flg = true;
			}
			break;
		case 25:
			if ((chk_real_ana_key_trg & 64) != 0)
			{
				flg = true;
			}
			break;
		case 26:
			if ((chk_real_ana_key_trg & 8) != 0)
			{
				flg = true;
			}
			break;
		case 27:
			if ((chk_real_ana_key_trg & 128) != 0)
			{
				flg = true;
			}
			break;
		case 28:
			flg = Input_GetButtonDown(4);
			break;
		case 31:
			flg = Input_GetButtonDown(5);
			break;
		case 29:
			flg = Input_GetButtonDown(6);
			break;
		case 30:
			flg = Input_GetButtonDown(7);
			break;
		case 32:
			flg = Input_GetButtonDown(9);
			break;
		case 33:
			flg = Input_GetButtonDown(8);
			break;
		case 34:
			flg = Input.GetKeyDown(KeyCode.Return);
			break;
		case 35:
			flg = Input.GetKeyDown(KeyCode.F1);
			break;
		case 36:
			flg = Input.GetKeyDown(KeyCode.F2);
			break;
		case 37:
			flg = Input.GetKeyDown(KeyCode.F3);
			break;
		case 38:
			flg = Input.GetKeyDown(KeyCode.F4);
			break;
		case 39:
			flg = Input.GetKeyDown(KeyCode.F5);
			break;
		case 40:
			flg = Input.GetKeyDown(KeyCode.F6);
			break;
		}
		return (flg);
	}

	/// <summary>
	/// Mirror of the down check for release. For 24–27, a release is a bit set in
	/// chk_real_ana_key_old and clear in chk_real_ana_key, a falling edge between the two samples.
	/// </summary>
	private bool key_code_event_up_chk(int code)
	{
		bool flg = false;
		switch (code)
		{
		case 4:
			flg = Input.GetKeyUp(KeyCode.Y);
			break;
		case 5:
			flg = Input.GetKeyUp(KeyCode.H);
			break;
		case 6:
			flg = Input.GetKeyUp(KeyCode.U);
			break;
		case 7:
			flg = Input.GetKeyUp(KeyCode.J);
			break;
		case 8:
			flg = Input.GetKeyUp(KeyCode.I);
			break;
		case 9:
			flg = Input.GetKeyUp(KeyCode.K);
			break;
		case 10:
			flg = Input.GetKeyUp(KeyCode.O);
			break;
		case 11:
			flg = Input.GetKeyUp(KeyCode.L);
			break;
		case 16:
			flg = Input.GetKeyUp(KeyCode.T);
			break;
		case 17:
			flg = Input.GetKeyUp(KeyCode.R);
			break;
		case 18:
			flg = Input.GetKeyUp(KeyCode.F);
			break;
		case 19:
			flg = Input.GetKeyUp(KeyCode.N);
			break;
		case 20:
			flg = Input.GetKeyUp(KeyCode.M);
			break;
		case 21:
			flg = Input.GetKeyUp(KeyCode.P);
			break;
		case 22:
			flg = Input.GetKeyUp(KeyCode.G);
			break;
		case 23:
			flg = Input.GetKeyUp(KeyCode.V);
			break;
		case 24:
			if ((chk_real_ana_key_old & 1) != 0 && ((chk_real_ana_key & 1) == 0))
			{
				flg = true;
			}
			break;
		case 25:
			if ((chk_real_ana_key_old & 64) != 0 && (chk_real_ana_key & 64) == 0)
			{
				flg = true;
			}
			break;
		case 26:
			if ((chk_real_ana_key_old & 8) != 0 && (chk_real_ana_key & 8) == 0)
			{
				flg = true;
			}
			break;
		case 27:
			if ((chk_real_ana_key_old & 128) != 0 && (chk_real_ana_key & 128) == 0)
			{
				flg = true;
			}
			break;
		case 28:
			flg = Input_GetButtonUp(4);
			break;
		case 31:
			flg = Input_GetButtonUp(5);
			break;
		case 29:
			flg = Input_GetButtonUp(6);
			break;
		case 30:
			flg = Input_GetButtonUp(7);
			break;
		case 32:
			flg = Input_GetButtonUp(9);
			break;
		case 33:
			flg = Input_GetButtonUp(8);
			break;
		case 34:
			flg = Input.GetKeyUp(KeyCode.Return);
			break;
		case 35:
			flg = Input.GetKeyUp(KeyCode.F1);
			break;
		case 36:
			flg = Input.GetKeyUp(KeyCode.F2);
			break;
		case 37:
			flg = Input.GetKeyUp(KeyCode.F3);
			break;
		case 38:
			flg = Input.GetKeyUp(KeyCode.F4);
			break;
		case 39:
			flg = Input.GetKeyUp(KeyCode.F5);
			break;
		case 40:
			flg = Input.GetKeyUp(KeyCode.F6);
			break;
		}
		return (flg);
	}

	/// <summary>
	/// Held-state version using Unity GetKey, the current analog bits and Input_GetButton.
	/// icade_key_err_release_chk uses it to confirm a key is still down.
	/// </summary>
	private bool key_code_event_now_chk(int code)
	{
		bool flg = false;
		switch (code)
		{
		case 4:
			flg = Input.GetKey(KeyCode.Y);
			break;
		case 5:
			flg = Input.GetKey(KeyCode.H);
			break;
		case 6:
			flg = Input.GetKey(KeyCode.U);
			break;
		case 7:
			flg = Input.GetKey(KeyCode.J);
			break;
		case 8:
			flg = Input.GetKey(KeyCode.I);
			break;
		case 9:
			flg = Input.GetKey(KeyCode.K);
			break;
		case 10:
			flg = Input.GetKey(KeyCode.O);
			break;
		case 11:
			flg = Input.GetKey(KeyCode.L);
			break;
		case 16:
			flg = Input.GetKey(KeyCode.T);
			break;
		case 17:
			flg = Input.GetKey(KeyCode.R);
			break;
		case 18:
			flg = Input.GetKey(KeyCode.F);
			break;
		case 19:
			flg = Input.GetKey(KeyCode.N);
			break;
		case 20:
			flg = Input.GetKey(KeyCode.M);
			break;
		case 21:
			flg = Input.GetKey(KeyCode.P);
			break;
		case 22:
			flg = Input.GetKey(KeyCode.G);
			break;
		case 23:
			flg = Input.GetKey(KeyCode.V);
			break;
		case 24:
			if ((chk_real_ana_key & 1) != 0)
			{
				flg = true;
			}
			break;
		case 25:
			if ((chk_real_ana_key & 64) != 0)
			{
				flg = true;
			}
			break;
		case 26:
			if ((chk_real_ana_key & 8) != 0)
			{
				flg = true;
			}
			break;
		case 27:
			if ((chk_real_ana_key & 128) != 0)
			{
				flg = true;
			}
			break;
		case 28:
			flg = Input_GetButton(4);
			break;
		case 31:
			flg = Input_GetButton(5);
			break;
		case 29:
			flg = Input_GetButton(6);
			break;
		case 30:
			flg = Input_GetButton(7);
			break;
		case 32:
			flg = Input_GetButton(9);
			break;
		case 33:
			flg = Input_GetButton(8);
			break;
		case 34:
			flg = Input.GetKey(KeyCode.Return);
			break;
		case 35:
			flg = Input.GetKey(KeyCode.F1);
			break;
		case 36:
			flg = Input.GetKey(KeyCode.F2);
			break;
		case 37:
			flg = Input.GetKey(KeyCode.F3);
			break;
		case 38:
			flg = Input.GetKey(KeyCode.F4);
			break;
		case 39:
			flg = Input.GetKey(KeyCode.F5);
			break;
		case 40:
			flg = Input.GetKey(KeyCode.F6);
			break;
		}
		return (flg);
	}

	/// <summary>
	/// Returns the first row, in table order, whose column 3 edge (0 down, 1 up) fires for its
	/// column 0 code this frame, or -1 if none. Only one row is reported per call. When several
	/// keys change together, the earlier row wins and a later row with the same code and edge is
	/// shadowed.
	/// </summary>
	private int icade_key_idx_get()
	{
		int i;

		int ni = -1;
		for (i = 0; icade_key_code_tbl[i][0] != -1; ++i)
		{
			if ((int)icade_key_code_tbl[i][3] == 0)
			{
				if (key_code_event_down_chk((int)icade_key_code_tbl[i][0]))
				{
					ni = i;
					break;
				}
			}
			else
			{
				if (key_code_event_up_chk((int)icade_key_code_tbl[i][0]))
				{
					ni = i;
					break;
				}
			}
		}
		return(ni);
	}

	/// <summary>
	/// Column 2 is either a slot number or, with bit 0x1000 set, a sys_save index whose stored
	/// value is the slot. Example: 4096 | 25 + 1 is 4096 | 26 because + binds first, so 0x101A
	/// &amp; 0xfff = 26 and the slot is sys_save[26].
	/// </summary>
	private int icade_key_code_idx_get(int id)
	{
		int pos = (int)icade_key_code_tbl[id][2];
		if ((pos & 0x1000) != 0)
		{
			pos &= 0xfff;
			pos = gameLibWork.sys_save[pos];
		}
		return(pos);
	}

	/// <summary>
	/// Releases held slots whose key-up was not caught. It checks each release row (columns 1 and 3
	/// both 1) whose slot is held with that row's type bit. m marks slots with at least one
	/// matching key still held, and d_wk marks slots to release.
	/// </summary>
	private void icade_key_err_release_chk()
	{
		int i, pos;
		int m, d_wk, typ;

		m = d_wk = 0;
		for (i = 0; icade_key_code_tbl[i][0] != -1; ++i)
		{
			if ((int)icade_key_code_tbl[i][1] == 1 &&
				(int)icade_key_code_tbl[i][3] == 1)
			{
				pos = icade_key_code_idx_get(i);
				typ = (int)icade_key_code_tbl[i][4];
				if (icade_button_selected[pos] == true &&
					(icade_button_type[pos] & (1 << typ)) != 0)
				{
					pos = 1 << pos;
					// Once a slot is in m it is skipped, and a held key clears any earlier release
					// mark. A slot is therefore released only when none of its matching keys is
					// still down.
					if ((m & pos) == 0)
					{
						if (key_code_event_now_chk((int)icade_key_code_tbl[i][0]) == false)
						{
							// The last non-held row's type becomes current, so icade_setState
							// clears that slot's type mask on release.
							icade_button_type_now = (short)typ;
							d_wk |= pos;
						}
						else
						{
							m |= pos;
							d_wk &= ~pos;
						}
					}
				}
			}
		}
		// Releases run only after the scan, so every row is judged against the same pressed state.
		if (d_wk != 0)
		{
			for (i = 0; i < 12; ++i)
			{
				if ((d_wk & (1 << i)) != 0)
				{
					icade_buttonUp(1 << i);
				}
			}
		}
	}

	/// <summary>
	/// Dispatches at most one table row per call as a press or release of its slot, with the row's
	/// column 4 as the current source type. When no row fires, stuck slots are released instead.
	/// </summary>
	public void icade_key_event_chk()
	{
		int pos;
		pos = icade_key_idx_get();
		if (0 <= pos)
		{
			int i;
			i = icade_key_code_idx_get(pos);
			icade_button_type_now = (short)icade_key_code_tbl[pos][4];
			if ((int)icade_key_code_tbl[pos][1] == 0)
			{
				// A slot of 12 gives mask 4096, which icade_setState does not map, so such rows
				// change nothing here.
				icade_buttonDown(1 << i);
			}
			else
			{
				icade_buttonUp(1 << i);
			}
		}
		else
		{
			icade_key_err_release_chk();
		}
		// icade_active is set after dispatch, and icade_setState ignores input while it is false,
		// so any event on the first call is dropped.
		if (icade_active == false)
		{
			icade_active = true;
		}
	}

	/////////////////////////////

	private bool[] icade_button_selected = new bool[12];
	/// <summary>
	/// Per-slot mask of the source types (table column 4) that pressed the slot; a short leaves
	/// room for types 0–15. icade_button_selected beside it holds each slot's pressed state.
	/// </summary>
	private short[] icade_button_type = new short[12];


	/////////////////////////////
	private static short[][] icade_key_code_tbl =
	{
		// detail
		// 0		keyCode
		// 1		buttonDown(0) : buttonUp(1)
		// 2		gameSystem button idx(0x1000 if option)
		// 3		0:keyDown 1:keyUp
		// 4		GamePad type(0-15) option idx(0-15)
		// 5		処理ID
		new short[]{ 49,0,0,0,0,0 }, // 1
		new short[]{ 50,0,1,0,0,0 },
		new short[]{ 51,0,2,0,0,0 },
		new short[]{ 52,0,3,0,0,0 },
		new short[]{ 53,0,4,0,0,0 },
		new short[]{ 54,0,5,0,0,0 },
		new short[]{ 55,0,6,0,0,0 },
		new short[]{ 56,0,7,0,0,0 },
		new short[]{ 57,0,8,0,0,0 },
		new short[]{ 48,0,9,0,0,0 },
		new short[]{ 45,0,10,0,0,0 },
		new short[]{ 94,0,11,0,0,0 }, // 12

		new short[]{ 81,0,4,0,0,0 },
		new short[]{ 87,0,12,0,0,0 },
		new short[]{ 69,0,4096 | 25 + 1,0,0,0 },
		new short[]{ 69,0,1,0,1,0 },
		new short[]{ 82,0,4096 | 25 + 2,0,0,0 },
		new short[]{ 82,0,5,0,1,0 },
		new short[]{ 84,0,4096 | 25 + 3,0,0,0 },
		new short[]{ 84,0,6,0,1,0 },
		new short[]{ 80,0,4096 | 25 + 4,0,0,0 },
		new short[]{ 80,0,7,0,1,0 },
		new short[]{ 65,0,4096 | 25 + 5,0,0,0 },
		new short[]{ 65,0,3,0,1,0 },
		new short[]{ 83,0,4096 | 25 + 6,0,0,0 },
		new short[]{ 83,0,0,0,1,0 }, // 18

		new short[]{ 68,0,4096 | 25 + 7,0,0,0 },
		new short[]{ 68,0,2,0,1,0 },
		new short[]{ 70,0,4096 | 25 + 8,0,0,0 },
		new short[]{ 70,0,0,0,0,1 },
		new short[]{ 71,0,5,0,0,1 },
		new short[]{ 72,0,6,0,0,1 },
		new short[]{ 74,0,7,0,0,1 },
		new short[]{ 75,0,8,0,0,1 },
		new short[]{ 76,0,9,0,0,1 },
		new short[]{ 77,0,10,0,0,1 },
		new short[]{ 78,0,11,0,0,1 },
		new short[]{ 86,0,12,0,0,1 }, // 30

		new short[]{ 32,0,0,0,0,0 },
		new short[]{ 47,0,4096 | 25 + 9,0,0,0 },
		new short[]{ 47,0,8,0,1,0 },
		new short[]{ 42,0,4096 | 25 + 10,0,0,0 },
		new short[]{ 42,0,9,0,1,0 },
		new short[]{ 45,0,4096 | 25 + 11,0,0,0 },
		new short[]{ 45,0,10,0,1,0 },
		new short[]{ 46,0,0,0,0,1 },	// Quit
		new short[]{ 122,0,0,0,0,1 },
		new short[]{ 13,0,0,0,0,1 },
		new short[]{ 100,0,0,0,0,1 },
		new short[]{ 258,0,0,0,0,1 },
		new short[]{ 275,0,1,0,1,1 },
		new short[]{ 100,0,4,0,0,1 }, // 44

		new short[]{ 112,0,3,0,0,1 },	// For Android
		new short[]{ 9,0,9,0,0,1 },	// For Android
		new short[]{ 27,0,10,0,0,1 },	// For Android	Return

		new short[]{ 102,0,0,0,0,1 },
		new short[]{ 121,0,0,0,0,1 },
		new short[]{ 117,0,0,0,0,1 },
		new short[]{ 106,0,0,0,0,1 },
		new short[]{ 110,0,0,0,0,1 },
		new short[]{ 109,0,0,0,0,1 },
		new short[]{ 107,0,0,0,0,1 },
		new short[]{ 63,0,0,0,0,1 }, // 54
		new short[]{ 280,0,0,0,0,1 }, 
		new short[]{ 281,0,0,0,0,1 }, 
		new short[]{ 282,0,0,0,0,1 }, 
		new short[]{ 283,0,0,0,0,1 }, // 58
		new short[]{ 284,0,12,0,0,1 }, 
		new short[]{ 285,0,12,0,0,1 }, 
		new short[]{ 286,0,12,0,0,1 }, 
		new short[]{ 287,0,12,0,0,1 }, 
		new short[]{ 99,0,12,0,0,0 }, 
		new short[]{ 127,0,12,0,0,0 }, 
		new short[]{ 96,0,0,0,0,0 }, 
		new short[]{ 258,0,4,0,0,0 }, 

		// gmp
		new short[]{ 121,0,0,1,0,0 },
		new short[]{ 104,0,1,1,0,0 },
		new short[]{ 117,0,2,1,0,0 },
		new short[]{ 106,0,3,1,0,0 },
		new short[]{ 105,0,4,1,0,0 },
		new short[]{ 107,0,5,1,0,0 },
		new short[]{ 111,0,6,1,0,0 },
		new short[]{ 108,0,7,1,0,0 },
		new short[]{ 116,0,8,1,0,0 },
		new short[]{ 114,0,9,1,0,0 },
		new short[]{ 102,0,10,1,0,0 },
		new short[]{ 110,0,11,1,0,0 },
		new short[]{ 46,0,12,1,0,0 },

		new short[]{ 4,0,0,0,1,0 },
		new short[]{ 5,0,1,0,1,0 },
		new short[]{ 6,0,2,0,1,0 },
		new short[]{ 7,0,3,0,1,0 },
		new short[]{ 8,0,4,0,1,0 },
		new short[]{ 9,0,5,0,1,0 },
		new short[]{ 10,0,6,0,1,0 },
		new short[]{ 11,0,7,0,1,0 },
		new short[]{ 16,0,8,0,1,0 },
		new short[]{ 17,0,9,0,1,0 },
		new short[]{ 18,0,10,0,1,0 },
		new short[]{ 19,0,11,0,1,0 },
		new short[]{ 66,0,12,0,1,0 },

		// ANA
		new short[]{ 50,0,8,0,2,0 },	// Ana flg all
		// Ana UP
		new short[]{ 50,0,8,0,2,0 },
		new short[]{ 20,0,8,0,3,0 },
		new short[]{ 50,0,8,0,3,0 },
		new short[]{ 21,0,8,0,3,0 },
		// Ana DOWN
		new short[]{ 50,0,9,0,2,0 },
		new short[]{ 18,0,9,0,3,0 },
		new short[]{ 50,0,9,0,3,0 },
		new short[]{ 19,0,9,0,3,0 },
		// Ana LEFT
		new short[]{ 50,0,10,0,2,0 },
		new short[]{ 22,0,10,0,3,0 },
		new short[]{ 50,0,10,0,3,0 },
		new short[]{ 23,0,10,0,3,0 },
		// Ana RIGHT
		new short[]{ 50,0,11,0,2,0 },
		new short[]{ 17,0,11,0,3,0 },
		new short[]{ 50,0,11,0,3,0 },
		new short[]{ 16,0,11,0,3,0 },
		// Ana BUTTON UP
		new short[]{ 50,0,4,0,2,0 },
		new short[]{ 28,0,4,0,3,0 },
		new short[]{ 50,0,4,0,3,0 },
		new short[]{ 28,0,4,0,3,0 },
		// Ana BUTTON DOWN
		new short[]{ 50,0,5,0,2,0 },
		new short[]{ 31,0,5,0,3,0 },
		new short[]{ 50,0,5,0,3,0 },
		new short[]{ 31,0,5,0,3,0 },
		// Ana BUTTON LEFT
		new short[]{ 50,0,6,0,2,0 },
		new short[]{ 29,0,6,0,3,0 },
		new short[]{ 50,0,6,0,3,0 },
		new short[]{ 29,0,6,0,3,0 },
		// Ana BUTTON RIGHT
		new short[]{ 50,0,7,0,2,0 },
		new short[]{ 30,0,7,0,3,0 },
		new short[]{ 50,0,7,0,3,0 },
		new short[]{ 30,0,7,0,3,0 },
		// Ana BUTTON P
		new short[]{ 50,0,2,0,2,0 },
		new short[]{ 32,0,2,0,3,0 },
		new short[]{ 50,0,2,0,3,0 },
		new short[]{ 32,0,2,0,3,0 },
		// Ana BUTTON O
		new short[]{ 50,0,3,0,2,0 },
		new short[]{ 33,0,3,0,3,0 },
		new short[]{ 50,0,3,0,3,0 },
		new short[]{ 33,0,3,0,3,0 },

		// Ana BUTTON Return
		new short[]{ 50,0,0,0,2,0 },
		new short[]{ 34,0,0,0,3,0 },
		new short[]{ 50,0,0,0,3,0 },
		new short[]{ 34,0,0,0,3,0 },
		// Ana BUTTON F1
		new short[]{ 50,0,1,0,2,0 },
		new short[]{ 35,0,1,0,3,0 },
		new short[]{ 50,0,1,0,3,0 },
		new short[]{ 35,0,1,0,3,0 },
		// Ana BUTTON F2
		new short[]{ 50,0,6,0,2,0 },
		new short[]{ 36,0,6,0,3,0 },
		new short[]{ 50,0,6,0,3,0 },
		new short[]{ 36,0,6,0,3,0 },
		// Ana BUTTON F3
		new short[]{ 50,0,7,0,2,0 },
		new short[]{ 37,0,7,0,3,0 },
		new short[]{ 50,0,7,0,3,0 },
		new short[]{ 37,0,7,0,3,0 },
		// Ana BUTTON F4
		new short[]{ 50,0,4,0,2,0 },
		new short[]{ 38,0,4,0,3,0 },
		new short[]{ 50,0,4,0,3,0 },
		new short[]{ 38,0,4,0,3,0 },
		// Ana BUTTON F5
		new short[]{ 50,0,2,0,2,0 },
		new short[]{ 39,0,2,0,3,0 },
		new short[]{ 50,0,2,0,3,0 },
		new short[]{ 39,0,2,0,3,0 },
		// Ana BUTTON F6
		new short[]{ 50,0,3,0,2,0 },
		new short[]{ 40,0,3,0,3,0 },
		new short[]{ 50,0,3,0,3,0 },
		new short[]{ 40,0,3,0,3,0 },

		// Release: for each code that presses a button above (its first row), the same button and type let go on key up.
		new short[]{ 9,1,9,1,0,1 }, new short[]{ 4,1,0,1,1,0 }, new short[]{ 5,1,1,1,1,0 }, new short[]{ 6,1,2,1,1,0 },
		new short[]{ 7,1,3,1,1,0 }, new short[]{ 8,1,4,1,1,0 }, new short[]{ 10,1,6,1,1,0 }, new short[]{ 11,1,7,1,1,0 },
		new short[]{ 16,1,8,1,1,0 }, new short[]{ 17,1,9,1,1,0 }, new short[]{ 18,1,10,1,1,0 }, new short[]{ 19,1,11,1,1,0 },
		new short[]{ 20,1,8,1,3,0 }, new short[]{ 21,1,8,1,3,0 }, new short[]{ 22,1,10,1,3,0 }, new short[]{ 23,1,10,1,3,0 },
		new short[]{ 28,1,4,1,3,0 }, new short[]{ 31,1,5,1,3,0 }, new short[]{ 29,1,6,1,3,0 }, new short[]{ 30,1,7,1,3,0 },
		new short[]{ 32,1,0,1,0,0 }, new short[]{ 33,1,3,1,3,0 }, new short[]{ 34,1,0,1,3,0 }, new short[]{ 35,1,1,1,3,0 },
		new short[]{ 36,1,6,1,3,0 }, new short[]{ 37,1,7,1,3,0 }, new short[]{ 38,1,4,1,3,0 }, new short[]{ 39,1,2,1,3,0 },
		new short[]{ 40,1,3,1,3,0 }, new short[]{ 27,1,10,1,0,1 },

		new short[]{ -1,-1,0,0,0,0 }, // Last
	};
} // end of the class
