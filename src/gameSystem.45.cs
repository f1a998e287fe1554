/*
 * Bridges the uGUI screens to the game state in Glb.Wk.game_system.gameLibWork. Each public method
 * fetches that work object, then reads or writes its scr_hensu array at fixed offsets or calls
 * this class's equipment, item and skill routines. Board data lives in nine blocks of 2178 values
 * from offset 6000, addressed by chr + 4*id, and is turned into uGUI.Board objects made of
 * four-value nodes. Skill levels sit in a 200-slot row per character from 25603, and GP at 26403 +
 * chr. Reborn stones are items 127..163, described by parallel tables indexed by item id minus
 * 127.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Object = UnityEngine.Object;

public partial class gameSystem
{
	/// <summary>
	/// Equips character chr through saikyou_soubi_set with a last argument of 0; AllEquip passes it
	/// the character number stored for each party slot.
	/// </summary>
	public void AutoEquip(int chr)
	{
		var app = Glb.Wk.game_system.gameLibWork;
		saikyou_soubi_set(app, chr, 0);
	}

	public void AllEquip()
	{
		var app = Glb.Wk.game_system.gameLibWork;
		// Walks party slots 0..player_max-1 and reads the character held in slot i from
		// scr_hensu[269 + i], so the slot index and the character number can differ.
		for (int i = 0; i < app.player_max; ++i) 
		{
			AutoEquip(app.scr_hensu[269+i]);
		}
	}

	/// <summary>
	/// Builds one CharaStatus per party slot, passing the slot index i itself rather than the
	/// character number stored at scr_hensu[269 + i].
	/// </summary>
	public List<uGUI.CharaStatus> GetChara()
	{
		var app = Glb.Wk.game_system.gameLibWork;
		List<uGUI.CharaStatus> result = new List<uGUI.CharaStatus>();
		for (int i = 0; i < app.player_max; ++i) 
		{
			result.Add(new uGUI.CharaStatus(i));
		}
		return result;
	}

	public string GetCharaName(int chr)
	{
		var app = Glb.Wk.game_system.gameLibWork;
		return get_chr_name(app, chr); 
	}

	/// <summary>
	/// Returns true when scr_flg[86 + chr] is nonzero; the result is a flag, not a count.
	/// </summary>
	public bool GetBoardNum(int chr)
	{
		var app = Glb.Wk.game_system.gameLibWork;
		return app.scr_flg[86+chr] != 0; 
	}

	/// <summary>
	/// Copies data into board block chr + 4*id, each block 2178 values from offset 6000, the layout
	/// GetBoardData and GetBoardDataALL read. Example: chr 1, id 1 is block 5, starting at 6000 +
	/// 5*2178 = 16890. Values past index 2177 land in the next block.
	/// </summary>
	public void SetBoardData(int chr, int id, short[] data)
	{
		var app = Glb.Wk.game_system.gameLibWork;

		for (int i= 0; i < data.Length; ++i) {
			app.scr_hensu [6000 + (chr + 4*id) * 2178 + i] = data [i];
		}
	}

	/// <summary>
	/// Stat gains go to character value.ID, while the listed skills go to chr.
	/// </summary>
	public void SetCharaStatus(int chr, uGUI.CharaStatus value, int[] list)
	{
		var app = Glb.Wk.game_system.gameLibWork;

		// STR
		stat_add_set (app, value.ID, 2, value.STR, 1);
		// VIT
		stat_add_set (app, value.ID, 3, value.VIT, 1);
		// MND
		stat_add_set (app, value.ID, 4, value.MND, 1);
		// SPD
		stat_add_set (app, value.ID, 5, value.SPD, 1);
		// HP
		stat_add_set (app, value.ID, 0, value.MaxHP, 1);
		// MP
		stat_add_set (app, value.ID, 1, value.MaxMP, 1);
		// Adds MaxHP to the two-slot value at shp_0/mhp_0 + ID. The next step then sets that pair
		// to chr_para_get index 8 whenever index 8 is not above index 6.
		sint_add2 (app, app.scr_hensu, (394 /*shp_0*/ + value.ID), (1115 /*mhp_0*/ + value.ID), value.MaxHP);

		if (chr_para_get (app, value.ID, 8) <= chr_para_get (app, value.ID, 6)) {
			sint_set2 (app, app.scr_hensu, (394 /*shp_0*/ + value.ID), (1115 /*mhp_0*/ + value.ID), chr_para_get (app, value.ID, 8));
		}
		add_chr_sp (app, value.ID, value.MaxMP);

		// Each listed skill is learned through SetSkill, and its level slot at 25603 + chr*200 +
		// skill rises by one. For support skills the new level is copied into the next two slots,
		// the entries GetBoardSkillMP uses for levels 2 and 3. The base slot is then capped at
		// GetSkillLevelMax. A skill listed twice gains two levels.
		foreach (var skill in list) {
			SetSkill (chr, skill);
			app.scr_hensu [25603 + chr * 200 + skill]++;
			if (IsSupportSkill (skill)) {
				app.scr_hensu [25603 + chr * 200 + skill + 1] = app.scr_hensu [25603 + chr * 200 + skill];
				app.scr_hensu [25603 + chr * 200 + skill + 2] = app.scr_hensu [25603 + chr * 200 + skill];
			}
			if (app.scr_hensu [25603 + chr * 200 + skill] > GetSkillLevelMax(skill)) {
				app.scr_hensu [25603 + chr * 200 + skill] = (short)GetSkillLevelMax(skill);
			}
		}
	}

	/// <summary>
	/// Passes each item id to item_chk with a count argument of 1.
	/// </summary>
	public void SetItem(IEnumerable<int> list)
	{
		var app = Glb.Wk.game_system.gameLibWork;
		foreach (var item in list) 
		{
			item_chk(app, item, 1);
		}
	}

	/// <summary>
	/// Reads all nine boards at once: 19602 values from offset 6000, cut into blocks of 2178 and
	/// each block into four-value nodes. Boards come back in block order, block = chr + 4*id, and
	/// each gets SetCost after Init.
	/// </summary>
	public IEnumerable<uGUI.Board> GetBoardDataALL()
	{
		var app = Glb.Wk.game_system.gameLibWork;

		var chunks = app.scr_hensu.Skip(6000).Take(19602)
					.Chunk(2178)
					.Select(x => x.Chunk(4));
		var result = new List<uGUI.Board>();
		foreach (var nodes in chunks) {
			var board = new uGUI.Board ();
			board.Init(nodes.Select(i => new uGUI.Node(i)));
			board.SetCost();
			result.Add(board);
		}

		return result;
	}

	/// <summary>
	/// Builds one board from block chr + 4*id, the same block SetBoardData writes.
	/// </summary>
	public uGUI.Board GetBoardData(int chr, int id)
	{
		var app = Glb.Wk.game_system.gameLibWork;
		var board = new uGUI.Board ();
		board.Init(app.scr_hensu.Skip(6000 + (chr+4*id) * 2178).Take(2178)
					.Chunk(4).Select(i => new uGUI.Node(i)));
		board.SetCost();
		return board;
	}

	/// <summary>
	/// Characters 0..3 each have their own value at 64 + chr. Any chr of 4 or more shares the
	/// single value at 63.
	/// </summary>
	public int GetBoardOpenHensu(int chr)
	{
		var app = Glb.Wk.game_system.gameLibWork;
		if (chr >= 4) {
			return app.scr_hensu [63];
		}
		return app.scr_hensu [64+chr];
	}

	/// <summary>
	/// Shifts get_skill_icon's result down by 447 to give the UI icon index.
	/// </summary>
	public int GetSkillIconID(int skill)
	{
		return get_skill_icon(skill) - 447;
	}

	/// <summary>
	/// Finds the position n of value in ItemSkillIndex and reads the name at 53 + n from the
	/// Japanese or English table. Example: skill 112 is position 2, giving name index 55. A value
	/// not in the list makes First throw InvalidOperationException.
	/// </summary>
	public string GetItemSkillName(int value)
	{
		int offset = 53;
		if (japan) {
			return item_nam_tbl[offset + GetItemSkillIndex(value)];
		}
		return e_item_nam_tbl[offset + GetItemSkillIndex(value)];
	}

	/// <summary>
	/// Reads the open flag at scr_hensu[68 + n] for the same position n, and throws the same way
	/// for unknown values.
	/// </summary>
	public bool GetItemSkillOpenFlag(int value)
	{
		var app = Glb.Wk.game_system.gameLibWork;
		return app.scr_hensu[68 + GetItemSkillIndex(value)] != 0;
	}

	/// <summary>
	/// Returns the position of value in ItemSkillIndex; for the range 110..130 this equals value -
	/// 110.
	/// </summary>
	private int GetItemSkillIndex(int value)
	{
		return ItemSkillIndex.Select((x, i) => new { x, i })
			.First(x => x.x == value).i;
	}

	/// <summary>
	/// True for any skill outside ItemSkillIndex, that is outside 110..130.
	/// </summary>
	public bool GetChangeSkill(int value)
	{
		return !ItemSkillIndex.Any(x => x == value);
	}

	/// <summary>
	/// Uses node.Value as the skill id for the title, icon and text.
	/// </summary>
	public uGUI.ItemData GetSkillData(int chr, uGUI.Node node)
	{
		var data = new uGUI.ItemData();
		int skill = node.Value;
		data.title = GetSkillName(skill);
		data.iconID = GetSkillIconID(skill);
		data.text = GetSkillText(chr, skill);
		return data;
	}

	/// <summary>
	/// Folds skill into 0..29, then moves it into the element's band: WATER adds 30, WIND adds 60,
	/// and any other type stays in 0..29. Example: WIND with skill 35 gives 5, then 65. A negative
	/// skill stays negative after %.
	/// </summary>
	public string GetSkillName(uGUI.POINT type, int skill)
	{
		skill %= 30;
		switch (type) {
		case uGUI.POINT.WATER:
			skill += 30;
			break;
		case uGUI.POINT.WIND:
			skill += 60;
			break;
		}
		return GetSkillName(skill);
	}

	/// <summary>
	/// First reborn stone item id; the stone tables below are indexed by item id minus this value.
	/// </summary>
	private int RebornItemID = 127;
	/// <summary>
	/// Exclusive end of GetRebornItemNum's range, so that count covers 127..162 and leaves item 163
	/// (ResetStoneID) out.
	/// </summary>
	private int RebornItemIDMax = 163;

	/// <summary>
	/// Per-stone value copied into RebornData.Kakin, with 37 entries for items 127..163.
	/// </summary>
	private bool[] RebornItemKakinFlag = new bool[]{
		false,	// 127 l15e_000
		false,	// 128 l15e_001
		false,	// 129 l15e_002
		false,	// 130 l15e_003
		false,	// 131 l15e_004
		false,	// 132 l15e_005
		false,	// 133 l15e_006
		false,	// 134 l15e_007
		false,	// 135 l15e_008
		false,	// 136 l15e_009
		false,	// 137 l15e_010
		false,	// 138 l15e_011
		false,	// 139 l15e_012
		false,	// 140 l15e_013
		false,	// 141 l15e_014
		false,	// 142 l15e_015
		false,	// 143 l15e_016
		false,	// 144 l15e_017
		false,	// 145 l15e_018
		true,	// 146 l15e_019
		true,	// 147 l15e_020
		true,	// 148 l15e_021
		true,	// 149 l15e_022
		true,	// 150 l15e_023
		true,	// 151 l15e_024
		true,	// 152 l15e_025
		true,	// 153 l15e_026
		true,	// 154 l15e_027
		true,	// 155 l15e_028
		true,	// 156 l15e_029
		true,	// 157 l15e_030
		true,	// 158 l15e_031
		true,	// 159 l15e_032
		true,	// 160 l15e_033
		true,	// 161 l15e_034
		true,	// 162 l15e_035
		true,	// 163 l15e_036
	};

	/// <summary>
	/// Per-stone value copied into RebornData.PosNum, indexed like the Kakin table.
	/// </summary>
	private int[] RebornItemPosNum = new int[]{
		0,	// 127 l15e_000
		1,	// 128 l15e_001
		0,	// 129 l15e_002
		1,	// 130 l15e_003
		0,	// 131 l15e_004
		2,	// 132 l15e_005
		3,	// 133 l15e_006
		0,	// 134 l15e_007
		0,	// 135 l15e_008
		4,	// 136 l15e_009
		4,	// 137 l15e_010
		4,	// 138 l15e_011
		0,	// 139 l15e_012
		1,	// 140 l15e_013
		1,	// 141 l15e_014
		2,	// 142 l15e_015
		3,	// 143 l15e_016
		0,	// 144 l15e_017
		4,	// 145 l15e_018
		0,	// 146 l15e_019
		1,	// 147 l15e_020
		4,	// 148 l15e_021
		0,	// 149 l15e_022
		1,	// 150 l15e_023
		4,	// 151 l15e_024
		4,	// 152 l15e_025
		4,	// 153 l15e_026
		7,	// 154 l15e_027
		0,	// 155 l15e_028
		1,	// 156 l15e_029
		2,	// 157 l15e_030
		5,	// 158 l15e_031
		7,	// 159 l15e_032
		0,	// 160 l15e_033
		3,	// 161 l15e_034
		6,	// 162 l15e_035
		12,	// 163 l15e_036
	};

	/// <summary>
	/// Stat each stone stands for, copied into RebornData.Type. GetRebornData(Node) skips the entry
	/// for 163 and gives the reset stone POINT.Reset instead.
	/// </summary>
	private uGUI.POINT[] RebornItemType = new uGUI.POINT[]{
		uGUI.POINT.STR,	// 127 l15e_000
		uGUI.POINT.STR,	// 128 l15e_001
		uGUI.POINT.VIT,	// 129 l15e_002
		uGUI.POINT.VIT,	// 130 l15e_003
		uGUI.POINT.MND,	// 131 l15e_004
		uGUI.POINT.MND,	// 132 l15e_005
		uGUI.POINT.MND,	// 133 l15e_006
		uGUI.POINT.SPD,	// 134 l15e_007
		uGUI.POINT.SPD,	// 135 l15e_008
		uGUI.POINT.SPD,	// 136 l15e_009
		uGUI.POINT.SPD,	// 137 l15e_010
		uGUI.POINT.SPD,	// 138 l15e_011
		uGUI.POINT.HP,	// 139 l15e_012
		uGUI.POINT.HP,	// 140 l15e_013
		uGUI.POINT.HP,	// 141 l15e_014
		uGUI.POINT.MP,	// 142 l15e_015
		uGUI.POINT.MP,	// 143 l15e_016
		uGUI.POINT.MDEF,	// 144 l15e_017
		uGUI.POINT.MDEF,	// 145 l15e_018
		uGUI.POINT.STR,	// 146 l15e_019
		uGUI.POINT.STR,	// 147 l15e_020
		uGUI.POINT.STR,	// 148 l15e_021
		uGUI.POINT.STR,	// 149 l15e_022
		uGUI.POINT.STR,	// 150 l15e_023
		uGUI.POINT.VIT,	// 151 l15e_024
		uGUI.POINT.VIT,	// 152 l15e_025
		uGUI.POINT.VIT,	// 153 l15e_026
		uGUI.POINT.VIT,	// 154 l15e_027
		uGUI.POINT.VIT,	// 155 l15e_028
		uGUI.POINT.MND,	// 156 l15e_029
		uGUI.POINT.MND,	// 157 l15e_030
		uGUI.POINT.MND,	// 158 l15e_031
		uGUI.POINT.MND,	// 159 l15e_032
		uGUI.POINT.MND,	// 160 l15e_033
		uGUI.POINT.SPD,	// 161 l15e_034
		uGUI.POINT.SPD,	// 162 l15e_035
		uGUI.POINT.SPD,	// 163 l15e_036
	};

	/// <summary>
	/// HP and MP gain by count, at index 0..15. GetRebornValue caps the index at 15, so 800 is the
	/// top value.
	/// </summary>
	private int[] RebornHPValue = new int[]{
		    40,	//  1
		    80,	//  2
		   120,	//  3
		   160,	//  4
		   200,	//  5
		   240,	//  6
		   280,	//  7
		   320,	//  8
		   360,	//  9
		   400,	// 10
		   440,	// 11
		   480,	// 12
		   520,	// 13
		   560,	// 14
		   600,	// 15
		   800,	// 16
	};

	/// <summary>
	/// Gain for the other stats on the same index: 10 per step up to 150, then 200 at index 15.
	/// </summary>
	private int[] RebornParaValue = new int[]{
		    10,	//  1
		    20,	//  2
		    30,	//  3
		    40,	//  4
		    50,	//  5
		    60,	//  6
		    70,	//  7
		    80,	//  8
		    90,	//  9
		   100,	// 10
		   110,	// 11
		   120,	// 12
		   130,	// 13
		   140,	// 14
		   150,	// 15
		   200,	// 16
	};

	/// <summary>
	/// Item id that GetRebornData(Node) marks as POINT.Reset and that GetRebornItemNum(true) adds
	/// to its count.
	/// </summary>
	private int ResetStoneID = 163;

	// The skill that each item from 53 on stands for (its name the item's, its open flag scr_hensu 68 + n, up to 88: 89
	// is the music's): no file holds them, plainest form: skills 110 on, past the 0..109 that members learn (the learned
	// list of use_skill_list_set).
	private static readonly int[] ItemSkillIndex = Enumerable.Range(110, 21).ToArray();

	public void RebornUsed(int id)
	{
		var app = Glb.Wk.game_system.gameLibWork;

		// One stone is spent from the count that GetRebornItemNum reads (item_chk takes no item of 100..219).
		item_add(app, id, -1);
	}

	/// <summary>
	/// index is a stone's position from 0, so 0 reads item 127 and 36 reads item 163. Any index
	/// outside 0..36 fails on the tables. Text is the item's two description lines, each passed
	/// through get_quest_setumei_chg and joined by a newline; Num is the held count.
	/// </summary>
	public uGUI.RebornData GetRebornData(int index)
	{
		index += RebornItemID;

		var app = Glb.Wk.game_system.gameLibWork;
		var data = new uGUI.RebornData();
		data.ID = index;
		data.Type = RebornItemType[index - RebornItemID];
		if (japan) {
			data.title = item_nam_tbl[index];
			data.text = get_quest_setumei_chg(app, item_setumei_tbl[(index) * 2])
				+ "\n" + get_quest_setumei_chg(app, item_setumei_tbl[(index) * 2 + 1]);
		} else {
			data.title = e_item_nam_tbl[index];
			data.text = get_quest_setumei_chg(app, e_item_setumei_tbl[(index) * 2])
				+ "\n" + get_quest_setumei_chg(app, e_item_setumei_tbl[(index) * 2 + 1]);
		}
		data.Kakin = RebornItemKakinFlag[index - RebornItemID];
		data.PosNum = RebornItemPosNum[index - RebornItemID];
		data.Num = get_have_item_num(app, index, 1, 0);
		return data;
	}

	//ステータスを返す。チャートグラフで使用する。
	public int[] GetCharaStatus2(int chr)
	{
		// Fills the same 13 slots as GetCharaStatus, except slots 2, 4 and 7..10, which come from
		// get_stat with a last argument of 2. Slot 0 is scr_hensu[738 + chr] plus one.
		var app = Glb.Wk.game_system.gameLibWork;
		int[] status = new int[13];
		status[0] = app.scr_hensu[738+chr] + 1;
		status[1] = chr_para_get(app, chr, 6);
		status[2] = get_stat(app, chr, 0, 2);
		status[3] = chr_para_get(app, chr, 7);
		status[4] = get_stat(app, chr, 1, 2);
		status[5] = get_equ_wep_atk(app, chr, 0);

		// Sums four per-character values. When slot 522 + chr holds 220 or more, it also adds the
		// amr_def_tbl entry at that value minus 220; below 220 nothing is added. Example: 225 adds
		// amr_def_tbl[5].
		status[6] = app.scr_hensu[490+chr] + app.scr_hensu[570+chr] + app.scr_hensu[944+chr]
			        + app.scr_hensu[976+chr] + (app.scr_hensu[522+chr] >= 220 ? amr_def_tbl[app.scr_hensu[522+chr] - 220] : 0);
		status[7] = get_stat(app, chr, 2, 2);
		status[8] = get_stat(app, chr, 3, 2);
		status[9] = get_stat(app, chr, 5, 2);
		status[10] = get_stat(app, chr, 4, 2);
		// Slot 11 is the GP count that GetGP reads; slot 12 is the two-slot value at 746 + chr*2.
		status[11] = app.scr_hensu[26403 + chr];
		status[12] = sint_get(app, app.scr_hensu, 746 + chr*2);
		return status;
	}

	//ステータスを返す。バーとテキストで使用する。
	public int[] GetCharaStatus(int chr)
	{
		// Reads the bar and text values straight from chr_para_get and scr_hensu. Slots 0, 1, 3,
		// 5, 6, 11 and 12 match GetCharaStatus2.
		var app = Glb.Wk.game_system.gameLibWork;
		int[] status = new int[13];
		status[0] = app.scr_hensu[738+chr] + 1;
		status[1] = chr_para_get(app, chr, 6);
		status[2] = chr_para_get(app, chr, 8);
		status[3] = chr_para_get(app, chr, 7);
		status[4] = chr_para_get(app, chr, 9);
		status[5] = get_equ_wep_atk(app, chr, 0);

		status[6] = app.scr_hensu[490+chr] + app.scr_hensu[570+chr] + app.scr_hensu[944+chr]
			        + app.scr_hensu[976+chr] + (app.scr_hensu[522+chr] >= 220 ? amr_def_tbl[app.scr_hensu[522+chr] - 220] : 0);
		status[7] = chr_para_get(app, chr, 2);
		status[8] = chr_para_get(app, chr, 3);
		// Slots 9 and 10 each sum three stored values for the character.
		status[9] = app.scr_hensu[506+chr] + app.scr_hensu[578+chr] + app.scr_hensu[952+chr];
		status[10] = app.scr_hensu[498+chr] + app.scr_hensu[586+chr] + app.scr_hensu[960+chr];
		status[11] = app.scr_hensu[26403 + chr];
		status[12] = sint_get(app, app.scr_hensu, 746 + chr*2);
		return status;
	}

	/// <summary>
	/// Support skills keep a separate entry per level: level 2 reads skill + 1 and level 3 reads
	/// skill + 2, so skill 40 at level 3 asks for the MP of 42. Other levels use the base entry. A
	/// cost of zero or less returns an empty string, so no text is shown.
	/// </summary>
	public string GetBoardSkillMP(int chr, int skill)
	{
		int mp = 0;
		if (IsSupportSkill(skill)) 
		{
			var level = GetSkillLevel(chr, skill);
			if (level == 2) {
				skill += 1;
			} else if (level == 3) {
				skill += 2;
			} 
		}
		mp = GetSkillMP(chr, skill);
		if (mp <= 0) {
			return string.Empty;
		}
		if (japan) {
			return string.Format(" 消費MP{0}", mp);
		}
		return string.Format(" {0} MP used", mp);
	}

	/// <summary>
	/// Works like the overload above, but the caller supplies the level, which is also passed on to
	/// GetSkillMP.
	/// </summary>
	public string GetBoardSkillMP(int chr, int level, int skill)
	{
		int mp = 0;
		if (IsSupportSkill(skill)) 
		{
			if (level == 2) {
				skill += 1;
			} 
			if (level == 3) {
				skill += 2;
			} 
		}
		mp = GetSkillMP(chr, level, skill);
		if (mp <= 0) {
			return string.Empty;
		}
		if (japan) {
			return string.Format(" 消費MP{0}", mp);
		}
		return string.Format(" {0} MP used", mp);
	}

	/// <summary>
	/// Reads the level slot at 25603 + chr*200 + skill, the slot that SetCharaStatus raises.
	/// </summary>
	public int GetSkillLevel(int chr, int skill)
	{
		var app = Glb.Wk.game_system.gameLibWork;
		return app.scr_hensu [25603 + chr * 200 + skill];
	}

	/// <summary>
	/// A support skill counts as held once its level is above 0. Any other skill is held when bit
	/// skill + 1 is set in the 32-word set at 3229 + chr*32, the set magic_list_set scans.
	/// </summary>
	public bool HasSkill(int chr, int skill)
	{
		var app = Glb.Wk.game_system.gameLibWork;
		if (IsSupportSkill(skill)) {
			return GetSkillLevel(chr, skill) > 0;
		}
		return sint_bit_get(app, app.scr_hensu, (3229  + chr * 32), 32, (skill + 1)) != 0;
	}

	/// <summary>
	/// Support skills cap at 3 and all others at 99; SetCharaStatus clamps levels to this.
	/// </summary>
	public int GetSkillLevelMax(int skill)
	{
		var app = Glb.Wk.game_system.gameLibWork;
		return IsSupportSkill(skill) ? 3 : 99;
	}

	/// <summary>
	/// HP and MP cap at 9999, every other stat at 999.
	/// </summary>
	public int GetMaxStatus(uGUI.POINT type)
	{
		if (type == uGUI.POINT.HP || type == uGUI.POINT.MP) {
			return 9999;
		}
		return 999;
	}

	/// <summary>
	/// count picks the table row, and 16 or more is treated as 15, so the gain stops growing there.
	/// Example: HP with count 3 gives 160, STR with count 20 gives 200.
	/// </summary>
	public int GetRebornValue(uGUI.POINT type, int count)
	{
		if (count >= 16) {
			count = 15;
		}
		if (type == uGUI.POINT.HP || type == uGUI.POINT.MP) {
			return RebornHPValue [count];
		}
		return RebornParaValue[count];
	}

	/// <summary>
	/// Looks only at item 127, the first stone; other stones held do not count here.
	/// </summary>
	public bool NotRebornStone()
	{
		var app = Glb.Wk.game_system.gameLibWork;

		var num = get_have_item_num(app, RebornItemID, 1, 0);
		return num <= 0;
	}

	/// <summary>
	/// Sums the held counts of items 127..162 (a range of 163 - 127 = 36 ids). With ResetStoneFlag,
	/// the count of item 163 is added on top.
	/// </summary>
	public int GetRebornItemNum(bool ResetStoneFlag = false)
	{
		var app = Glb.Wk.game_system.gameLibWork;

		if (ResetStoneFlag) {
			return get_have_item_num(app, ResetStoneID, 1, 0) + Enumerable.Range(RebornItemID, RebornItemIDMax - RebornItemID)
				.Select(x => get_have_item_num(app, x, 1, 0))
				.Sum();
		}

		return Enumerable.Range(RebornItemID, RebornItemIDMax - RebornItemID)
		.Select(x => get_have_item_num(app, x, 1, 0))
		.Sum();
	}

	/// <summary>
	/// Lists every stone 127..163 with a held count above 0, in id order. The reset stone gets type
	/// Reset, Kakin true and PosNum 0 instead of table values.
	/// </summary>
	public List<uGUI.RebornData> GetRebornData(uGUI.Node node)
	{
		var app = Glb.Wk.game_system.gameLibWork;

		var result = new List<uGUI.RebornData>();
		// The stones held, counted as GetRebornItemNum counts them (item_list_make lists items 0..99 only).
		var items = from x in Enumerable.Range(RebornItemID, ResetStoneID - RebornItemID + 1)
					where ((x >= RebornItemID && x < RebornItemIDMax) || x == ResetStoneID) && get_have_item_num(app, x, 1, 0) > 0
						select x;

		foreach (var index in items) {
			var data = new uGUI.RebornData();
			data.ID = index;
			if (japan) {
				data.title = item_nam_tbl[index];
				data.text = get_quest_setumei_chg(app, item_setumei_tbl[(index) * 2])
					+ "\n" + get_quest_setumei_chg(app, item_setumei_tbl[(index) * 2 + 1]);
			} else {
				data.title = e_item_nam_tbl[index];
				data.text = get_quest_setumei_chg(app, e_item_setumei_tbl[(index) * 2])
					+ "\n" + get_quest_setumei_chg(app, e_item_setumei_tbl[(index) * 2 + 1]);
			}
			data.Num = get_have_item_num(app, index, 1, 0);
			if (index == ResetStoneID) {
				data.Type = uGUI.POINT.Reset;
				data.Kakin = true;
				data.PosNum = 0;
			} else {
				data.Type = RebornItemType[index - RebornItemID];
				data.Kakin = RebornItemKakinFlag[index - RebornItemID];
				data.PosNum = RebornItemPosNum[index - RebornItemID];
			}
			result.Add(data);
		}
		return result;
	}

	/// <summary>
	/// Returns GP for character chr, the same slot as status slot 11.
	/// </summary>
	public int GetGP(int chr)
	{
		var app = Glb.Wk.game_system.gameLibWork;
		return app.scr_hensu [26403 + chr];
	}

	/// <summary>
	/// Subtracts value and floors the result at zero. Example: GP 5 minus 8 gives -3, which is
	/// stored as 0.
	/// </summary>
	public void SubGP(int chr, int value)
	{
		var app = Glb.Wk.game_system.gameLibWork;
		var result = app.scr_hensu [26403 + chr] - (short)value;
		if (result < 0) {
			result = 0;
		}
		app.scr_hensu [26403 + chr] = (short)result;
	}

	/// <summary>
	/// id 0 picks equip slot 1 of soubi_idx_tbl, id 1 picks slot 3, and anything else picks slot 4.
	/// An empty slot holds -1 and comes back as ID 9999, with the no-equipment title and the
	/// default icon for chr and that slot.
	/// </summary>
	public uGUI.ItemData GetCharaItem(int chr, int id)
	{
		var app = Glb.Wk.game_system.gameLibWork;
		var data = new uGUI.ItemData();
		int num = (id == 0) ? 1 : (id == 1) ? 3 : 4;

		var itemID = app.scr_hensu[soubi_idx_tbl[num] + chr];
		if (itemID == -1) {
			data.ID = 9999;
			if (japan) {
				data.title = "装備なし";
			} else {
				data.title = "No equipment";
			}
			data.text = string.Empty;
			data.iconID = GetItemIconID(chr, num);
		} else {
			data.ID = itemID;
			if (japan) {
				data.title = item_nam_tbl [itemID];
				data.text = get_quest_setumei_chg (app, item_setumei_tbl [(itemID) * 2])
				+ "\n" + get_quest_setumei_chg (app, item_setumei_tbl [(itemID) * 2 + 1]);
			} else {
				data.title = e_item_nam_tbl [itemID];
				data.text = get_quest_setumei_chg (app, e_item_setumei_tbl [(itemID) * 2])
				+ "\n" + get_quest_setumei_chg (app, e_item_setumei_tbl [(itemID) * 2 + 1]);
			}
			data.iconID = GetItemIconID(itemID);
		}
		return data;
	}

	/// <summary>
	/// soubi_list_set first fills app.have_item_list for the slot. The query is lazy and reads that
	/// shared list only when enumerated, so it must be enumerated before another list is built into
	/// it. Entry 9999 becomes the take-off choice, with count 0 and icon -1.
	/// </summary>
	public IEnumerable<uGUI.ItemData> GetHaveItems(int chr, int type)
	{
		var app = Glb.Wk.game_system.gameLibWork;
		int num = (type == 0) ? 1 : (type == 1) ? 3 : 4;

		soubi_list_set (app, chr, num);
		if (japan) {
			return app.have_item_list.Take(app.have_item_list_max).Select (index =>
				new uGUI.ItemData (index, (index != 9999) ? item_nam_tbl [(int)index] : "装備を外す", 
					(index != 9999) ? get_quest_setumei_chg (app, item_setumei_tbl [(index) * 2])
																	+ "\n" + get_quest_setumei_chg (app, item_setumei_tbl [(index) * 2 + 1]) : "装備を外します", 
						(index != 9999) ? get_have_item_num (app, index, 1, 0) : 0, (index != 9999) ? GetItemIconID ((int)index) : -1));
		}
		return app.have_item_list.Take(app.have_item_list_max).Select (index =>
			new uGUI.ItemData (index, (index != 9999) ? e_item_nam_tbl [(int)index] : "Remove Equipment", 
				(index != 9999) ? get_quest_setumei_chg (app, e_item_setumei_tbl [(index) * 2])
													+ "\n" + get_quest_setumei_chg (app, e_item_setumei_tbl [(index) * 2 + 1]) : "Remove Equipment", 
					(index != 9999) ? get_have_item_num (app, index, 1, 0) : 0, (index != 9999) ? GetItemIconID ((int)index) : -1));
	}

	/// <summary>
	/// Appends +n to the name when get_equ_wep_atk with argument 2 is nonzero.
	/// </summary>
	private string GetCharaWeaponName(gameSystem.GameLib app, int chr, int id)
	{
		var atk = get_equ_wep_atk(app, chr, 2);
		if (japan) {
			return (atk != 0) ? string.Format("{0}+{1}", item_nam_tbl[id], atk) : item_nam_tbl [id];
		}
		return (atk != 0) ? string.Format("{0}+{1}", e_item_nam_tbl[id], atk) : e_item_nam_tbl [id];
	}
	/// <summary>
	/// Returns the argument-1 value, followed by " +n" when the argument-2 value is nonzero, for
	/// example "30 +5".
	/// </summary>
	private string GetCharaWeaponATK(gameSystem.GameLib app, int chr)
	{
		var atk = get_equ_wep_atk(app, chr, 2);
		return (atk != 0) ? string.Format("{0} +{1}", get_equ_wep_atk(app, chr, 1), atk)
			                  : string.Format("{0}", get_equ_wep_atk(app, chr, 1));
	}

	/// <summary>
	/// scr_hensu[1734 + chr] holds the equipped weapon's store value, and 0 means none: ID 9999,
	/// no-equipment text and the default icon. Otherwise ID packs that value above the item id:
	/// value 2 with item 105 gives (2 &lt;&lt; 16) | 105 = 131177.
	/// </summary>
	public uGUI.WeaponData GetCharaWeapon(int chr)
	{
		var app = Glb.Wk.game_system.gameLibWork;
		var data = new uGUI.WeaponData();
		var num = app.scr_hensu[1734 + chr];
		var itemID = app.scr_hensu[soubi_idx_tbl[0] + chr];
		if (num == 0) {
			itemID = 9999;
			data.ID = 9999;
			data.iconID = -1;
		} else {
			data.ID = (num << 16) | itemID;
		}
		if (japan) {
			data.title = (itemID != 9999) ? GetCharaWeaponName(app, chr, itemID) : "装備なし";
			data.text = (itemID != 9999) ? get_quest_setumei_chg (app, item_setumei_tbl [(itemID) * 2])
			                             + "\n" + get_quest_setumei_chg (app, item_setumei_tbl [(itemID) * 2 + 1]) : string.Empty;
			data.ATK = (itemID != 9999) ? GetCharaWeaponATK(app, chr) : string.Empty;
			data.iconID = (itemID != 9999) ? GetItemIconID((int)itemID) : GetItemIconID(chr, 0);
			data.Params = new int[4] {0,0,0,0};
			data.states = new int[4] {-1,-1,-1,-1};
		} else {
			data.title = (itemID != 9999) ? GetCharaWeaponName(app, chr, itemID) : "No equipment";
			data.text = (itemID != 9999) ? get_quest_setumei_chg (app, e_item_setumei_tbl [(itemID) * 2])
			                             + "\n" + get_quest_setumei_chg (app, e_item_setumei_tbl [(itemID) * 2 + 1]) : string.Empty;
			data.ATK = (itemID != 9999) ? GetCharaWeaponATK(app, chr) : string.Empty;
			data.iconID = (itemID != 9999) ? GetItemIconID((int)itemID) : GetItemIconID(chr, 0);
			data.Params = new int[4] {0,0,0,0};
			data.states = new int[4] {-1,-1,-1,-1};
		}
		// Params take get_wep_param fields 2..5 and states take fields 10..13 of the same store
		// value; both are read even when no weapon is held.
		for (int i = 0; i < 4; ++i) {
			data.Params [i] = get_wep_param(app, app.scr_hensu[1734 + chr], 2 + i);
			data.states [i] = get_wep_param(app, app.scr_hensu[1734 + chr], 10 + i);
		}
		return data;
	}

	/// <summary>
	/// Works like GetCharaWeaponName, but reads the owned weapon at store place index through
	/// get_have_wep_atk.
	/// </summary>
	private string GetWeaponName(gameSystem.GameLib app, int ID, int index)
	{
		var atk = get_have_wep_atk(app, index, 2);
		if (japan) {
			return (atk != 0) ? string.Format("{0}+{1}", item_nam_tbl[ID], get_have_wep_atk(app, index, 2)) : item_nam_tbl [ID];
		}
		return (atk != 0) ? string.Format("{0}+{1}", e_item_nam_tbl[ID], get_have_wep_atk(app, index, 2)) : e_item_nam_tbl [ID];
	}
	private string GetWeaponATK(gameSystem.GameLib app, int ID, int index)
	{
		var atk = get_have_wep_atk(app, index, 2);
		return (atk != 0) ? string.Format("{0} +{1}", get_have_wep_atk(app, index, 1), atk)
			                  : string.Format("{0}", get_have_wep_atk(app, index, 1));
	}

	/// <summary>
	/// Lists chr's owned weapons from the list that soubi_list_set builds for slot 0. The result is
	/// lazy in the same way as GetHaveItems.
	/// </summary>
	public IEnumerable<uGUI.WeaponData> GetHaveWeapons(int chr)
	{
		var app = Glb.Wk.game_system.gameLibWork;

		List<uGUI.WeaponData> result = new List<uGUI.WeaponData>();
		soubi_list_set (app, chr, 0);

		if (japan) {
			// Each list entry is a place in the owned-weapon store (as soubi_list_set fills it):
			// its low byte + 100 is the item, and the ID handed back is the equip id that
			// item_soubi_sub and saikyou_soubi_set use: the store's high byte << 16 | item. The
			// take-off entry (9999) that it puts first is no place: skipped, as GetHaveItems reads it apart.
			return app.have_item_list.Take(app.have_item_list_max).Where(index => index != 9999).Select (index => new {
				num = (int)index,
				ID = (app.scr_hensu[1740 + index] & 255) + 100
			}).Select(x => new uGUI.WeaponData() {
				ID = ((app.scr_hensu[1740 + x.num] >> 8 & 255) << 16) | x.ID,
				title = GetWeaponName(app, x.ID, (int)x.num),
				text = get_quest_setumei_chg (app, item_setumei_tbl [(x.ID) * 2])
				+ "\n" + get_quest_setumei_chg (app, item_setumei_tbl [(x.ID) * 2 + 1]),
				ATK = GetWeaponATK(app, x.ID, (int)x.num),
				iconID = GetItemIconID ((int)x.ID),
			});
		}
		// The English branch packs ID the same way. Example: a store value of 0x0305 gives item 5
		// + 100 = 105 and ID (3 << 16) | 105 = 196713.
		return app.have_item_list.Take(app.have_item_list_max).Where(index => index != 9999).Select (index => new {
			num = (int)index,
			ID = (app.scr_hensu[1740 + index] & 255) + 100
		}).Select(x => new uGUI.WeaponData() {
			ID = ((app.scr_hensu[1740 + x.num] >> 8 & 255) << 16) | x.ID,
			title = GetWeaponName(app, x.ID, (int)x.num),
			text = get_quest_setumei_chg (app, e_item_setumei_tbl [(x.ID) * 2])
			+ "\n" + get_quest_setumei_chg (app, e_item_setumei_tbl [(x.ID) * 2 + 1]),
			ATK = GetWeaponATK(app, x.ID, (int)x.num),
			iconID = GetItemIconID ((int)x.ID),
		});
	}

	/// <summary>
	/// Shows a stored level of 0 as 1.
	/// </summary>
	public int GetSkillLevel2(int chr, int index)
	{
		var level = GetSkillLevel(chr, index);
		if (level == 0) {
			level = 1;
		}
		return level;
	}

	/// <summary>
	/// use_skill_list_set fills the shared list with chr's skills. Each title is the name plus "Lv"
	/// (" Lv" in English) and GetSkillLevel2, so a level 0 skill reads Lv1. The result is lazy like
	/// GetHaveItems.
	/// </summary>
	public IEnumerable<uGUI.ItemData> GetHaveSkills(int chr)
	{
		var app = Glb.Wk.game_system.gameLibWork;
		use_skill_list_set (app, 0, chr, 17);

		return app.have_item_list.Take(app.have_item_list_max).Select (index =>
			new uGUI.ItemData (index, (GetSkillName((int)index) + ((japan) ? "Lv" : " Lv") + GetSkillLevel2(chr, index)), 
				GetSkillText(chr, (int)index), GetSkillMP (chr, (int)index), GetSkillIconID(index)));
	}

	/*
	 * mode
	 * 0:武器
	 * 1:防具
	 * 3:盾
	 * 4:装飾品
	 */
	public void SetEquip(int chr, int id, int mode, bool flag = true)
	{
		var app = Glb.Wk.game_system.gameLibWork;

		// Maps the caller's values 0..3 onto the engine's slot numbers 0, 1, 3 and 4; any other
		// value passes through unchanged.
		switch (mode) {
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

		// With flag false, item_soubi_sub is called with fixed extra arguments and nothing else
		// runs. Otherwise item_soubi equips id in the slot.
		if (flag == false) {
			item_soubi_sub (app, mode, id, chr, -1, 1, 1, false);
			return;
		}
		item_soubi(app, mode, id, chr, -1, 0);
	}
}
