/*
 * Map-side helpers for gameSystem, all working on the shared GameLib state passed in as app. They
 * look up damage tiles, run equipment-driven countdowns, turn positions into direction codes and
 * move characters when they fall or warp. A fall goes through worp_pos_para_set: it finds the
 * character's cell and area in fall_area_tbl, then either queues a jump from the paired
 * fall_worp_tbl row or sends the character to a saved or spawn position through gctrl_chara_worp.
 * scr_hensu is the shared store; slots from 3700 up hold flags, per-player saved positions, packed
 * facings and the counter at 3700+22+par_status that boots_ctrl, spike_chk and bos_war_item_get
 * change. Timed item effects start in bos_war_item_get and run down one step per bos_war_item_ctrl
 * call.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem{



	/// <summary>
	/// Each row is {map number, lowest pattern, highest pattern, value passed to map_ptn_no_get},
	/// and a -1 in column 0 ends the table. map_ptn_dam_get stops at the first row after a matching
	/// run whose map number differs, so all rows for one map number must stay next to each other or
	/// the later ones are never seen.
	/// </summary>
	short[,] map_dmg_ptn_tbl =
	{
		{369,	377,	430,	7007},
		{351,	358,	364,	7009},
		{351,	422,	428,	7010},
		{352,	423,	429,	7011},
		{353,	424,	430,	7012},
		{354,	425,	425,	7013},
		{355,	418,	418,	7014},
		{397,	358,	358,	7009},
		{397,	431,	437,	7007},
		{397,	452,	462,	7007},
		{398,	359,	359,	7009},
		{398,	432,	438,	7007},
		{398,	453,	463,	7007},
		{399,	360,	360,	7009},
		{399,	433,	439,	7007},
		{399,	454,	464,	7007},
		{400,	361,	361,	7009},
		{400,	407,	412,	7007},
		{400,	436,	442,	7007},
		{400,	457,	467,	7007},
		{401,	415,	415,	7007},
		{401,	445,	445,	7007},
		{407,	458,	458,	7007},
		{408,	415,	415,	7007},
		{408,	459,	459,	7007},
		{409,	362,	362,	7009},
		{409,	416,	421,	7007},
		{409,	417,	417,	7007},
		{410,	363,	363,	7009},
		{411,	351,	351,	7009},
		{411,	422,	428,	7011},
		{413,	415,	415,	7009},
		{413,	419,	419,	7007},
		{414,	420,	420,	7007},
		{416,	441,	441,	7007},
		{416,	455,	455,	7007},
		{417,	442,	442,	7007},
		{417,	456,	456,	7007},
		{-1, -1, -1, 0},
	};
	/// <summary>
	/// Indexed by item number in bos_war_item_get, so an item must be below 22, the row count. That
	/// method reads only column 7 (percent of max HP restored), column 8 (percent of the
	/// scr_hensu[3700+24+...] maximum added to, or if negative taken from, the counter at 3700+22)
	/// and column 9 (effect duration in bos_war_item_ctrl calls).
	/// </summary>
	short[][] bos_war_item_stat_tbl =
	{
		new short[]{0,15,0,0,0,0,0,0,0,600},	//5
		new short[]{0,16,0,0,4,0,0,0,0,600},	//6
		new short[]{12,0,0,0,8,0,0,0,0,600},	//7
		new short[]{29,0,0,0,8,0,0,0,0,600},	//8
		new short[]{15,15,0,0,0,0,0,0,20,600},	//9
		new short[]{0,0,5,0,0,0,0,0,0,600},	//10
		new short[]{0,0,0,3,0,0,0,0,0,600},	//11
		new short[]{0,0,0,0,0,1,0,20,0,600},	//12
		new short[]{0,26,0,0,0,0,0,0,0,600},	//13
		new short[]{26,0,15,15,4,0,0,0,0,600},	//14
		new short[]{0,0,8900,8900,0,0,0,0,20,600},	//15
		new short[]{0,40,0,0,0,0,0,0,30,600},	//16
		new short[]{0,0,0,0,0,1,0,15,0,600},	//17
		new short[]{0,0,0,0,0,0,40,0,0,600},	//18
		new short[]{0,120,0,0,0,0,0,0,0,600},	//19
		new short[]{40,0,120,120,8,0,0,0,0,600},	//20
		new short[]{0,100,0,0,0,0,0,0,0,600},	//21
		new short[]{0,100,0,0,0,0,0,0,0,600},	//22
		new short[]{0,0,0,0,0,0,30,0,0,600},	//23
		new short[]{0,0,0,0,0,0,0,0,0,600},	//24
		new short[]{0,0,0,0,0,0,0,0,0,600},	//25
		new short[]{0,0,0,0,0,0,0,0,0,600}};	//26

	/// <summary>
	/// Columns are: left, top, right and bottom cell bounds (inclusive), the area code built in
	/// worp_pos_para_set, and a flag that must be 0 for the row to match. A left bound of -1 ends the
	/// table; a fall that matches no row reads the fall_worp_tbl row paired with it.
	/// </summary>
	int [][] fall_area_tbl = {
		new int[]{3,	73,	3,	73,	17,	0},	//12
		new int[]{5,	69,	5,	69,	17,	0},	//15
		new int[]{11,	67,	11,	67,	17,	0},	//34
		new int[]{13,	69,	13,	69,	17,	0},	//18
		new int[]{6,	41,	6,	41,	10,	0},	//20
		new int[]{13,	38,	13,	38,	10,	0},	//23
		new int[]{5,	51,	5,	51,	22,	0},	//43
		new int[]{2,	28,	2,	28,	30,	0},	//106
		new int[]{72,	28,	72,	28,	30,	0},	//111
		new int[]{16,	31,	16,	31,	13,	0},	//91
		new int[]{23,	64,	23,	64,	13,	0},	//83
		new int[]{37,	46,	37,	46,	27,	0},	//101
		new int[]{10,	66,	10,	66,	27,	0},	//90
		new int[]{32,	47,	35,	48,	27,	0},	//102
		new int[]{54,	80,	62,	100,	27,	0},	//100
		new int[]{64,	16,	71,	19,	27,	0},	//87
		new int[]{32,	29,	38,	33,	27,	0},	//88
		new int[]{53,	7,	66,	13,	27,	0},	//89
		new int[]{76,	21,	85,	27,	27,	0},	//92
		new int[]{13,	14,	22,	21,	27,	0},	//98
		new int[]{10,	94,	13,	100,	27,	0},	//99
		new int[]{70,	93,	75,	100,	27,	0},	//86
		new int[]{35,	92,	38,	97,	27,	0},	//94
		new int[]{1,	6,	4,	11,	27,	0},	//96
		new int[]{13,	3,	18,	6,	27,	0},	//95
		new int[]{41,	5,	48,	7,	27,	0},	//97
		new int[]{72,	5,	77,	7,	27,	0},	//104
		new int[]{49,	15,	52,	18,	27,	0},	//93
		new int[]{66,	60,	73,	62,	27,	0},	//85
		new int[]{12,	71,	15,	87,	27,	0},	//84
		new int[]{0,	30,	4,	35,	30,	0},
		new int[]{44,	3,	50,	92,	18,	0},
		new int[]{57,	64,	88,	68,	17,	0},
		new int[]{37,	64,	46,	68,	17,	0},
		new int[]{43,	58,	85,	62,	17,	0},
		new int[]{64,	8,	67,	33,	17,	0},
		new int[]{24,	63,	28,	68,	17,	0},
		new int[]{47,	35,	51,	38,	17,	0},
		new int[]{47,	39,	50,	42,	17,	0},
		new int[]{63,	31,	79,	33,	17,	0},
		new int[]{61,	74,	67,	75,	17,	0},
		new int[]{47,	52,	51,	55,	11,	0},
		new int[]{61,	28,	63,	32,	11,	0},
		new int[]{61,	1,	63,	7,	11,	0},
		new int[]{59,	10,	61,	44,	11,	0},
		new int[]{87,	38,	91,	41,	11,	0},
		new int[]{75,	36,	85,	41,	11,	0},
		new int[]{55,	44,	67,	45,	11,	0},
		new int[]{49,	57,	53,	58,	11,	0},
		new int[]{57,	44,	59,	57,	11,	0},
		new int[]{1,	39,	75,	39,	9,	0},
		new int[]{55,	36,	59,	41,	9,	0},
		new int[]{43,	30,	47,	33,	9,	0},
		new int[]{43,	36,	47,	39,	9,	0},
		new int[]{53,	2,	56,	6,	9,	0},
		new int[]{56,	2,	73,	3,	9,	0},
		new int[]{69,	6,	71,	39,	9,	0},
		new int[]{52,	34,	66,	35,	9,	0},
		new int[]{76,	59,	79,	60,	9,	0},
		new int[]{97,	29,	98,	42,	6,	0},
		new int[]{66,	1,	69,	5,	6,	0},
		new int[]{62,	5,	67,	38,	6,	0},
		new int[]{47,	34,	52,	44,	6,	0},
		new int[]{43,	29,	45,	54,	6,	0},
		new int[]{11,	32,	17,	32,	13,	0},
		new int[]{13,	29,	13,	36,	13,	0},
		new int[]{98,	28,	99,	29,	13,	0},
		new int[]{99,	3,	100,	13,	13,	0},
		new int[]{3,	6,	6,	10,	17,	0},
		new int[]{9,	1,	10,	4,	17,	0},
		new int[]{13,	1,	15,	6,	17,	0},
		new int[]{25,	0,	32,	6,	17,	0},
		new int[]{23,	7,	28,	13,	17,	0},
		new int[]{62,	7,	63,	28,	17,	0},
		new int[]{61,	30,	62,	31,	17,	0},
		new int[]{3,	64,	11,	68,	17,	0},
		new int[]{7,	69,	14,	72,	17,	0},
		new int[]{23,	85,	28,	97,	17,	0},
		new int[]{27,	61,	31,	63,	17,	0},
		new int[]{49,	67,	52,	75,	17,	0},
		new int[]{55,	70,	58,	75,	17,	0},
		new int[]{59,	75,	63,	76,	17,	0},
		new int[]{38,	81,	41,	82,	17,	0},
		new int[]{26,	83,	27,	84,	17,	0},
		new int[]{22,	84,	23,	87,	17,	0},
		new int[]{26,	85,	27,	88,	17,	0},
		new int[]{17,	70,	18,	95,	17,	0},
		new int[]{69,	64,	70,	75,	17,	0},
		new int[]{70,	66,	99,	94,	17,	0},
		new int[]{83,	81,	85,	82,	17,	0},
		new int[]{88,	66,	92,	68,	17,	0},
		new int[]{91,	71,	99,	75,	17,	0},
		new int[]{86,	65,	89,	66,	17,	0},
		new int[]{75,	61,	79,	63,	17,	0},
		new int[]{33,	59,	34,	75,	17,	0},
		new int[]{4,	57,	17,	58,	17,	0},
		new int[]{22,	98,	24,	99,	17,	0},
		new int[]{39,	96,	42,	100,	17,	0},
		new int[]{45,	96,	46,	97,	17,	0},
		new int[]{59,	87,	63,	88,	17,	0},
		new int[]{59,	96,	63,	97,	17,	0},
		new int[]{70,	94,	71,	95,	17,	0},
		new int[]{67,	95,	68,	96,	17,	0},
		new int[]{76,	95,	78,	96,	17,	0},
		new int[]{88,	88,	99,	94,	17,	0},
		new int[]{89,	72,	90,	82,	17,	0},
		new int[]{90,	75,	92,	81,	17,	0},
		new int[]{92,	82,	94,	85,	17,	0},
		new int[]{54,	80,	55,	83,	17,	0},
		new int[]{46,	79,	47,	86,	17,	0},
		new int[]{48,	79,	53,	80,	17,	0},
		new int[]{40,	82,	41,	83,	17,	0},
		new int[]{30,	81,	31,	84,	17,	0},
		new int[]{30,	89,	37,	90,	17,	0},
		new int[]{0,	0, 0,	0,	7,	0},
		new int[]{-1,	0,	0,	0,	0,	0},	//end
	};

	/// <summary>
	/// Row i pairs with row i of fall_area_tbl, and the {0} row sits at the index of that table's
	/// -1 row. Column 0 becomes makParCnt, columns 1 to 3 go to makParDat[0..2], and when the count
	/// is above 3, column 4 is split into a position and a facing. Columns past 4 are not read by
	/// worp_pos_para_set.
	/// </summary>
	int [][] fall_worp_tbl = {
		new int[]{2,	297},	//12
		new int[]{2,	325},	//15
		new int[]{4,	464,	180},	//34
		new int[]{1,	196},	//18
		new int[]{1,	135},	//20
		new int[]{1,	164},	//23
		new int[]{4,	191,	243},	//43
		new int[]{3,	114,	372,	250},	//106
		new int[]{3,	87,	311,	271},	//111
		new int[]{5,	26,	960,	28,	17},	//91
		new int[]{5,	46,	1200,	44,	21},	//83
		new int[]{1,	132},	//101
		new int[]{5,	17,	780,	8,	17},	//90
		new int[]{1,	192},	//102
		new int[]{7,	82,	1496,	83,	29,	86,	17},	//100
		new int[]{5,	47,	1265,	44,	9},	//87
		new int[]{3,	119,	618,	137},	//88
		new int[]{5,	21,	1087,	15,	13},	//89
		new int[]{5,	53,	1365,	48,	9},	//92
		new int[]{5,	57,	700,	54,	133},	//98
		new int[]{5,	24,	828,	18,	21},	//99
		new int[]{5,	17,	1034,	18,	17},	//86
		new int[]{3,	21,	325,	17},	//94
		new int[]{1,	192},	//96
		new int[]{5,	26,	696,	24,	17},	//95
		new int[]{1,	311},	//97
		new int[]{4,	192,	255,	238},	//104
		new int[]{1,	247},	//93
		new int[]{1,	297},	//85
		new int[]{5,	17,	828,	12,	17},	//84
		new int[]{6,	297,	174,	11,	153,	18},
		new int[]{1,	164},
		new int[]{7,	82,	1496,	83,	29,	86,	17},
		new int[]{1,	164},
		new int[]{7,	82,	1496,	83,	29,	86,	17},
		new int[]{1,	28},
		new int[]{1,	78},
		new int[]{2,	35,	214},
		new int[]{2,	35,	214},
		new int[]{2,	35,	214},
		new int[]{2,	35,	214},
		new int[]{1,	224},
		new int[]{2,	35,	214},
		new int[]{2,	35,	214},
		new int[]{2,	35,	214},
		new int[]{1,	224},
		new int[]{5,	21,	301,	20,	17},
		new int[]{4,	192,	255,	238},
		new int[]{2,	53,	332},
		new int[]{3,	119,	618,	137},
		new int[]{5,	79,	1587,	92,	9},
		new int[]{1,	21},
		new int[]{5,	80,	1593,	92,	9},
		new int[]{5,	15,	698,	8,	17},
		new int[]{5,	14,	697,	8,	4},
		new int[]{3,	121,	657,	153},
		new int[]{5,	46,	1200,	44,	21},
		new int[]{5,	84,	1612,	92,	29},
		new int[]{2,	56,	211},
		new int[]{7,	82,	1500,	92,	29,	86,	17},
		new int[]{5,	47,	1265,	44,	9},
		new int[]{6,	75,	1187,	51,	321,	18},
		new int[]{1,	192},
		new int[]{5,	82,	1598,	92,	29},
		new int[]{6,	75,	1187,	51,	321,	18},
		new int[]{5,	47,	1265,	44,	9},
		new int[]{3,	115,	619,	248},
		new int[]{1,	297},
		new int[]{5,	81,	1589,	92,	9},
		new int[]{4,	87,	651,	9,	275},
		new int[]{1,	21},
		new int[]{5,	21,	301,	20,	17},
		new int[]{1,	247},
		new int[]{2,	56,	211},
		new int[]{5,	17,	828,	12,	17},
		new int[]{6,	82,	1329,	12,	17,	83},
		new int[]{5,	53,	1365,	48,	9},
		new int[]{5,	24,	828,	18,	21},
		new int[]{5,	24,	828,	18,	17},
		new int[]{5,	21,	301,	20,	17},
		new int[]{5,	17,	780,	8,	17},
		new int[]{5,	17,	780,	8,	17},
		new int[]{3,	45,	783,	20},
		new int[]{5,	17,	265,	22,	17},
		new int[]{1,	192},
		new int[]{4,	191,	243,	248},
		new int[]{3,	21,	162,	8},
		new int[]{5,	79,	1587,	92,	9},
		new int[]{3,	69,	30,	17},
		new int[]{5,	21,	301,	20,	17},
		new int[]{1,	21},
		new int[]{5,	17,	780,	8,	17},
		new int[]{5,	17,	827,	12,	17},
		new int[]{5,	24,	828,	18,	17},
		new int[]{1,	192},
		new int[]{5,	85,	1617,	92,	21},
		new int[]{1,	247},
		new int[]{5,	17,	930,	8,	17},
		new int[]{5,	84,	1597,	92,	29},
		new int[]{1,	255},
		new int[]{5,	82,	1598,	92,	29},
		new int[]{5,	17,	828,	12,	17},
		new int[]{2,	56,	211},
		new int[]{1,	224},
		new int[]{1,	21},
		new int[]{2,	81,	238},
		new int[]{1,	255},
		new int[]{3,	47,	125,	8},
		new int[]{3,	45,	1907,	8},
		new int[]{5,	46,	1200,	44,	21},
		new int[]{2,	56,	211},
		new int[]{4,	87,	651,	9,	275},
		new int[]{1,	21},
		new int[]{3,	21,	162,	8},
		new int[]{5,	82,	1599,	92,	29},
		new int[]{0},	//end: no jump, back to the saved spot
		new int[]{3,	47,	125,	8},
		new int[]{5,	46,	1200,	44,	23},
		new int[]{3,	39,	1663,	8},
		new int[]{3,	94,	962,	12},
		new int[]{5,	53,	1333,	48,	9},
		new int[]{5,	15,	952,	2,	17},
		new int[]{2,	56,	211},
		new int[]{5,	17,	317,	19,	17},
		new int[]{5,	17,	784,	32,	17},
		new int[]{5,	82,	1599,	92,	29},
		new int[]{5,	84,	1597,	92,	29},
		new int[]{5,	80,	1593,	92,	9},
		new int[]{5,	46,	1199,	44,	21},
		new int[]{1,	247},
		new int[]{5,	46,	1200,	44,	15},
		new int[]{3,	45,	1907,	8},
		new int[]{4,	191,	247,	248},
		new int[]{1,	256},
		new int[]{5,	21,	301,	20,	17},
		new int[]{1,	224},
		new int[]{2, 0,	0},
	};



	/// <summary>
	/// Returns the pattern number at (px, py) when it falls inside the [low, high] range of one of
	/// map_png_no's rows, else -1. ptn_type turns to 1 at the first row for the map, and
	/// map_ptn_no_get is called again for every row of that run. For example, map 397 has three
	/// rows; a 433 returned for value 7007 misses the first row (358..358) and matches the second
	/// (431..437).
	/// </summary>
	int map_ptn_dam_get(gameSystem.GameLib app,int px,int py,int map_png_no){
		int i,j,ptn_type=0;
		for(i = 0; map_dmg_ptn_tbl[i,0] != -1 ; i++){
			if(ptn_type == 0){
				if(map_dmg_ptn_tbl[i,0] == map_png_no){
					ptn_type = 1;
				}
			}else{
				// A new map number after the matching run ends the search, because the run is
				// over.
				if(map_dmg_ptn_tbl[i,0] != map_png_no){
					return -1;
				}
			}
			if(ptn_type != 0){
				j = map_dmg_ptn_tbl[i,3];
				int ptn_no = map_ptn_no_get(app,px,py,j);
				if(ptn_no >= map_dmg_ptn_tbl[i,1] &&
				   ptn_no <= map_dmg_ptn_tbl[i,2]){
				   	   return ptn_no;
				}
			}
		}
		// Reached when map_png_no has no rows at all, or when its run is the last before the -1
		// row and nothing matched.
		return -1;
	}

	/// <summary>
	/// Returns 1 when any of the three conditions holds. Because || short-circuits, boots_chk and
	/// its write to boots_time only run when sys_save[9] is 0.
	/// </summary>
	int speed_max_chk(gameSystem.GameLib app){
		int ret = 0;
		if(app.sys_save[9] != 0 || (boots_chk(app)) || (bos_war_item_spc_chk(app,2) > 0)){
			ret = 1;
		}
		return ret;
	}

	/// <summary>
	/// Runs the boots countdown once per call. boots_time counts down while
	/// soubi_status_chk(…,0xf000) is non-zero; when it reaches 0 the counter at
	/// scr_hensu[3700+22+par_status] drops by one, unless bos_war_item_spc_chk(app,2) is non-zero.
	/// For example, a status of 2 reloads boots_time to 12, and the counter then loses one unit
	/// every 13 calls: one reload call plus twelve decrements.
	/// </summary>
	void boots_ctrl(gameSystem.GameLib app){
		int re_sub=0;
		int ply_num = app.plyIdx;
		int par_status = app.scr_hensu[269 + ply_num];

		if(app.scr_hensu[3700+22 + par_status] > 0){
			re_sub = app.boots_time;
			if(re_sub > 0){
				// If the status has gone to 0, the timer is cleared and no unit is charged.
				if(soubi_status_chk(app,app.plyIdx,0xf000) == 0){
					re_sub = 0;
				}else{
					re_sub--;
					if(re_sub <= 0){
						if(bos_war_item_spc_chk(app,2) == 0){
							app.scr_hensu[3700+22 + par_status]--;
							if(app.scr_hensu[3700+22 + par_status] < 0){
								app.scr_hensu[3700+22 + par_status] = 0;
							}
						}
					}
				}
			}else{
				// With the timer at zero, it reloads at six calls per status unit. A status of 0
				// leaves it at 0, so nothing is charged.
				re_sub = soubi_status_chk(app,app.plyIdx,0xf000);
				re_sub *= 6;
			}
			app.boots_time = re_sub;
		}
	}

	/// <summary>
	/// Does the same reload step as boots_ctrl without charging, so calling both shares boots_time.
	/// Returns true only when the counter is positive and either the timer is running or
	/// chk_ply_spc(…,0x08) is non-zero. Even then it returns false while scr_msg_wait is 3 or 9 or
	/// Scr_lock_chk holds, the same pause test bos_war_item_ctrl_now uses.
	/// </summary>
	bool boots_chk(gameSystem.GameLib app){
		bool ret = false;
		int re_sub;
		int ply_num = app.plyIdx;
		int par_status = app.scr_hensu[269 + ply_num];

		if(app.scr_hensu[3700+22 + par_status] > 0){
			re_sub = app.boots_time;
			if(re_sub > 0){
				if(soubi_status_chk(app,app.plyIdx,0xf000) == 0){
					re_sub = 0;
				}
			}else{
				re_sub = soubi_status_chk(app,app.plyIdx,0xf000);
				re_sub *= 6;
			}
			app.boots_time = re_sub;
			if(re_sub > 0 || (chk_ply_spc(app,app.plyIdx,0x08) != 0)){
				ret = true;
			}
		}
		if(ret){
			if(app.scr_msg_wait == 3 || app.scr_msg_wait == 9 || Scr_lock_chk(app)){
				ret = false;
			}
		}
		return ret;
	}

	/// <summary>
	/// Charges the counter up front for a block of time, then counts spike_time down. When
	/// spike_time is 0, cost = status × 5: a status of 3 and a counter of 20 leaves the counter at
	/// 5 and sets spike_time to 15, which drops to 14 in the same call. If the counter is below the
	/// cost (say 10), nothing is taken and spike_time stays 0.
	/// </summary>
	bool spike_chk(gameSystem.GameLib app){
		bool ret = false;
		int re_sub;
		int ply_num = app.plyIdx;
		int par_status = app.scr_hensu[269 + ply_num];

		if(app.spike_time == 0){
			re_sub = soubi_status_chk(app,app.plyIdx,0xd000);
			if(re_sub > 0){
				re_sub *= 5;
				if(app.scr_hensu[3700+22 + par_status] < re_sub){
					re_sub = 0;
				}
				app.scr_hensu[3700+22 + par_status] -= (short)re_sub;
				if(app.scr_hensu[3700+22 + par_status] < 0){
					app.scr_hensu[3700+22 + par_status] = 0;
				}
			}
			app.spike_time = re_sub;
		}else{
			// A timer already running on entry means true, even if the countdown below clears it
			// on this call.
			ret = true;
		}
		re_sub = app.spike_time;
		if(re_sub > 0){
			// Taking off the equipment (status 0) ends the timer at once; the counter already
			// charged is not refunded.
			if(soubi_status_chk(app,app.plyIdx,0xd000) == 0){
				re_sub = 0;
				app.spike_time = 0;
			}else{
				re_sub--;
				app.spike_time = re_sub;
			}
		}
		// chk_ply_spc(…,0x06) can make the result true without any timer.
		if(re_sub > 0 || (chk_ply_spc(app,app.plyIdx,0x06) != 0)){
			ret = true;
		}
		return ret;
	}

	/// <summary>
	/// Feeds a held direction into spc_key_set, but only after any walk set by gctrl_chara_worp
	/// (worpWalkOld) has run out. The switch turns facing codes 0 to 3 into single key bits. Codes
	/// 4 to 7 OR two of them, matching move_muki_get2's diagonals: 4 is codes 0 and 1 (0x40|0x01),
	/// 5 is 2 and 1, 6 is 2 and 3, 7 is 0 and 3. Code 127 and unlisted codes leave key at 0.
	/// </summary>
	void srip_spc_key_set(gameSystem.GameLib app){
		app.not_srip_cnt = 0;
		if(app.worpWalkOld <= 0){
			long key =0;
			switch(app.gchr_move_muki[app.plyIdx]){
			case 127: break;
			case 0:key = 0x40;break;
			case 1:key = 0x01;break;
			case 2:key = 0x80;break;
			case 3:key = 0x08;break;
			case 4:key = 0x41;break;
			case 5:key = 0x81;break;
			case 6:key = 0x88;break;
			case 7:key = 0x48;break;
			}
			if(app.joy_memo != -1){
				if((app.joy_memo & DEF_KEY_MOVE) != 0){
					// The hold count divides KEY_ALL_WORK_IDX by the per-step move amount, using
					// the same 60 that worp_pos_para_set divides coordinates by to get cells. A
					// move in joy_memo takes priority over everything else.
					spc_key_set(app,app.joy_memo & DEF_KEY_MOVE,(KEY_ALL_WORK_IDX/(60/cel_move_cnt)),1);
					app.joySripKey = 0;
				}else if(key != 0){
					// With no move in joy_memo, a facing-derived key is used only while joy_chk or
					// joySripKey still has move bits. joy_chk's own bits win; when only joySripKey
					// has them, the facing key is sent instead of joySripKey's bits.
					if((app.joy_chk & DEF_KEY_MOVE) != 0 ||
					   (app.joySripKey & DEF_KEY_MOVE) != 0)
					{
						if((app.joy_chk & DEF_KEY_MOVE) != 0){
							spc_key_set(app,app.joy_chk & DEF_KEY_MOVE,(KEY_ALL_WORK_IDX/(60/cel_move_cnt)),1);
							app.joy = app.joy_chk;
							app.joySripKey = 0;
						}else{
							spc_key_set(app,key & DEF_KEY_MOVE,(KEY_ALL_WORK_IDX/(60/cel_move_cnt)),1);
							app.joy = key;
							app.joySripKey = 0;
						}
					}
				}
			}
		}
	}


	/// <summary>
	/// Snaps a character down to a multiple of spd, capped at the per-step move amount, and keeps
	/// gchr, object and 16.16 fixed-point ply_fmov coordinates equal. spd must not be 0. Example:
	/// spd 6, x 125 gives remainder 5, so x becomes 120. C# % keeps the sign of the left side, so x
	/// -7 gives -1 and becomes -6, moving toward zero.
	/// </summary>
	void ply_pos_correct(gameSystem.GameLib app,int num,int spd){
		if(spd > 60/cel_move_cnt){
			spd = 60/cel_move_cnt;
		}
		int x = app.gchr_x[num] % spd;
		int y = app.gchr_y[num] % spd;

		if(x != 0){
			app.gchr_x[num] = app.gchr_object_x[num] -= (short)x;
			app.ply_fmov_x[num] = app.gchr_x[num] << 16;
		}
		if(y != 0){
			app.gchr_y[num] = app.gchr_object_y[num] -= (short)y;
			app.ply_fmov_y[num] = app.gchr_y[num] << 16;
		}
	}

	/// <summary>
	/// Returns the direction from num toward chkNum, in the same 0 to 3 coding as move_muki_get (1
	/// and 3 on the y axis, 2 and 0 on the x axis). It returns -1 when chkNum's centre is in
	/// neither of num's spans, or when the boxes overlap along that axis. num is measured at
	/// gchr_x/gchr_y and chkNum at its object position; sizes minus one make the extents inclusive,
	/// so a width of 24 from x 100 spans 100..123.
	/// </summary>
	sbyte line_hit_chk(gameSystem.GameLib app,int num,int chkNum){
		int sx = app.gchr_atr_size_x[num] - 1;
		int sy = app.gchr_atr_size_y[num] - 1;
		int cx = app.gchr_object_x[chkNum] + (app.gchr_atr_size_x[chkNum] / 2);
		int cy = app.gchr_object_y[chkNum] + (app.gchr_atr_size_y[chkNum] / 2);
		// A column test runs first, so when chkNum's centre lies inside num's span on both axes,
		// only the y-axis results 1 and 3 can come back.
		if(app.gchr_x[num] <= cx && 
		   app.gchr_x[num] + sx >= cx){
			if(app.gchr_y[num] >= app.gchr_object_y[chkNum] + (app.gchr_atr_size_y[chkNum] - 1)){
				return 1;
			}else if(app.gchr_y[num]+sy <= app.gchr_object_y[chkNum]){
				return 3;
			}
		}else if(app.gchr_y[num] <= cy && 
		   app.gchr_y[num] + sy >= cy){
		   	if(app.gchr_x[num] >= app.gchr_object_x[chkNum] + (app.gchr_atr_size_x[chkNum] - 1)){
		   		return 2;
		   	}else if(app.gchr_x[num]+sx <= app.gchr_object_x[chkNum]){
		   		return 0;
		   	}
		}
		return -1;
	}


/// <summary>
/// Picks one of four axis directions toward the destination by the larger absolute difference.
/// v_line holds the x distance and h_line the y distance. A tie goes to the x axis, so (0,0) to
/// (5,5) gives 0, and equal points also give 0. (0,0) to (-3,10) gives 3, since 3 &lt; 10 and dstY
/// is larger.
/// </summary>
sbyte move_muki_get(gameSystem.GameLib app,short srcX,short srcY,short dstX,short dstY){
	short v_line;
	short h_line;
	sbyte muki;

	v_line = (short)((dstX-srcX));
	h_line = (short)((dstY-srcY));
	if(v_line < 0){
		v_line *= -1;
	}
	if(h_line < 0){
		h_line *= -1;
	}
	if(v_line < h_line){
		if(dstY > srcY){
			muki = 3;
		}else{
			muki = 1;
		}
	}else{
		if(dstX < srcX){
			muki = 2;
		}else{
			muki = 0;
		}
	}
	return muki;
}

/// <summary>
/// Any move with both differences non-zero gets a diagonal code: larger y with smaller x is 6,
/// larger y otherwise 7, smaller-or-equal y with smaller x is 5, otherwise 4. Only a purely
/// axis-aligned move reaches the 0 to 3 branch, where v_line &lt; h_line means dx is 0.
/// </summary>
sbyte move_muki_get2(gameSystem.GameLib app,short srcX,short srcY,short dstX,short dstY){
	short v_line;
	short h_line;
	sbyte muki;

	v_line = (short)((dstX-srcX));
	h_line = (short)((dstY-srcY));
	if(v_line < 0){
		v_line *= -1;
	}
	if(h_line < 0){
		h_line *= -1;
	}
	if(v_line != 0 && h_line != 0){
		if(dstY > srcY){
			if(dstX < srcX){
				muki = 6;
			}else{
				muki = 7;
			}
		}else{
			if(dstX < srcX){
				muki = 5;
			}else{
				muki = 4;
			}
		}
	}else if(v_line < h_line){
		if(dstY > srcY){
			muki = 3;
		}else{
			muki = 1;
		}
	}else{
		if(dstX < srcX){
			muki = 2;
		}else{
			muki = 0;
		}
	}
	return muki;
}


/// <summary>
/// Handles a character that fell. When its cell and area match a fall_area_tbl row whose
/// fall_worp_tbl row has a count above 0, it queues a jump in makParCnt/makParDat and returns.
/// Otherwise it sends the character to its saved position (player type 0) or its spawn point.
/// Characters 0 and 1 with a negative party slot in scr_hensu[269+num] are ignored.
/// </summary>
void worp_pos_para_set(gameSystem.GameLib app,int num){
	int tmp,data,ret=0,par_status;
	int hp_sub;
	int idx=0,i;
	int hit;

	if(num < 2){
		par_status = app.scr_hensu[269 + num];
		if(par_status < 0){
			return;
		}
	}
	if(num == app.old_ply_act_num){
		app.old_ply_act_num = -1;
	}

	// Coordinates are 60 units per cell, so x 725 is cell 12.
	short chipx = (short)(app.gchr_x[num] / 60);
	short chipy = (short)(app.gchr_y[num] / 60);
	// Shift binds tighter than |, so this is ((scr_hensu[299] & 63) << 2) | scr_hensu[300]. For
	// example, 4 and 1 give 16 | 1 = 17, the area code that column 4 of fall_area_tbl holds.
	short area	= (short)((app.scr_hensu[299] & 63) << 2 | app.scr_hensu[300]);
	while(fall_area_tbl[idx][0] != -1){
		idx++;
	}
	// The first matching row wins, so overlapping rectangles depend on order. If nothing matches,
	// i is left at the -1 row's index and the paired fall_worp_tbl row {0} sends the character
	// back.
	for(i = 0;i < idx;i++){
		if(area != fall_area_tbl[i][4]){
			continue;
		}
		if(chipx < fall_area_tbl[i][0]){
			continue;
		}
		if(chipy < fall_area_tbl[i][1]){
			continue;
		}
		if(chipx > fall_area_tbl[i][2]){
			continue;
		}
		if(chipy > fall_area_tbl[i][3]){
			continue;
		}
		if(fall_area_tbl[i][5] == 0){
			break;
		}
	}
	app.makParCnt = (short)fall_worp_tbl[i][0];
	hit = 0;
	// A set scr_hensu[3700+3] is consumed here. It clears bit 0x0002 of scr_hensu[3700] only when
	// that word shares no bit with USER_KEY_BUTTON_MAX. It also records hit, which later sets
	// mst_lok_fall, but only on the type-0 jump path.
	if(app.scr_hensu[3700+3] != 0){
		app.scr_hensu[3700+3] = 0;
		if((app.scr_hensu[3700] & USER_KEY_BUTTON_MAX) == 0){
			app.scr_hensu[3700] &= (short)(~0x0002);
		}
		hit = 1;
	}
	if(app.makParCnt > 0){
		// A column past the end of a shorter row reads 0.
		for(tmp=0;tmp<3;tmp++){
			app.makParDat[tmp] = (short)(tmp+1 < fall_worp_tbl[i].Length ? fall_worp_tbl[i][tmp+1] : 0);
		}
		// Column 4 packs a facing in bits 0-1 and a position in bits 2-7. Row {5,26,960,28,17}
		// gives makParDat 26, 960, 28, then 17>>2 = 4 and 17&3 = 1. A count-4 row with no column
		// 4, such as {4,464,180}, yields 464, 180, 0, 0, 0. Either way makParCnt ends as 5.
		if(app.makParCnt > 3){
			data = tmp+1 < fall_worp_tbl[i].Length ? fall_worp_tbl[i][tmp+1] : 0;
			int muki = data & 3;
			int pos = (data >> 2) & 63;
			app.makParDat[tmp] = (short)pos;
			app.makParDat[tmp+1] = (short)muki;
			app.makParCnt = 5;

		}
		if(app.gchr_char_type[num] == 0){
			if((app.scr_hensu[3700] & 0x0008) != 0){
				app.gchr_flg[app.ply_act_num] |= KEY_DIR_2;
				app.old_ply_act_num = -1;
			}

			// Writes the same scr_hensu[3]/scr_hensu[0] pair that gctrl_Scr_event_go_chk_sub and
			// ply_getItem_chk write, with scr_hensu[11] naming the character; the character is not
			// moved here.
			app.scr_hensu[11] = (short)num;
			app.scr_hensu[3] = KEY_DIR_MENU;
			app.scr_hensu[0] = 1;
			if(hit != 0){
				app.mst_lok_fall = 1;
			}
		}else{
			app.gchr_flg[num] |= KEY_DIR_2;
		}
		return;
	}
	app.ply_ent_flg = 0;		///プレイヤーの座標を設定
	chipx = (short)app.gchr_make_x[num];
	chipy = (short)app.gchr_make_y[num];
	if(app.gchr_char_type[num] == 0){
		app.ply_ent_flg = 3;
		chipx = app.scr_hensu[3700 + 32 + num];
		chipy = app.scr_hensu[3700 + 34 + num];
		// Integer division drops the fraction: a maximum of 250 costs 12 HP. HP never goes below 1
		// from this, and the penalty is skipped when the party slot is outside 0..1.
		hp_sub = 0;
		par_status = app.scr_hensu[269 + num];
		if(par_status >= 0 && par_status < 2){
			hp_sub = app.scr_hensu[3700+20 + par_status] * 5 / 100;    //HP5%減らす
		}
		app.gchr_hp[num] -= (short)hp_sub;
		if(app.gchr_hp[num] <= 0){
			app.gchr_hp[num] = 1;
		}
		// With bit 0x0080 set, the other of characters 0 and 1, found by (num+1)&1, pays the same
		// percentage of its own maximum.
		if((app.scr_hensu[3700] & 0x0080 ) != 0){
			ret = (num + 1) & 1;
			par_status = app.scr_hensu[269 + ret];
			if(par_status >= 0 && par_status < 2){
				hp_sub = app.scr_hensu[3700+20 + par_status] * 5 / 100;  //HP5%減らす
				app.gchr_hp[ret] -= (short)hp_sub;
				if(app.gchr_hp[ret] <= 0){
					app.gchr_hp[ret] = 1;
				}
			}
		}
		app.cptDrw |= 2;
		// For the active player, the move is only stored in worpPosX/Y, worpMuki and worpMap, with
		// scr_hensu[6] set to 6. gctrl_chara_worp is not called for it here, so ply_ent_flg stays
		// 3.
		if(num == app.plyIdx){	/// メニューにワープ
			app.worpPosX = chipx;
			app.worpPosY = chipy;
			app.worpMuki = app.gchr_muki[num];
			app.worpMap = app.scr_hensu[3700+30 + app.plyIdx];
			app.scr_hensu[6] = 6;
			app.local_map_jmp = -1;
		}else{
			gctrl_chara_worp(app,num,chipx,chipy,app.gchr_muki[num]);
		}
	}else{
		gctrl_chara_worp(app,num,chipx,chipy,app.gchr_muki[num]);
	}
	sp_chr_hensu_set(app,num);
}



/// <summary>
/// Places a character at (chipx, chipy) with facing muki and resets the movement, camera and event
/// state tied to the old spot. Only the low byte of muki is kept, because facings are saved one
/// byte per player in scr_hensu[3700+173]. ply_ent_flg steers whether the new spot is saved, and it
/// is cleared before return so it affects only one call.
/// </summary>
void gctrl_chara_worp(gameSystem.GameLib app,int num,short chipx,short chipy,short muki){

	int ply_num,max;
	int ply_sub_num;

	if(num == app.plyIdx){
		app.ms_lock_cnt = 0;
		fukidasi_ctrl(app,-1);
	}
	if(num < 2){
		app.ply_dam[num] = 0;
		app.old_speed = -1;
		if(num == app.plyIdx){
			app.first_suberi_flg = 0;
		}
		app.chr_ptn_lock_wait[num] = 0;
	}
	app.scr_hensu[3700] &= (short)(~0x0020);
	app.next_sroll_init = 2;
	// Setting next_sroll_init to 2 and parking the scroll position at -9999 makes the camera start
	// over at the new spot instead of scrolling from the old one.
	app.scr_x = app.scr_y = -9999;
	if(!app.map_loop_worp_flg){
		app.map_jamp_flg = true;
	}
	app.add_scr_x = app.add_scr_y = 0;
	muki &= 0xff;

	if(num == app.plyIdx){
		spc_key_init(app);
	}
	app.gchr_x[num] = app.gchr_object_x[num] = chipx;
	app.gchr_y[num] = app.gchr_object_y[num] = chipy;

	if(num < 2){
		app.ply_fmov_x[num] = app.gchr_x[num] << 16;
		app.ply_fmov_y[num] = app.gchr_y[num] << 16;
		// With bit 0x0800 clear, a ply_ent_flg of 2 or more saves this spot and facing into the
		// per-player slots (3700+32/34 for x/y). Player 0 uses the low byte of 3700+173 and player
		// 1 the high byte. For example, 0x0302 with player 1 facing 1 becomes (0x0302 & 0x00ff) |
		// 0x0100 = 0x0102.
		if((app.scr_hensu[3700] & 0x0800) == 0){
			if(app.ply_ent_flg >= 2){
				app.scr_hensu[3700+32 + num] = chipx; 
				app.scr_hensu[3700+34 + num] = chipy;
				if(num == 0){
					app.scr_hensu[3700+173] = (short)((app.scr_hensu[3700+173] & 0xff00) | (muki & 0xff));
				}else{
					app.scr_hensu[3700+173] = (short)((app.scr_hensu[3700+173] & 0x00ff) | ((muki & 0xff)<<8));
				}
				if(app.plyIdx == num && (app.scr_hensu[3700] & 0x0002) == 0){
					ply_sub_num = num+1 & 1;
					short sub_muki = (short)muki;
					short sub_chipx = chipx;
					short sub_chipy = chipy;
					// worpMukiSub and worpPosXSub are one-shot overrides for the partner and are
					// reset to -1 once used. worpPosYSub is read only when worpPosXSub is set.
					if(app.worpMukiSub != -1){
						sub_muki = (short)app.worpMukiSub;
						app.worpMukiSub = -1;
					}
					if(app.worpPosXSub != -1){
						sub_chipx = (short)app.worpPosXSub;
						sub_chipy = (short)app.worpPosYSub;
						app.worpPosXSub = app.worpPosYSub = -1;
					}
					app.scr_hensu[3700+32 + ply_sub_num] = sub_chipx; 
					app.scr_hensu[3700+34 + ply_sub_num] = sub_chipy;
					if(ply_sub_num == 0){
						app.scr_hensu[3700+173] = (short)((app.scr_hensu[3700+173] & 0xff00) | (sub_muki & 0xff));
					}else{
						app.scr_hensu[3700+173] = (short)((app.scr_hensu[3700+173] & 0x00ff) | ((sub_muki & 0xff)<<8));
					}
					app.gchr_muki[ply_sub_num] = app.gchr_move_muki[ply_sub_num] = (sbyte)sub_muki;
				}
			}
		}else{
			// With bit 0x0800 set, the saved slots win over the requested spot, except for
			// ply_sub_num while bit 0x0002 is set. chipx, chipy and muki are overwritten so the
			// rest of the method uses the restored values.
			if(num != app.ply_sub_num ||
			   (app.scr_hensu[3700] & 0x0002) == 0)
			{
				chipx = app.gchr_x[num] = app.gchr_object_x[num] = 
					app.scr_hensu[3700+32 + num];
				chipy = app.gchr_y[num] = app.gchr_object_y[num] =
					 app.scr_hensu[3700+34 + num];
				if(num == 0){
					muki = (short)(app.scr_hensu[3700+173] & 0xff);
				}else{
					muki = (short)((app.scr_hensu[3700+173] >> 8) & 0xff);
				}
			}
		}
	}
	// The 3 that worp_pos_para_set uses takes the save branch above but neither branch here, since
	// those need values of at most 2 and below 2.
	if(app.ply_ent_flg > 0){
		if(num == app.plyIdx &&
		   app.ply_ent_flg <= 2 &&
		   (app.scr_hensu[3700] & (0x0800|0x0080)) == 0)
		{
			app.worpWalkOld = app.worpWalk = 4;
		}
		if(app.ply_ent_flg < 2 && 
		   num == app.plyIdx && 
		   (app.scr_hensu[3700] & 0x0800) == 0)
		{
			app.scr_hensu[3700+32 + num] = chipx;
			app.scr_hensu[3700+34 + num] = chipy;
			if(num == 0){
				app.scr_hensu[3700+173] = (short)((app.scr_hensu[3700+173] & 0xff00) | (muki & 0xff));
			}else{
				app.scr_hensu[3700+173] = (short)((app.scr_hensu[3700+173] & 0x00ff) | ((muki & 0xff)<<8));
			}
			if((app.scr_hensu[3700] & 0x0002) == 0){
				ply_sub_num = num+1 & 1;
				short sub_muki = (short)muki;
				short sub_chipx = chipx;
				short sub_chipy = chipy;
				if(app.worpMukiSub != -1){
					sub_muki = (short)app.worpMukiSub;
					app.worpMukiSub = -1;
				}
				if(app.worpPosXSub != -1){
					sub_chipx = (short)app.worpPosXSub;
					sub_chipy = (short)app.worpPosYSub;
					app.worpPosXSub = app.worpPosYSub = -1;
				}
				app.scr_hensu[3700+32 + ply_sub_num] = sub_chipx; 
				app.scr_hensu[3700+34 + ply_sub_num] = sub_chipy;
				if(ply_sub_num == 0){
					app.scr_hensu[3700+173] = (short)((app.scr_hensu[3700+173] & 0xff00) | (sub_muki & 0xff));
				}else{
					app.scr_hensu[3700+173] = (short)((app.scr_hensu[3700+173] & 0x00ff) | ((sub_muki & 0xff)<<8));
				}
				app.gchr_muki[ply_sub_num] = app.gchr_move_muki[ply_sub_num] = (sbyte)sub_muki;
			}
		}
		app.ply_ent_flg = 0;		///プレイヤーの座標を設定
	}

	app.gchr_muki[num] = app.gchr_move_muki[num] = (sbyte)muki;
	
	chr_height_set(app,num);

	// Runs only for the character named in scr_hensu[3700+1]. When scr_hensu[290] is non-zero, the
	// view goes to the partner first and then back to num, so num's view is the one left active.
	if(num == app.scr_hensu[3700+1]){	//マップのワープ処理
		if(app.scr_hensu[290] != 0){
			app.scr_now_x = app.gchr_x[num+1 & 1];
			app.scr_now_y = app.gchr_y[num+1 & 1];
			gctrl_char_view_change(app,num+1 & 1);
		}
		app.scr_now_x = app.gchr_x[num];
		app.scr_now_y = app.gchr_y[num];
		gctrl_char_view_change(app,num);
		app.player_walk_end_flg = app.player_walk_end_flg_bk;
		app.player_walk_end_flg_bk = 0;
		
		app.map_rewrite_flg = 1;
		app.view_char = -1;
		app.scr_flg[KEY_DIR_SC_DN] = 0;
		app.flo_ply_sub_flg = 0;
		app.ply_slw_cnt[0] = app.ply_slw_cnt[1] = 0;
		if(app.mag_atk_cnt > 0){
			app.mag_atk_cnt = 0;
		}
		app.cptDrw |= 2;
		if(app.ply_efe_num == 5){
			app.worpWalkOld = app.worpWalk = 0;
		}
		if(app.scr_flg[KEY_DIR_3] != 0){
			app.scr_flg[KEY_DIR_3] = 0;
		}
		max = app.eveChrCnt - 1;
		// Looks at event characters from the last index down. Type-1 characters with bit 0x0001 in
		// gchr_flg go back to their make position while scr_flg[KEY_DIR_1] is 0.
		for(ply_num = max;ply_num >= 0;--ply_num){
			if(	app.gchr_char_type[ply_num] == 1 &&
				app.scr_flg[ KEY_DIR_1 ] == 0 &&
				(app.gchr_flg[ply_num] & 0x0001) != 0)
			{
				app.gchr_x[ply_num] = app.gchr_object_x[ply_num] = app.gchr_make_x[ply_num];
				app.gchr_y[ply_num] = app.gchr_object_y[ply_num] = app.gchr_make_y[ply_num];

				chr_height_set(app,ply_num);
			}
		}
		for(ply_num = 0;ply_num < 1; ply_num++){
			app.tama_flg[ply_num] = 0;
		}
	}
	if(num == 0){
		if(app.scr_hensu[3700+1] == 0){
			app.ply_efe_num = app.ply_efe_cnt = -1;
			app.gchr_flg[num] &= ~0x00080000;
		}
		if(app.old_ply_act_num != -1){
			app.scr_hensu[3700] |= 0x0008;
			app.ply_act_num = app.old_ply_act_num;
			app.old_ply_act_num = -1;
		}
		// The character at ply_act_num is put on the player's x, with y = player y + 8 - (its
		// height - 1). For example, 600 + 8 - 47 = 561 for a height of 48. It faces 3 unless it is
		// character 1, and characters 0 and 1 also get their fixed-point copies updated.
		if((app.scr_hensu[3700] & KEY_DIR_SC_UP) != 0){
			if(app.ply_act_num > 0){
				chipy = (short)(app.gchr_y[num] + 8 - (app.gchr_atr_size_y[app.ply_act_num]-1));
				app.gchr_x[app.ply_act_num] = app.gchr_object_x[app.ply_act_num] = chipx;
				app.gchr_y[app.ply_act_num] = app.gchr_object_y[app.ply_act_num] = chipy;
				if(app.ply_act_num != 1){
					muki = 3;
				}
				app.gchr_muki[app.ply_act_num] = app.gchr_move_muki[app.ply_act_num] = (sbyte)muki;
				if(app.ply_act_num < 2){
					app.ply_fmov_x[app.ply_act_num] = app.gchr_x[app.ply_act_num] << 16;
					app.ply_fmov_y[app.ply_act_num] = app.gchr_y[app.ply_act_num] << 16;
					app.ply_fmov_muki[app.ply_act_num] = app.gchr_muki[app.ply_act_num];
				}
			}else if(app.old_ply_act_num == -1){
				app.scr_hensu[3700] &= (short)(~0x040C);
			}else{
				app.scr_hensu[3700] |= 0x0008;
				app.ply_act_num = app.old_ply_act_num;
				app.old_ply_act_num = -1;
			}
		}
	}
	// A fall drawing in progress is reset to zoom 100, and the per-player copy is reset for
	// characters 0 and 1.
	if(app.draw_fall_line != 0){
		app.draw_fall_line = 0;
		app.draw_chr_zoom = 100;
		app.chr_eve_num = app.chr_eve_num_sub = app.chr_eve_fal_siz = -1;
		if(num < 2){
			app.draw_fall_line_fall[num] = 0;
			app.draw_chr_zoom_fall[num] = 100;
		}
	}
	app.now_chr_worp_flg = 1;
	if(num == app.plyIdx){		//// このキャラクターのＸＹ位置で 物置や店にワープゾーンがあるか見る
		map_top_obj_chk(app);
	}
}

/// <summary>
/// Returns the index of the first character, scanning from the highest index, whose distance from
/// (x, y) by sub_dis_get_light is under num's width minus 16; a width of 48 means under 32. Only
/// characters that pass chk_scr_area and gchr_chk_life and lack the KEY_DIR_18 flag count. When
/// none qualifies, the loop runs out and -1 is returned.
/// </summary>
int chr_touch_chk(gameSystem.GameLib app,int num,short x,short y){
	int ply_num;
	int i,max;

	max = app.eveChrCnt - 1;
	for(ply_num = max;ply_num >= 0;--ply_num){
		// For the active player, gchr_rinsetu_idx is returned as soon as the scan reaches it,
		// before the self, type and distance checks.
		if(num == app.plyIdx){
			if(gchr_rinsetu_idx == ply_num){
				return ply_num;
			}
		}
		if(ply_num == num || 
		    app.gchr_char_type[ply_num] == 14){
			continue;
		}
		if(chk_scr_area(app,ply_num,app.gchr_x[ply_num],app.gchr_y[ply_num],0,0)){
		    if(!gchr_chk_life(app,ply_num)){
			    continue;
		    }
		    if((app.gchr_flg[ply_num] & KEY_DIR_18) != 0){
			    continue;
		    }
			i = sub_dis_get_light(app,x,y,app.gchr_x[ply_num],
										  app.gchr_y[ply_num]);

			if(i < (app.gchr_atr_size_x[num]-16)){
				break;
			}
		}
	}
	return ply_num;
}



/// <summary>
/// Ends the loop move found by move_chr_chk. move_pos_idx is set to move_pos_cnt and the object
/// position is set to the current one, so the character stops where it is. The loop flags are
/// cleared, and characters 0 and 1 get their fixed-point copies refreshed.
/// </summary>
void move_lop_end_set(gameSystem.GameLib app,int num){
	int lop_chr;
	lop_chr = move_chr_chk(app,num);
	if(lop_chr >= 0){
		app.move_pos_idx[lop_chr] = app.move_pos_cnt[lop_chr];
		app.gchr_object_x[num] = app.gchr_x[num];
		app.gchr_object_y[num] = app.gchr_y[num];
		app.move_lop_flg[lop_chr] = 0;
		app.move_lop_chr = -1;
		if(num < 2){
			app.ply_fmov_x[num] = app.gchr_x[num] << 16;
			app.ply_fmov_y[num] = app.gchr_y[num] << 16;
		}
	}
}

bool gctrl_Scr_event_go_chk(gameSystem.GameLib app,short ev_num){
	return gctrl_Scr_event_go_chk_sub(app,ev_num,0);
}

/// <summary>
/// Looks up the action at scr_label[scr_hensu[KEY_DIR_1]] for event character ev_num. Mode 0 starts
/// the action; any other mode only reports whether it would start. In both modes, scr_move_flg and
/// the saved slots at 2, 10 and 3700+14/16 are written once the first checks pass.
/// </summary>
bool gctrl_Scr_event_go_chk_sub(gameSystem.GameLib app,short ev_num,sbyte mode){
	bool ret = false;
	int act_num;
	app.scr_move_flg = 4;		//ジャンプにする
	if( (app.gchr_flg[ev_num] & 0x20000000) == 0 && 
		app.scr_flg[ KEY_DIR_22 ] == 0 && 
		app.scr_hensu[3] == 0 && 
		app.gchr_char_type[ev_num] != 1)
	{
		app.scr_hensu[2] = app.scr_hensu[ KEY_DIR_1 ];
		app.scr_hensu[10] = ev_num;
		app.scr_hensu[3700+14 + app.plyIdx] = app.gchr_object_x[app.plyIdx];	//// ポッと出ては消えるイベントの再現
		app.scr_hensu[3700+16 + app.plyIdx] = app.gchr_object_y[app.plyIdx];
		act_num = scr_action_chk_sub(app,app.scr_label[app.scr_hensu[ KEY_DIR_1 ]],
								  tbl_make_base[1],tbl_make_makFlg[1],mode);
		// A byte code of 0 after the action means nothing runs and false is returned. KEY_DIR_8
		// also needs eve_msg_go_chk to pass.
		if(act_num >= 0){
			int bt = get_byte_code(app,act_num+1);
			if(bt != 0){
				int go_flg = 1;
				if(bt == KEY_DIR_8){
					if(!eve_msg_go_chk(app)){
						go_flg = 0;
					}
				}
				// This clears makParCnt, a jump queued by worp_pos_para_set, even when the action
				// then does not start or the mode is not 0.
				if(bt == 4 && app.set_par_flg == 0){
					app.makParCnt = 0;
				}

				if(go_flg == 1){
					if(mode == 0){
						app.movKey = 0;
						app.eve_chr_num = ev_num;
						app.scr_hensu[3] = (short)bt;
						app.scr_hensu[0] = 2;
						app.scr_flg[KEY_DIR_22] = 1;
						app.scr_hensu[3700+4] = (short)app.plyIdx;

						scr_eve_move_suikomi_init(app);	///イベント移動キャラクターの吸い込み初期化

						app.scr_msg_next_cnt = 0;
					}
					ret = true;
				}
			}
		}
	}
	return ret;
}

/// <summary>
/// The item is tested at (x+12, y+12) against the active player's box. This box is inclusive at
/// both ends of the full size, so it is one unit wider than line_hit_chk's.
/// </summary>
void ply_getItem_chk(gameSystem.GameLib app,int num,int x,int y,int item){
	int typ;
	x += 12;
	y += 12;
	if(x >= app.gchr_x[app.plyIdx] && 
	   x <= (app.gchr_x[app.plyIdx]+app.gchr_atr_size_x[app.plyIdx]) &&
	   y >= app.gchr_y[app.plyIdx] && 
	   y <= (app.gchr_y[app.plyIdx]+app.gchr_atr_size_y[app.plyIdx]))
	{
		// Bit 0x4000 selects a timed item: its low 12 bits index bos_war_item_stat_tbl. For
		// example, 0x4005 reads row 5, whose column 9 of 600 starts a 600-call effect, and whose
		// zero columns 7 and 8 leave HP and the counter alone.
		if((item & 0x4000 ) != 0){
			item &= 0x0fff;
			bos_war_item_get(app,item);
			snd_req_sub(app,KEY_DIR_SC_DN,1);
			app.itemDspCnt[num] = 0;
			return;
		}
		int item_attr = item_dat_tbl[item][0];
		// Items whose item_dat_tbl attribute has bit 0x10 only reset selUse. Others go through
		// item_chk and then set scr_hensu[3] to 59 with scr_hensu[0] at 1.
		if((item_attr & 0x10) != 0){
			typ = item_dat_tbl[item][2];
			app.selUse = 0;
		}else{
			item_chk(app,item,1);
			app.scr_hensu[3] = 59;
			app.scr_hensu[0] = 1;
		}
		snd_req_sub(app,KEY_DIR_SC_DN,1);
		app.itemDspCnt[num] = 0;
	}
}


void bos_war_item_init(gameSystem.GameLib app){
	app.bosWarItemGetNum = -1;
	app.bosWarItemGetTim = app.bosWarItemGetTimMax = 0;
}

/// <summary>
/// A positive duration replaces any running effect and its maximum; a duration of 0 or below clears
/// the effect instead. Each do/while(false) block runs once.
/// </summary>
void bos_war_item_get(gameSystem.GameLib app,int item){
	int add_time = bos_war_item_stat_tbl[item][9];
	if(add_time > 0){
		app.bosWarItemGetNum = (short)item;
		app.bosWarItemGetTim = app.bosWarItemGetTimMax = (short)add_time;
	}else{
		bos_war_item_init(app);
	}
	int add_par = bos_war_item_stat_tbl[item][7];
	if(add_par != 0){
		if(add_par > 0){
			int ply_num,par_status,max,cur,pre;
			int flg=0;
			do{
				pre = add_par;
				ply_num = app.plyIdx;
				par_status = app.scr_hensu[269 + ply_num];
				max = 0;
				// Raises HP by a percentage of the maximum at scr_hensu[3700+20+par_status],
				// capped at that maximum, and mirrors the result into 3700+18. With a maximum of
				// 300, HP 250 and 20%, the gain of 60 is cut to 50. The sound plays only when HP
				// rose.
				if(par_status >= 0 && par_status < 2){
					max = app.scr_hensu[3700+20 + par_status];
					add_par = max;
					cur = app.gchr_hp[ply_num];
					if(cur < max){
						add_par = add_par * pre / 100;
						if(cur + add_par > max){
							add_par = max - cur;
						}
						cur += add_par;
						app.gchr_hp[ply_num] = (short)cur;
						app.scr_hensu[3700+18 + par_status] = app.gchr_hp[ply_num];
						flg = 1;
					}
				}
				if(flg != 0){
					snd_req_sub(app,KEY_DIR_11,1);
				}
			}while(false);
		}
	}
	add_par = bos_war_item_stat_tbl[item][8];
	if(add_par != 0){
		if(add_par > 0){
			int ply_num,par_status,max,cur,pre;
			int flg=0;
			do{
				pre = add_par;
				ply_num = app.plyIdx;
				par_status = app.scr_hensu[269 + ply_num];
				max = 0;
				// Fills the counter that boots_ctrl and spike_chk consume by a percentage of its
				// maximum at 3700+24, capped in the same way as HP.
				if(par_status >= 0 && par_status < 2){
					max = app.scr_hensu[3700+24 + par_status];
					add_par = max;
					cur = app.scr_hensu[3700+22 + par_status];
					if(cur < max){
						add_par = add_par * pre / 100;
						if(cur + add_par > max){
							add_par = max - cur;
						}
						cur += add_par;
						app.scr_hensu[3700+22 + par_status] = (short)cur;
						flg = 1;
					}
				}
				if(flg != 0){
					snd_req_sub(app,KEY_DIR_11,1);
				}
			}while(false);
		}else{
			int ply_num,par_status,cur;
			int flg=0;
			int pre;
			// A negative column 8 removes that percentage of the maximum, never going below 0, and
			// only when the counter is above 0.
			pre = add_par * -1;
			do{
				ply_num = app.plyIdx;
				par_status = app.scr_hensu[269 + ply_num];
				if(par_status >= 0 && par_status < 2){
					if(app.scr_hensu[3700+22 + par_status] > 0){
						add_par = app.scr_hensu[3700+24 + par_status];
						add_par = add_par * pre / 100;
						cur = app.scr_hensu[3700+22 + par_status];
						cur -= add_par;
						if(cur < 0){
							cur = 0;
						}
						app.scr_hensu[3700+22 + par_status] = (short)cur;
						flg = 1;
					}
				}
				if(flg != 0){
					snd_req_sub(app,KEY_DIR_11,1);
				}
			}while(false);
		}
	}
}

/// <summary>
/// Returns 1 while an effect has time left and play is not paused. The pause test is scr_msg_wait
/// being 3 or 9, or Scr_lock_chk holding.
/// </summary>
int bos_war_item_ctrl_now(gameSystem.GameLib app){
	int ret = 0;
	if(app.bosWarItemGetTim > 0){
		if((app.scr_msg_wait != 3) &&
		   (app.scr_msg_wait != 9) &&
		   Scr_lock_chk(app) == false)
		{
			ret = 1;
		}
	}
	return ret;
}


/// <summary>
/// The timer moves only on calls where bos_war_item_ctrl_now allows it, so a 600-call effect lasts
/// 600 unpaused calls. It is cleared through bos_war_item_init on reaching 0.
/// </summary>
void bos_war_item_ctrl(gameSystem.GameLib app){
	if(bos_war_item_ctrl_now(app) != 0){
		app.bosWarItemGetTim--;
		if(app.bosWarItemGetTim <= 0){
			bos_war_item_init(app);
		}
	}
}


}
