// gameSystem methods that the code calls and no file defined: main loop, title, save and load, settings.
using System;

public partial class gameSystem
{
	private void changeNextPhasePhaTit(GameLib app, int selNumMemEula, bool a2)
	{
		throw new NotImplementedException();
	}

	// Reads record idx (the file "savedata<idx>" of setRecord) into buf, at most size bytes. Returns the bytes read, or
	// -1 when the record is missing.
	private int data_idx_load(GameLib app, sbyte[] buf, int idx, int size)
	{
		return getRecord(app, idx, buf, size);
	}

	// Writes record idx as size bytes: buf from ofs, zeros past its end (sys_save is 244 bytes in its 256-byte record).
	private void data_idx_save(GameLib app, sbyte[] buf, int idx, int ofs, int size)
	{
		sbyte[] rec = new sbyte[size];
		data_move_byte2byte(rec, buf, 0, ofs, Math.Min(size, buf.Length - ofs));
		setRecord(app, idx, rec, size);
	}

	// Writes size words of buf from ofs as record idx, two bytes a word, low byte first.
	private void data_idx_save_short(GameLib app, short[] buf, int idx, int ofs, int size)
	{
		sbyte[] rec = new sbyte[size * 2];
		data_move_short2byte(rec, buf, 0, ofs, size);
		setRecord(app, idx, rec, size * 2);
	}

	// Records: 0 the system save, 1 to 5 the game slots 0 to 4 (3 the quick save), 6 the points. A slot keeps scr_hensu
	// (low byte first) then scr_flg. The play time goes to scr_hensu[280..283], where get_game_time reads it, and counts
	// on from now.
	private void game_save(GameLib app, long gameTime, int slot)
	{
		sint_set2(app, app.scr_hensu, 280, 281, 282, 283, gameTime);
		app.startGameTime = currentTimeMillis();
		int hsize = app.scr_hensu.Length * 2;
		sbyte[] rec = new sbyte[hsize + app.scr_flg.Length];
		data_move_short2byte(rec, app.scr_hensu, 0, 0, app.scr_hensu.Length);
		data_move_byte2byte(rec, app.scr_flg, hsize, 0, app.scr_flg.Length);
		setRecord(app, slot + 1, rec, rec.Length);
	}

	private void menu_setting_init(GameLib app)
	{
		throw new NotImplementedException();
	}

	// Asks the platform to back up the save data now; there is no such service here.
	private void requestNotifySaveNow(GameLib app, bool a1)
	{
	}

	private void save_all_item_draw(GameLib app)
	{
		throw new NotImplementedException();
	}

	// Fills sav_tmp_dat and sav_tmp_dat_name from the five slots for the save menu. Per party place k (0..5): [k] the
	// character (-1 none, and all -1 for an empty slot), then what ply_stat_one_draw reads in mode 10, taken from the
	// slot's scr_hensu as its other modes take them from the live one; names of characters 0..3 from the slot's scr_flg.
	private void save_item_make(GameLib app)
	{
		int hsize = app.scr_hensu.Length * 2;
		sbyte[] rec = new sbyte[hsize + app.scr_flg.Length];
		short[] hensu = new short[app.scr_hensu.Length];
		for (int i = 0; i < 5; i++) {
			short[] dat = app.sav_tmp_dat[i];
			Array.Clear(dat, 0, dat.Length);
			bool saved = data_idx_load(app, rec, i + 1, rec.Length) > 0;
			if (saved) {
				data_move_byte2short(hensu, rec, 0, 0, hensu.Length);
			}
			for (int k = 0; k < 6; k++) {
				int c = saved ? hensu[269 + k] : -1;
				dat[k] = (short)c;
				app.sav_tmp_dat_name[i][k] = string.Empty;
				if (c < 0) {
					continue;
				}
				dat[KEY_DIR_2 + k] = hensu[738 + c];
				sint_set2(app, dat, KEY_DIR_10 + k, 89 + k, sint_get2(app, hensu, 394 + c, 1115 + c));
				dat[KEY_DIR_18 + k] = hensu[410 + c];
				dat[KEY_DIR_26 + k] = hensu[1040 + c];
				sint_set2(app, dat, KEY_DIR_SHARP + k, 97 + k, sint_get2(app, hensu, 402 + c, 1123 + c) + sint_get2(app, hensu, 546 + c, 1131 + c) + sint_get2(app, hensu, 722 + c, 1139 + c));
				dat[KEY_DIR_MAX + k] = (short)(hensu[418 + c] + hensu[554 + c] + hensu[730 + c]);
				dat[105 + k] = hensu[800 + c];
				dat[113 + k] = hensu[792 + c];
				if (c < 4) {
					byte[] u8n = new byte[(int)rec[hsize + 1512 + c * 20]];
					Buffer.BlockCopy(rec, hsize + 1512 + c * 20 + 1, u8n, 0, u8n.Length);
					app.sav_tmp_dat_name[i][k] = System.Text.Encoding.UTF8.GetString(u8n);
				}
				else {
					app.sav_tmp_dat_name[i][k] = get_chr_name(app, c);
				}
			}
		}
	}

	private void snd_on_off_chk(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void txt_spd_chg(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void menu_option_draw(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void menu_option_ret(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void menu_save_ctrl(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void menu_save_draw(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void menu_save_ret(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void paint(GameLib app)
	{
		throw new NotImplementedException();
	}
}
