/*
 * Exposes per-character job, skill, item and equipment data to the uGUI menus, and runs the quest
 * menu. All character data lives in the shared short array app.scr_hensu, indexed as a base offset
 * plus the character number, or plus chr * 12 or chr * 32 for per-job and skill-bit blocks.
 * Japanese or English text is chosen on each call by gameSystem.japan. For the quest menu,
 * menu_memo_init registers ctrl, draw and ret handlers and fills the list through menu_quest_init.
 * menu_memo_ctrl switches between the two tabs and reruns menu_quest_init, while menu_quest_ctrl
 * moves the list cursor by flick, page touch and keys.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
public partial class gameSystem {

	// The weapon kind of each of the twelve jobs (3400 + chr * 12 + job), the bit (1, 2, 4, 8) GetItemIconID keys its
	// icons by: no file holds it, plainest form: the four kinds in turn.
	private sbyte[,] chr_soubi_job_tbl = { { 1 }, { 2 }, { 4 }, { 8 }, { 1 }, { 2 }, { 4 }, { 8 }, { 1 }, { 2 }, { 4 }, { 8 } };

	// Each job's passive skill times 3 (AddPassiveSkill adds the rank's tier 0..2 to a third of it): no file holds it,
	// plainest form: three skills of skill_data_tbl's kind 13 (column 2), the first of the passive kinds whose column 7
	// get_skill_per_up adds, which no list offers for use (battle lists take kinds below 12, the field's 10 and 12), so
	// none is a learned skill (Normal Attack .. Escape are kind 12): the five runs of three (24, 32, 35, 64, 67) in turn.
	private short[] job_passive_skill_tbl = { 72, 96, 105, 192, 201, 72, 96, 105, 192, 201, 72, 96 };


	// Job names, one for each rank of the twelve jobs: no file holds them, plainest form: empty text; no name is made up.
	private string[] job_str_tbl = name_rows(36, new string[0]);

	// The stats each item from 100 on (to 499, the item tables' last) raises, by position: no file holds them, plainest
	// form: none.
	private short[][] equ_up_stat_tbl = Enumerable.Repeat(new short[0], 400).ToArray();



	// Skills whose text is centred: no file names one, plainest form: none.
	public static readonly int[] CenterTextSkillID = new int[0];










	/// <summary>
	/// The clamp runs on the stored short, so for values within short range the slot ends in
	/// 0..9999: -5 becomes 0 and 12000 becomes 9999. GetParam reads the same slot back as element
	/// 11.
	/// </summary>
	public void SetEnergy(gameSystem.GameLib app, int chr, int value)
	{
		app.scr_hensu[26403 + chr] = (short)value;
		if (app.scr_hensu[26403 + chr] < 0)
		{
			app.scr_hensu[26403 + chr] = 0;
		}
		if (app.scr_hensu[26403 + chr] > 9999)
		{
			app.scr_hensu[26403 + chr] = 9999;
		}
	}

	/// <summary>
	/// The array is filled at indices 0..12, so the length constant must be at least 13. Element 0
	/// is the stored value plus one. Element 12 comes from sint_get, which uses two slots per
	/// character at 746 + chr * 2.
	/// </summary>
	public int[] GetParam(gameSystem.GameLib app, int chr)
	{
		int[] array = new int[gameSystem.KEY_DIR_SC_DN];
		array[0] = (int)app.scr_hensu[738 + chr] + 1;
		array[1] = this.chr_para_get(app, chr, 6);
		array[2] = this.chr_para_get(app, chr, 8);
		array[3] = this.chr_para_get(app, chr, 7);
		array[4] = this.chr_para_get(app, chr, 9);
		array[5] = this.get_equ_wep_atk(app, chr, 0);
		// Element 6 sums four per-character slots. When the slot at 522 + chr (GetEquipIndex type
		// 1) holds an item id of 220 or more, it also adds that item's amr_def_tbl entry at id -
		// 220. Lower ids, including -1, add nothing.
		array[6] = (int)app.scr_hensu[490 + chr] + (int)app.scr_hensu[570 + chr] + (int)app.scr_hensu[944 + chr] + (int)app.scr_hensu[976 + chr] + ((app.scr_hensu[522 + chr] < 220) ? 0 : ((int)this.amr_def_tbl[(int)(app.scr_hensu[522 + chr] - 220)]));
		array[7] = this.chr_para_get(app, chr, 2);
		array[8] = this.chr_para_get(app, chr, 3);
		array[9] = (int)app.scr_hensu[506 + chr] + (int)app.scr_hensu[578 + chr] + (int)app.scr_hensu[952 + chr];
		array[10] = (int)app.scr_hensu[498 + chr] + (int)app.scr_hensu[586 + chr] + (int)app.scr_hensu[960 + chr];
		array[11] = (int)app.scr_hensu[26403 + chr];
		array[12] = this.sint_get(app, app.scr_hensu, 746 + chr * 2);
		return array;
	}

	public string GetName(gameSystem.GameLib app, int id)
	{
		return this.get_chr_name(app, id);
	}

	public string GetJobName(gameSystem.GameLib app, int chr)
	{
		// Slot 3394 + chr holds the current job, and GetJobLevel(app, chr) reads that job's level,
		// so both arguments come from the same job.
		return this.GetJobName((int)this.GetJobLevel(app, chr), (int)app.scr_hensu[3394 + chr]);
	}

	public bool JobFlag(gameSystem.GameLib app, int chr, int id)
	{
		// Tests bit id of the character's job-flag short; for example, id 3 tests mask 8.
		return (app.scr_hensu[3390 + chr] & 1 << id) != 0;
	}

	public int GetPassiveSkillID(int id)
	{
		return (int)this.job_passive_skill_tbl[id];
	}

	/// <summary>
	/// The name index is job * 3 plus a tier of lv / 5 capped at 2. For example, lv 7 with job 4
	/// gives 12 + 1 = 13, and lv 15 or more still gives tier 2. Job must be at most 11 to stay
	/// within the 36 names.
	/// </summary>
	public string GetJobName(int lv, int job)
	{
		int num = job * 3;
		int num2 = lv / 5;
		if (num2 >= 3)
		{
			num2 = 2;
		}
		num += num2;
		return this.job_str_tbl[num];
	}

	/// <summary>
	/// Each stat delta is applied through stat_add_set under codes 2..5, 0 and 1. MaxHP is then
	/// also added to the value at slots 394 + ID / 1115 + ID, and MaxMP through add_chr_sp.
	/// </summary>
	public void AddCharaParam(gameSystem.GameLib app, uGUI.CharaStatus c)
	{
		this.stat_add_set(app, c.ID, 2, c.STR, 1);
		this.stat_add_set(app, c.ID, 3, c.VIT, 1);
		this.stat_add_set(app, c.ID, 4, c.MND, 1);
		this.stat_add_set(app, c.ID, 5, c.SPD, 1);
		this.stat_add_set(app, c.ID, 0, c.MaxHP, 1);
		this.stat_add_set(app, c.ID, 1, c.MaxMP, 1);
		this.sint_add2(app, app.scr_hensu, 394 + c.ID, 1115 + c.ID, c.MaxHP);
		this.add_chr_sp(app, c.ID, c.MaxMP);
	}

	/// <summary>
	/// Job levels form a block of 12 shorts per character from 3400; chr 2 with job 5 reads slot
	/// 3400 + 24 + 5 = 3429.
	/// </summary>
	public short GetJobLevel(gameSystem.GameLib app, int chr, int job)
	{
		return app.scr_hensu[3400 + chr * 12 + job];
	}

	public short GetJobLevel(gameSystem.GameLib app, int chr)
	{
		return app.scr_hensu[3400 + chr * 12 + (int)app.scr_hensu[3394 + chr]];
	}

	/// <summary>
	/// The rank is 1 below level 5, 2 for levels 5..9, and 3 from level 10, which matches the three
	/// name tiers GetJobName picks by lv / 5.
	/// </summary>
	public short GetJobRank(gameSystem.GameLib app, int chr, int job)
	{
		short jobLevel = this.GetJobLevel(app, chr, job);
		if (jobLevel >= 10)
		{
			return 3;
		}
		if (jobLevel >= 5)
		{
			return 2;
		}
		return 1;
	}

	public void SetJobLevel(gameSystem.GameLib app, int chr, int job, int value)
	{
		app.scr_hensu[3400 + chr * 12 + job] = (short)value;
	}

	/// <summary>
	/// The level must be stored first, because AddPassiveSkill reads it back to choose the skill
	/// tier before job_lv_master_chk runs.
	/// </summary>
	public void AddJobLevel(gameSystem.GameLib app, int chr, int job, int value)
	{
		app.scr_hensu[3400 + chr * 12 + job] += (short)value;
		this.AddPassiveSkill(app, chr, job);
		this.job_lv_master_chk(app, chr, job);
	}

	public void AddPassiveSkill(gameSystem.GameLib app, int chr, int job)
	{
		int jobLevel = (int)this.GetJobLevel(app, chr, job);
		// Takes a third of the table value and adds tier 0, 1 or 2; for example, job 1 (96) at
		// level 6 gives 32 + 1 = 33.
		int skill = (int)(this.job_passive_skill_tbl[job] / 3 + (short)((jobLevel >= 10) ? 2 : ((jobLevel < 5) ? 0 : 1)));
		this.SetSkill(app, skill, chr);
	}

	public int GetSKillIconID(int skill)
	{
		// Subtracting 447 makes the pattern number relative, so pattern 448 becomes 1.
		return this.get_skill_icon(skill) - 447;
	}

	public int GetItemIconID(int item)
	{
		return this.get_item_icon(item) - 447;
	}

	/// <summary>
	/// Type 0 picks one of four patterns by chr, so chr above 3 throws. Types 1, 3 and 4 give fixed
	/// ids, and any other type gives -1.
	/// </summary>
	public int GetItemIconID(int chr, int type)
	{
		switch (type)
		{
		case 0:
		{
			int[] array = new int[]
			{
				448,
				488,
				489,
				490
			};
			return array[chr] - 447;
		}
		case 1:
			return 2;
		case 3:
		case 4:
			return 3;
		}
		return -1;
	}

	/// <summary>
	/// Unlike the overload above, type 2 maps to 3, type 4 falls to the default 1, and no type
	/// gives -1.
	/// </summary>
	public int GetItemIconID(gameSystem.GameLib app, int chr, int type)
	{
		switch (type)
		{
		case 0:
		{
			short index = app.scr_hensu[3394 + chr];
			Dictionary<int, int> iconTable = new Dictionary<int, int>();
			iconTable.Add(1, 448);
			iconTable.Add(2, 489);
			iconTable.Add(4, 490);
			iconTable.Add(8, 488);
			Dictionary<int, int> dictionary = iconTable;
			// The current job's row gives its kind bit, which selects the pattern. For example,
			// kind 4 gives 490 - 447 = 43, and a kind other than 1, 2, 4 or 8 throws
			// KeyNotFoundException.
			return dictionary[(int)this.chr_soubi_job_tbl[(int)index, 0]] - 447;
		}
		case 1:
			return 2;
		case 2:
		case 3:
			return 3;
		default:
			return 1;
		}
	}

	public string GetSkillName(int skill)
	{
		if (gameSystem.japan)
		{
			if (skill < 0 || skill >= gameSystem.skill_name_tbl.Length)
			{
				return string.Empty;
			}
			return gameSystem.skill_name_tbl[skill];
		}
		else
		{
			if (skill < 0 || skill >= gameSystem.e_skill_name_tbl.Length)
			{
				return string.Empty;
			}
			return gameSystem.e_skill_name_tbl[skill];
		}
	}

	public string GetSkillText(int skill)
	{
		return this.GetSkillText(-1, skill);
	}

	/// <summary>
	/// Reads the global work area rather than a passed one, converts chr to its line-up index, and
	/// passes skill column 0 with level 0.
	/// </summary>
	public int GetSkillMP(int chr, int skill)
	{
		gameSystem.GameLib gameLibWork = Glb.Wk.game_system.gameLibWork;
		return ace_shouhi_sp_get(gameLibWork, btl_narabi_idx_get(gameLibWork, chr), (int)this.skill_data_tbl[skill][0], skill, 0);
	}

	public int GetSkillMP(int chr, int level, int skill)
	{
		gameSystem.GameLib gameLibWork = Glb.Wk.game_system.gameLibWork;
		return ace_shouhi_sp_get(gameLibWork, btl_narabi_idx_get(gameLibWork, chr), (int)this.skill_data_tbl[skill][0], skill, level);
	}

	public string GetSkillText(int chr, int skill)
	{
		if (gameSystem.japan)
		{
			// The table holds two lines per skill, so the bound is half its length; skill 5 uses
			// entries 10 and 11. Each line is passed through skl_setumei_chk2 with chr, which is
			// -1 when called from the single-argument overload.
			if (skill < 0 || skill >= gameSystem.skill_setumei_tbl.Length / 2)
			{
				return string.Empty;
			}
			return string.Format("{0}\n{1}", this.skl_setumei_chk2(this.gameLibWork, chr, gameSystem.skill_setumei_tbl[skill << 1], skill), this.skl_setumei_chk2(this.gameLibWork, chr, gameSystem.skill_setumei_tbl[(skill << 1) + 1], skill));
		}
		else
		{
			if (skill < 0 || skill >= gameSystem.e_skill_setumei_tbl.Length / 2)
			{
				return string.Empty;
			}
			return string.Format("{0}\n{1}", this.skl_setumei_chk2(this.gameLibWork, chr, gameSystem.e_skill_setumei_tbl[skill << 1], skill), this.skl_setumei_chk2(this.gameLibWork, chr, gameSystem.e_skill_setumei_tbl[(skill << 1) + 1], skill));
		}
	}

	public bool IsCenterTextSkill(int skill)
	{
		// CenterTextSkillID is a readonly empty array, so this returns false for every skill.
		return Enumerable.Contains<int>(gameSystem.CenterTextSkillID, skill);
	}

	public int GetSkillLevel(gameSystem.GameLib app, int chr, int id)
	{
		// Each skill has three bits at id * 3 + 1, + 2 and + 3 in the character's 32-short block
		// from 3229 + chr * 32. The highest set bit wins, so id 4 checks bits 15, 14 and 13 in
		// that order.
		if (this.sint_bit_get(app, app.scr_hensu, 3229 + chr * 32, 32, id * 3 + 2 + 1) == 1)
		{
			return 3;
		}
		if (this.sint_bit_get(app, app.scr_hensu, 3229 + chr * 32, 32, id * 3 + 1 + 1) == 1)
		{
			return 2;
		}
		if (this.sint_bit_get(app, app.scr_hensu, 3229 + chr * 32, 32, id * 3 + 1) == 1)
		{
			return 1;
		}
		return 0;
	}

	public void SetSkill(int chr, int skill)
	{
		gameSystem.GameLib gameLibWork = Glb.Wk.game_system.gameLibWork;
		// Skills of kind 10, 11 or 19 are raised a step through the ranked SetSkill. Any other
		// skill only gets its single bit skill + 1 set. The ranked overload takes the skill before
		// the character.
		if (this.IsSupportSkill(skill))
		{
			this.SetSkill(gameLibWork, skill, chr);
		}
		else
		{
			this.sint_bit_set(gameLibWork, gameLibWork.scr_hensu, 3229 + chr * 32, 32, skill + 1, 1);
		}
	}

	public bool IsSupportSkill(int skill)
	{
		return this.skill_data_tbl[skill][2] == 11 || this.skill_data_tbl[skill][2] == 19 || this.skill_data_tbl[skill][2] == 10;
	}

	public void SetSkill(gameSystem.GameLib app, int id, int chr)
	{
		// Moves the skill one step up by shifting its set bit. Level 0 sets bit id + 1, and level
		// 1 clears id + 1 and sets id + 2. Level 2 clears id + 2 and sets id + 3, and level 3 or
		// more changes nothing.
		switch (this.GetSkillLevel(chr, id))
		{
		case 0:
			this.sint_bit_set(app, app.scr_hensu, 3229 + chr * 32, 32, id + 1, 1);
			return;
		case 1:
			this.sint_bit_set(app, app.scr_hensu, 3229 + chr * 32, 32, id + 1, 0);
			this.sint_bit_set(app, app.scr_hensu, 3229 + chr * 32, 32, id + 1 + 1, 1);
			return;
		case 2:
			this.sint_bit_set(app, app.scr_hensu, 3229 + chr * 32, 32, id + 1 + 1, 0);
			this.sint_bit_set(app, app.scr_hensu, 3229 + chr * 32, 32, id + 2 + 1, 1);
			return;
		default:
			return;
		}
	}

	public int GetItemNum(gameSystem.GameLib app, int index)
	{
		return this.get_have_item_num(app, index, 1, 0);
	}

	/// <summary>
	/// Weapon and armour values are indexed from item 100 and item 220, so the index must fall
	/// inside the chosen table. Type 5 returns skill column 0, the same value GetSkillMP passes on,
	/// and any other type gives -1.
	/// </summary>
	public int GetItemParam(int index, int type)
	{
		switch (type)
		{
		case 0:
			return (int)this.wep_str_tbl[index - 100];
		case 1:
			return (int)this.amr_def_tbl[index - 220];
		}
		if (type == 5)
		{
			return (int)this.skill_data_tbl[index][0];
		}
		return -1;
	}

	public IEnumerable<int> GetItemIcon(int Index, int type)
	{
		int num = Index - 100;
		// Yields the positions of the positive entries in the item's row; for example, row {0, 3,
		// -1, 2} yields 1 and 3. Index must be 100 or more, and the query runs only when
		// enumerated.
		IEnumerable<int> statIndices = this.equ_up_stat_tbl[num].Select((short x, int index) => (x <= 0) ? -1 : index);
		IEnumerable<int> result = statIndices.Where((int x) => x >= 0);
		return result;
	}

	/// <summary>
	/// Types 0..3 map to slots 514, 522, 530 and 466, the same order GetEquipName uses. Any other
	/// type gives -1.
	/// </summary>
	public int GetEquipIndex(gameSystem.GameLib app, int chr, int type)
	{
		int result = -1;
		switch (type)
		{
		case 0:
			result = (int)app.scr_hensu[514 + chr];
			break;
		case 1:
			result = (int)app.scr_hensu[522 + chr];
			break;
		case 2:
			result = (int)app.scr_hensu[530 + chr];
			break;
		case 3:
			result = (int)app.scr_hensu[466 + chr];
			break;
		}
		return result;
	}

	public string GetItemText(int index)
	{
		if (gameSystem.japan)
		{
			// 9999 is the list entry for removing equipment, and is checked before the
			// negative-index test.
			if (index == 9999)
			{
				return "装備を外します";
			}
		}
		else if (index == 9999)
		{
			return "Remove Equipment";
		}
		if (index < 0)
		{
			return string.Empty;
		}
		if (gameSystem.japan)
		{
			// Like skill text, each item has two description lines, at 2 * index and 2 * index +
			// 1.
			return gameSystem.item_setumei_tbl[index << 1] + "\n" + gameSystem.item_setumei_tbl[(index << 1) + 1];
		}
		return gameSystem.e_item_setumei_tbl[index << 1] + "\n" + gameSystem.e_item_setumei_tbl[(index << 1) + 1];
	}

	public string GetItemName(int index)
	{
		if (gameSystem.japan)
		{
			if (index < 0 || index >= gameSystem.item_nam_tbl.Length)
			{
				return string.Empty;
			}
		}
		else if (index < 0 || index >= gameSystem.e_item_nam_tbl.Length)
		{
			return string.Empty;
		}
		if (gameSystem.japan)
		{
			return gameSystem.item_nam_tbl[index];
		}
		return gameSystem.e_item_nam_tbl[index];
	}

	public void SetEquip(gameSystem.GameLib app, int chr, int mode, int id)
	{
		// Menu modes 2 and 3 become 3 and 4, the same mapping GetItemList passes to
		// soubi_list_set. Other modes pass through unchanged.
		switch (mode)
		{
		case 0:
			mode = 0;
			break;
		case 1:
			mode = 1;
			break;
		case 2:
			mode = 3;
			break;
		case 3:
			mode = 4;
			break;
		}
		this.item_soubi(app, mode, id, chr, -1, 0);
	}

	public IEnumerable<short> GetItemList(gameSystem.GameLib app, int chr, int mode)
	{
		switch (mode)
		{
		case 0:
			this.soubi_list_set(app, chr, 0);
			break;
		case 1:
			this.soubi_list_set(app, chr, 1);
			break;
		case 2:
			this.soubi_list_set(app, chr, 3);
			break;
		case 3:
			this.soubi_list_set(app, chr, 4);
			break;
		case 5:
			this.use_skill_list_set(app, 0, chr, 17);
			break;
		}
		// Take is deferred, so the returned sequence reads have_item_list and have_item_list_max
		// when enumerated, not when this returns. For modes not listed, the list is left as it
		// was.
		return app.have_item_list.Take((int)app.have_item_list_max);
	}

	private void menu_soubi_init(gameSystem.GameLib app)
	{
		this.menu_flick_init(app);
		uGUI.uGUIObject.Create<uGUI.uGUIMenu>(PrefabData.uGUIMenu);
		// One CharaStatus is built per party member, taking character ids from slots 269 + x for x
		// below player_num_get.
		uGUI.uGUIMenu.Chara = (from x in Enumerable.Range(0, this.player_num_get(app))
		select new uGUI.CharaStatus((int)app.scr_hensu[269 + x])).ToList<uGUI.CharaStatus>();
		// Key mode is on when system save byte 31 is 0; the memo menu tests the same byte for key
		// handling.
		uGUI.uGUIMenu.KeyMode = (app.sys_save[31] == 0);
		uGUI.uGUIMenu.ChangeMenu(uGUI.MenuID.Soubi_TOP);
		this.add_menu(new gameSystem.Delegate(this.menu_uGUIMenu_ctrl), new gameSystem.Delegate(this.menu_uGUIMenu_draw), new gameSystem.Delegate(this.menu_uGUIMenu_ret));
	}

	public void SaikyouSoubi(gameSystem.GameLib app, short chr)
	{
		this.saikyou_soubi_set(app, chr, 0);
	}

	public void SaikyouSoubi(gameSystem.GameLib app, short[] chr)
	{
		for (int i = 0; i < chr.Length; i++)
		{
			this.saikyou_soubi_set(app, chr[i], 0);
		}
	}

	public string[] GetEquipName(gameSystem.GameLib app, int chr)
	{
		if (gameSystem.japan)
		{
			return new string[]
			{
				(app.scr_hensu[514 + chr] != -1) ? gameSystem.item_nam_tbl[(int)app.scr_hensu[514 + chr]] : "装備なし",
				(app.scr_hensu[522 + chr] != -1) ? gameSystem.item_nam_tbl[(int)app.scr_hensu[522 + chr]] : "装備なし",
				(app.scr_hensu[530 + chr] != -1) ? gameSystem.item_nam_tbl[(int)app.scr_hensu[530 + chr]] : "装備なし",
				(app.scr_hensu[466 + chr] != -1) ? gameSystem.item_nam_tbl[(int)app.scr_hensu[466 + chr]] : "装備なし"
			};
		}
		return new string[]
		{
			(app.scr_hensu[514 + chr] != -1) ? gameSystem.e_item_nam_tbl[(int)app.scr_hensu[514 + chr]] : "No equipment",
			(app.scr_hensu[522 + chr] != -1) ? gameSystem.e_item_nam_tbl[(int)app.scr_hensu[522 + chr]] : "No equipment",
			(app.scr_hensu[530 + chr] != -1) ? gameSystem.e_item_nam_tbl[(int)app.scr_hensu[530 + chr]] : "No equipment",
			(app.scr_hensu[466 + chr] != -1) ? gameSystem.e_item_nam_tbl[(int)app.scr_hensu[466 + chr]] : "No equipment"
		};
	}

	private void menu_memo_init(gameSystem.GameLib app)
	{
		app.sftKeyChg = 3;
		app.selSys = 0;
		app.selOpt = 0;
		// selOptSta 1 starts control in the quest list, and selOptSta 0 hands input to the tab
		// row. selOpt 0 with selSys 0 makes menu_quest_init open the main quests.
		app.selOptSta = 1;
		this.sel_ctrl_init(app, 1, app.selOpt, 2);
		if (gameSystem.japan)
		{
			app.menu_title = "クエスト";
		}
		else
		{
			app.menu_title = "Quests";
		}
		this.menu_quest_init(app);
		this.add_menu(new gameSystem.Delegate(this.menu_memo_ctrl), new gameSystem.Delegate(this.menu_memo_draw), new gameSystem.Delegate(this.menu_memo_ret));
	}

	private void menu_memo_ctrl(gameSystem.GameLib app)
	{
		int num = 0;
		int prevSelOpt = app.selOpt;
		// A direct tab pick happens when none of mask 1225 is held and a bit of mask 98304 was
		// pressed. get_sc_key_idx minus one becomes the tab, and num forces the tab-change path
		// below.
		if ((app.joyCnt & 1225L) == 0L && (app.joyTrg & 98304L) != 0L)
		{
			int sc_key_idx = get_sc_key_idx(app.joyTrg & 98304L);
			int num2 = sc_key_idx - 1;
			if (num2 != app.selOpt)
			{
				app.selOpt = num2;
				this.sel_ctrl_sub_init(app, 1, app.selOpt, 2, 1, 1);
				num = 1;
			}
		}
		if (app.selOptSta == 0 || num != 0)
		{
			// Key 1024 or a direct pick returns focus to the list; otherwise sel_ctrl moves the
			// tab selection.
			if ((app.joyTrg & 1024L) != 0L || num != 0)
			{
				app.selOptSta = 1;
			}
			else if (num == 0)
			{
				app.selOpt = this.sel_ctrl(app);
			}
			// After a tab change, selSys takes the tab and the matching init refills the list from
			// it. The table has two entries, so selSys must be 0 or 1.
			if (prevSelOpt != app.selOpt)
			{
				this.snd_req_sub(app, 25, 1);
				app.selSys = app.selOpt;
				gameSystem.Delegate[] initTable = new gameSystem.Delegate[]
				{
					new gameSystem.Delegate(this.menu_quest_init),
					new gameSystem.Delegate(this.menu_quest_init)
				};
				initTable[(int)app.selSys].Invoke(app);
				return;
			}
		}
		else
		{
			this.menu_quest_ctrl(app);
		}
	}

	private void menu_memo_draw(gameSystem.GameLib app)
	{
		int num2 = 276;
		int[] array = new int[]
		{
			461,
			463
		};
		string[] array2 = new string[]
		{
			"メイン",
			"サブ"
		};
		string[] array3 = new string[]
		{
			"Main ",
			"Sub"
		};
		this.setFont(0, 18);
		// Unselected tabs are drawn first, at x = 206 + i * 116 and y = 218, so tab 1 sits at x
		// 322. Each one registers a touch area for key 15 + i.
		for (int i = 0; i < 2; i++)
		{
			if (i != app.selOpt)
			{
				int num3 = 206 + i * 116;
				int num4 = num2 - 58;
				this.__setColor(app, 16777215);
				int num5 = 0;
				int num6 = 1024;
				int num7 = 100;
				if (i == app.selOpt && app.sys_save[31] != 0)
				{
					num5 = 0;
					num6 |= 16384;
					this.__setColor(app, 16776960);
				}
				this.window_draw(app, num3, num4, 112, 72, num6, num5, num7);
				this.draw_ptn(app, array[i], num3 + 32, num4 - 1);
				if (gameSystem.japan)
				{
					this.drawString_sub(app, array2[i], num3 + 56, num4 + 36, 9);
				}
				else
				{
					this.drawString_sub(app, array3[i], num3 + 56, num4 + 36, 9);
				}
				this.sys_key_req(15 + i, num3, num4, 112, 72, 1, 2);
			}
		}
		this.setFont(0, 24);
		// The quest list is drawn before the selected tab, so the highlighted tab is painted on
		// top.
		this.menu_quest_draw(app);
		int num8 = 206 + app.selOpt * 116;
		int num9 = num2 - 58;
		this.__setColor(app, 16776960);
		int num10 = this.icade_col_par_get();
		this.window_draw(app, num8, num9, 112, 72, 16896, 0, 100);
		this.draw_ptn_sub2(app, array[app.selOpt], num8 + 32, num9 - 1, 100, 100, 0, 100, num10, 0, 0, 0, 0, 0, 0);
		this.setFont(0, 18);
		if (gameSystem.japan)
		{
			this.drawString_sub(app, array2[app.selOpt], num8 + 56, num9 + 36, 9);
		}
		else
		{
			this.drawString_sub(app, array3[app.selOpt], num8 + 56, num9 + 36, 9);
		}
		this.setFont(0, 24);
	}

	private void menu_memo_ret(gameSystem.GameLib app)
	{
		// Without back-key handling or outside key mode, back always leaves the menu. Otherwise,
		// back from the list moves focus to the tab row, and a second back leaves the menu.
		if (gameSystem.backKeyOnFlg == 0 || app.sys_save[31] == 0)
		{
			app.selOptSta = 0;
		}
		if (app.selOptSta == 0)
		{
			// Restores the main menu selection at selMnu before this menu is removed.
			this.sel_ctrl_sub_init(app, 2, (int)app.selMnu, 12, 4, 1);
			app.sub_cock_draw_cancel_flg = 0;
			app.genCnt = 0;
			if (gameSystem.japan)
			{
				app.menu_title = "メニュー";
			}
			else
			{
				app.menu_title = "Menu";
			}
			this.kill_menu();
			return;
		}
		this.menu_quest_ret(app);
		app.selOptSta = 0;
	}

	private void menu_quest_init(gameSystem.GameLib app)
	{
		app.show_quest = (sbyte)app.selSys;
		app.sftKeyChg = 3;
		app.sftKeyChg2 = 0;
		app.selCurPos = -1;
		// Both branches fill the list and take the top quest as itemIdx, clamping a negative
		// result to 0. itemIdxSta becomes the last entry when itemIdx is at or past it, and
		// itemIdx itself when that is 1 or more. For example, with 5 entries, a top of 4 gives
		// itemIdxSta 4, and a top of 2 gives 2.
		if (app.show_quest == 0)
		{
			app.itemIdx = 0;
			app.itemIdxSta = 0;
			app.have_item_list_max = 0;
			this.set_quest_list(app, (int)app.selSys);
			app.itemIdx = this.get_top_quest_no(app);
			if (app.itemIdx < 0)
			{
				app.itemIdx = 0;
			}
			else if (app.have_item_list_max > 1 && app.itemIdx >= app.have_item_list_max - 1)
			{
				app.itemIdxSta = app.have_item_list_max - 1;
			}
			else if (app.itemIdx >= 1)
			{
				app.itemIdxSta = app.itemIdx;
			}
		}
		else
		{
			this.set_quest_list(app, (int)app.selSys);
			app.itemIdxSta = 0;
			app.itemIdx = this.get_top_quest_no(app);
			if (app.itemIdx < 0)
			{
				app.itemIdx = 0;
			}
			else if (app.have_item_list_max > 1 && app.itemIdx >= app.have_item_list_max - 1)
			{
				app.itemIdxSta = app.have_item_list_max - 1;
			}
			else if (app.itemIdx >= 1)
			{
				app.itemIdxSta = app.itemIdx;
			}
		}
		app.genCnt = 0;
		if (gameSystem.japan)
		{
			app.menu_title = "メインクエスト";
		}
		else
		{
			app.menu_title = "Main Quests";
		}
		if (app.show_quest == 1)
		{
			// genCnt counts sub-quest entries that are 9000 or more, or whose flag 400 + id is 1.
			// menu_quest_ctrl allows the confirm jump only when this count is at least 1.
			for (int i = 0; i < app.have_item_list_max; i++)
			{
				if (app.have_item_list[i] >= 9000 || app.scr_flg[400 + app.have_item_list[i]] == 1)
				{
					app.genCnt++;
				}
			}
			if (gameSystem.japan)
			{
				app.menu_title = "サブクエスト";
			}
			else
			{
				app.menu_title = "Sub-Quests";
			}
		}
		this.menu_flick_init(app);
		this.page_window_touch_init(app);
	}

	private void menu_quest_ctrl(gameSystem.GameLib app)
	{
		int num4;
		int num5;
		int num = 276;
		int num3 = 1;
		int num6 = (int)app.show_quest;
		// menu_flick_chk returns 0 when no flick is active, 2 to jump to the first entry, and 3 to
		// jump to the last.
		num4 = this.menu_flick_chk(app, app.itemIdxSta, app.have_item_list_max - 1);
		if (num4 == 0)
		{
			if (app.show_quest == 0)
			{
				// With one entry per page, the page count equals the list length. The main list
				// passes 10 and the sub list 5 to the page touch control and its jump.
				num4 = this.page_window_touch_ctrl(app, 320, num + 558, 24, 40, (app.have_item_list_max + num3 - 1) / num3, app.itemIdxSta / num3, 10);
			}
			else
			{
				num4 = this.page_window_touch_ctrl(app, 320, num + 558, 24, 40, (app.have_item_list_max + num3 - 1) / num3, app.itemIdxSta / num3, 5);
			}
			if (num4 > 0)
			{
				if (app.show_quest == 0)
				{
					this.page_window_touch_jump_set(app, num4 - 1, app.itemIdxSta, num3, 10);
				}
				else
				{
					this.page_window_touch_jump_set(app, num4 - 1, app.itemIdxSta, num3, 5);
				}
			}
		}
		else if (num4 == 2)
		{
			this.menu_flick_set(app, 0, app.itemIdxSta, 1, 1, 1);
		}
		else if (num4 == 3)
		{
			this.menu_flick_set(app, app.have_item_list_max - 1, app.itemIdxSta, 1, 1, 1);
		}
		if (num4 == 0)
		{
			int num7 = 0;
			if ((app.joyCnt & 1225L) == 0L && (app.joyTrg & 16384L) != 0L)
			{
				num7 = 1;
			}
			if ((app.joyTrg & 1024L) != 0L || Input_GetButtonDown(8) || num7 != 0)
			{
				// Confirm applies on the main list except at its last entry, and on the sub list
				// when genCnt is at least 1.
				if ((num6 == 0 && app.itemIdx != app.have_item_list_max - 1) || (num6 == 1 && (app.genCnt >= 2 || app.genCnt == 1)))
				{
					int num8 = this.get_quest_no_end_num(app, 0, app.itemIdx, 1);
					if (num8 >= 0)
					{
						this.snd_req_sub(app, 25, 1);
						int itemIdx = app.itemIdx;
						int itemIdxSta = app.itemIdxSta;
						// The new itemIdxSta is computed only to set the flick jump target with a
						// backward scroll. itemIdx and itemIdxSta are then restored, so the move
						// happens through menu_flick_ctrl's animation.
						app.itemIdx = num8;
						if (app.have_item_list_max > 1)
						{
							if (app.itemIdx > app.itemIdxSta)
							{
								app.itemIdxSta = app.itemIdx;
							}
							else if (app.itemIdx < app.itemIdxSta)
							{
								if (app.itemIdx < 1)
								{
									app.itemIdxSta = 0;
								}
								else
								{
									app.itemIdxSta = app.itemIdx;
								}
							}
						}
						app.menu_flick_jump_idx = app.itemIdxSta;
						app.menu_pos_add_x = 0;
						app.menu_pos_spd_x = -1;
						app.itemIdx = itemIdx;
						app.itemIdxSta = itemIdxSta;
					}
				}
			}
			else if (app.have_item_list_max > 1)
			{
				// Mask 128 held or 4096 pressed moves back a step, wrapping to the last entry when
				// already at 0. Mask 64 or 8192 moves forward, wrapping to the first.
				if ((app.joyCnt & 128L) != 0L || (app.joyTrg & 4096L) != 0L)
				{
					this.snd_req_sub(app, 24, 1);
					if (app.itemIdx > 0)
					{
						app.menu_pos_add_x = 0;
						app.menu_pos_spd_x = 1;
					}
					else
					{
						this.menu_flick_set(app, app.have_item_list_max - 1, app.itemIdxSta, 1, 1, 1);
					}
				}
				else if ((app.joyCnt & 64L) != 0L || (app.joyTrg & 8192L) != 0L)
				{
					this.snd_req_sub(app, 24, 1);
					if (app.itemIdx < app.have_item_list_max - 1)
					{
						app.menu_pos_add_x = 0;
						app.menu_pos_spd_x = -1;
					}
					else
					{
						this.menu_flick_set(app, 0, app.itemIdxSta, 1, 1, 1);
					}
				}
			}
		}
		num5 = this.menu_flick_ctrl(app, ref app.itemIdxSta, 1);
		if (num5 != 0)
		{
			// When the flick finishes, a pending jump index wins and is cleared to -1. Otherwise
			// itemIdx follows the scrolled itemIdxSta.
			if (app.menu_flick_jump_idx >= 0)
			{
				app.itemIdx = (app.itemIdxSta = app.menu_flick_jump_idx);
				app.menu_flick_jump_idx = -1;
				return;
			}
			app.itemIdx = app.itemIdxSta;
		}
	}
}
