/*
 * Declares the nested data types that gameSystem keeps its shared state and lookup tables in. Most
 * are plain records whose constructors narrow and store their arguments. A few also carry
 * behaviour. FootPrint ages each instance on every Run call and prunes finished ones from one
 * static list. SetumeiWinCtrl turns a short parameter array into a window rectangle. ImgCtrl
 * drives a Unity GameObject with a GUITexture, either directly or through iTween tweens, and
 * MoveCalc reads the animated values back. ImgCtrl needs Req to create its GameObject before
 * MoveCalc or Exit have anything to act on.
 */
using System;
using System.Collections.Generic;

public partial class gameSystem
{
    /// <summary>
    /// Holds a label with up to 16 integer values; value_cnt is kept apart from the array length,
    /// which stays fixed at 16.
    /// </summary>
    public class VersionData
    {
        public string				label;
        public int				value_cnt;
        public	int[]			value = new int[16];
        public VersionData(){
            clear();
        }
        /// <summary>
        /// Resets only label and value_cnt; the 16 entries of value keep whatever they held, so
        /// readers must rely on value_cnt rather than on zeroed slots.
        /// </summary>
        public void clear(){
            label = string.Empty;
            value_cnt = 0;
        }
    }

    /// <summary>
    /// One step of a pattern animation: a count and two pattern numbers. Each is narrowed to short
    /// in the default unchecked context, so an input outside the short range wraps rather than
    /// throwing.
    /// </summary>
    private class PTN_DRAW
    {
        public short cnt;
        public short[] ptn = new short[2];
        public PTN_DRAW(int _cnt, int ptn1, int ptn2)
        {
            cnt = (short)_cnt;
            ptn[0] = (short)ptn1;
            ptn[1] = (short)ptn2;
        }
    }

    /// <summary>
    /// Pattern animation state: tbl is the step table, and ptn_idx and ptn_cnt look like the
    /// position within it. All fields start as null or zero, so tbl and cut must be assigned before
    /// any indexing.
    /// </summary>
    private class GCHR_PTN_CTRL
    {
        public PTN_DRAW[] tbl;
        public short[] cut;
        public short num;
        public short img;
        public short ptn_idx;
        public short ptn_cnt;
    }

    /// <summary>
    /// Shared per-run state for menus, sound, input, fonts and effects, grouped in one object.
    /// Every array is allocated at a fixed size here, so any index used against it must stay below
    /// that size.
    /// </summary>
    private class SHARED_DATA
    {							// ＳＨＡＲＥＤ＿ＤＡＴＡ
        public long menuKeyChk;
        public int _soundFlg;
        public short menu_ply_idx;
        public int bgm_no;
        public int bgm_wait;
        public int offwidth;
        public int offheight;
        public short alpha_mode;
        public sbyte back_shake;
        public int err_code;
        public int enable_vol;
        public int dialog_put_flg;
        public int crack_flg;
        public int spc_record_flg;
        public sbyte precious_menu_flg;
        public sbyte result_menu_flg;
        public int touch_sensor_flg;
        public int sys_key_req_wait;
        public int analog_gage_y;
        public int analog_key_dir_idx_old;
        public short cut_cen_idx;
        public int spr_req_cnt;
        public long analog_key_dir_flg;
        public long analog_key_dir_flg_old;
        public int frate_high;
        /// <summary>
        /// 256 slots of image numbers, all zero until assigned.
        /// </summary>
        public int[] all_img = new int[256];
        public int system_nor_font;
        public int system_small_font;
        public int system_font;
        public int[] sys_tex_font = new int[19];
        public int sys_window_flg;
        public int syswindow_key_on_wait;
        public int chr_key_icon_flg;
        public int key_spr_not_draw;
        public int not_chg_bgm;
        public short draw_counter;
        public sbyte pause_flg;
        public float sound_main_vol;
        public int sound_init_flg;
        public int se_not_req;
        public int sound_all_stop_flg;
        public int menu_select_flg;
        public int StringEdgeFlg;
        public int texture_spr_zoom;
        public int main_menu_flg;
        public sbyte scr_bgm_set_flg;
        public sbyte system_key_wait;
        public bool gamIniFlg;
        public int menu_str_num;
        public int menu_spr_start_no;
        public int sys_spc_col_flg;
        /// <summary>
        /// A 4 by 4 grid of pattern numbers, addressed with two indices.
        /// </summary>
        public short[,] menu_spr_ptn = new short[4, 4];
        /// <summary>
        /// Creating this array allocates 11 references, but each KeyOfs element is null until it is
        /// assigned a new object.
        /// </summary>
        public KeyOfs[] key_disp_ofs = new KeyOfs[11];
        public short[] one_draw_efe_idx = new short[35];
        public int sys_2d_ofs_x;
        public int sys_2d_ofs_y;
        public int[] analog_gage_x_w = new int[4];
        public int[] analog_gage_y_w = new int[4];
        public int fill_tex_no;
        public int map_write_texture;
        /// <summary>
        /// Fixed at 436 entries; effect indices used against it must stay below that count.
        /// </summary>
        public short[] efe_tex_center = new short[436];
        public int old_color_r;			// ｂｅｇｉｎＤｒａｗ＿Ｓｅｔ　Ｒ　（保険用）
        public int old_color_g;			// ｂｅｇｉｎＤｒａｗ＿ＳｅｔＣｏｌｏｒ＿４　Ｇ　（２Ｄ３Ｄ完全対応レンダ用）
        public int old_color_b;			// ｂｅｇｉｎＤｒａｗ＿ＳｅｔＣｏｌｏｒ＿４　Ｂ　（２Ｄ３Ｄ完全対応レンダ用）
        public int old_color_a;			// ｂｅｇｉｎＤｒａｗ＿ＳｅｔＣｏｌｏｒ＿４　Ａ　（２Ｄ３Ｄ完全対応レンダ用）
        public int now_col;
        public int draw_string_add_x;		// ＤＲＡＷ＿ＳＴＲＩＮＧ＿ＡＤＤ＿Ｘ
        public int code_string_add_x_w;		// ＳＹＳＴＥＭ＿ＣＯＤＥ＿ＳＴＲＩＮＧ＿ＡＤＤ＿Ｘ　ｗ
        public int sys_flag_3gs;
        public sbyte effect_data_num;	// ＥＦＦＥＣＴ＿ＤＡＴＡ＿ＮＵＭ
        public int dl_file_per;
        public int dl_file_mode;
        public int chg_bgm;
        public sbyte now_effect_draw_flg;
        public int scr_bgm_stop;
        /// <summary>
        /// The five efe_buff_data arrays each hold 200 entries, so one index in the range 0 to 199
        /// addresses the matching x, y, z, flag and effect number together.
        /// </summary>
        public short[] efe_buff_data_x = new short[200];
        public short[] efe_buff_data_y = new short[200];
        public short[] efe_buff_data_z = new short[200];
        public short[] efe_buff_data_flg = new short[200];
        public short[] efe_buff_data_efe_no = new short[200];
        public short efe_req_idx_start;
        public sbyte efe_chr_draw_flg;
        public sbyte wait_ofs;
        public int menu_one_select;
        public int _cur_sel_wait;
        public int _selNum;
        public int _cur_next;
        public int _cur;
        public int not_sel_cnt;
        public int key_off_stop_cnt;
        public int menu_timer;
        public int key_deg;
        public int efe_pri;
        public int eve_skip_adr;
        public int kyu_timer;
        public int btl_scr_ofs_x;
        public int btl_scr_ofs_x_sub;
        public int btl_scr_ofs_spd;
        public sbyte draw_3d_flg;
        public sbyte sprite_hanten_flg;
        public sbyte effect_req_cnt;
    }

    private class COBWEB_DAT
    {
        public sbyte typ;		// ＣＯＢＷＥＢ＿ＴＹＰ＿＊＊＊＊
        public sbyte ini;
        public short posX;
        public short posY;
        public short sizX;
        public short sizY;
        public short ptntyp;
        /// <summary>
        /// Stores one cobweb entry. Every argument is narrowed, type and ini to sbyte (range -128
        /// to 127) and the rest to short, so larger inputs wrap.
        /// </summary>
        public COBWEB_DAT(int _typ, int _ini, int _posX, int _posY, int _sizX, int _sizY, int _ptntyp){
            typ = (sbyte)_typ;
            ini = (sbyte)_ini;
            posX = (short)_posX;
            posY = (short)_posY;
            sizX = (short)_sizX;
            sizY = (short)_sizY;
            ptntyp = (short)_ptntyp;
        }
    }

    /// <summary>
    /// Pairs an array of cobweb entries with a map number. The array is kept by reference, so later
    /// edits to the caller's array are seen through adr.
    /// </summary>
    private class COBWEB_TBL
    {
        public COBWEB_DAT[] adr;
        public short mapNum;		// ＭＡＰ＿ｎｕｍ
        public COBWEB_TBL(COBWEB_DAT[] _adr, int _mapNum){
            adr = _adr;
            mapNum = (short)_mapNum;
        }
    }

    private class COBWEB_TCB
    {
        public sbyte act;			// 状態
        public sbyte ptn;			// ＣＯＢＷＥＢ＿ＲＩＮＧ＿ＰＴＮ＿Ｓ＊＊＊
        public sbyte ptn_mem;		// 表示してた図形（基本的に リングパターンに対する） もし 前のリングのパターンと違えば 前のを消す
        public sbyte par;
        public short timer;
    }

    private class COBWEB_CTRL
    {
        public COBWEB_TCB[] tcb;
        public sbyte typ;		// ＣＯＢＷＥＢ＿ＴＹＰ＿＊＊＊＊
        public sbyte ini;			// 初期化
        public short ptntyp;		// ＣＯＢＷＥＢ＿ＰＴＮ＿Ｓ＊＊＊
        public short posX, posY;	// 否ならば 左上
        public short sizX, sizY;	// 合成されたパターンのサイズ
        public short mapX, mapY;	// 総合マップの最大ＸＹ
        public short cntX, cntY;	// 合成されたパターンの数
    }

    /// <summary>
    /// A fading mark with a 60-frame life. The static _list holds the live instances, and the
    /// static Remove and Clear work on that list.
    /// </summary>
    public class FootPrint
    {
        /// <summary>
        /// The constructor does not add the new instance to _list; the caller must do that, or
        /// Remove and Clear will never see it. count rises on every construction, even when the
        /// instance is never listed.
        /// </summary>
        public FootPrint(int image, int x, int y)
        {
            this.image = image;
            this.x = x;
            this.y = y;
            this.time = 60;
            this.alpha = 60;
            this.endFlag = false;
            FootPrint.count++;
        }

        /// <summary>
        /// Each call lowers time and alpha by one until time hits zero, and the next call sets
        /// endFlag. Starting from 60, calls 1 to 60 count down to 0 and call 61 marks the print
        /// finished.
        /// </summary>
        public void Run()
        {
            if (this.time <= 0)
            {
                this.endFlag = true;
            }
            else
            {
                this.time--;
                this.alpha--;
            }
        }

        /// <summary>
        /// Walks the list from the end, so RemoveAt does not shift entries that are still to be
        /// checked. A forward loop would skip the element after each one removed.
        /// </summary>
        public static void Remove()
        {
            for (int i = FootPrint._list.Count - 1; i >= 0; i--)
            {
                if (FootPrint._list[i].endFlag)
                {
                    FootPrint._list.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Empties _list one element at a time from the end. count is left unchanged.
        /// </summary>
        public static void Clear()
        {
            for (int i = FootPrint._list.Count - 1; i >= 0; i--)
            {
                FootPrint._list.RemoveAt(i);
            }
        }

        public int x;
        public int y;
        public int image;
        public int alpha;
        public bool endFlag;
        /// <summary>
        /// Private, so outside code sees the remaining life only through endFlag and alpha, which
        /// both start at 60.
        /// </summary>
        private int time;
        public static List<FootPrint> _list = new List<FootPrint>();
        public static int count;
        /// <summary>
        /// Static flag shared by all footprints; nothing in this class reads or writes it.
        /// </summary>
        public static bool cnt;
    }

    /// <summary>
    /// Screen layout of one on-screen key: position, size, offsets, hit size, clamp range and area
    /// edges, all narrowed to short.
    /// </summary>
    private class KeyPos
    {
        public short				posX;
        public short				posY;
        public short				sizX;
        public short				sizY;
        public short				ofsX;
        public short				ofsY;
        public short				hitX;
        public short				hitY;
        public short				minX;
        public short				minY;
        public short				maxX;
        public short				maxY;
        public short				areaL;
        public short				areaR;
        public short				areaU;
        public short				areaD;
        public short[]				rendou;
        public KeyPos(int posX, int posY, int sizX, int sizY, int ofsX, int ofsY, int hitX, int hitY, int minX, int minY, int maxX, int maxY, int areaL, int areaR, int areaU, int areaD, short[] rendou)
        {
            this.posX = (short)posX;
            this.posY = (short)posY;
            this.sizX = (short)sizX;
            this.sizY = (short)sizY;
            this.ofsX = (short)ofsX;
            this.ofsY = (short)ofsY;
            this.hitX = (short)hitX;
            this.hitY = (short)hitY;
            this.minX = (short)minX;
            this.minY = (short)minY;
            this.maxX = (short)maxX;
            this.maxY = (short)maxY;
            this.areaL = (short)areaL;
            this.areaR = (short)areaR;
            this.areaU = (short)areaU;
            this.areaD = (short)areaD;
            // rendou is stored by reference, not copied, so several KeyPos built from one array
            // share its contents.
            this.rendou = rendou;
        }
    }

    /// <summary>
    /// An explanation-window entry: two title strings and eight item numbers, each paired with an
    /// rnd value at the same index.
    /// </summary>
    public class SetumeiWinTbl
    {
        public string[] title = new string[2];
        public int[] item = new int[8];
        public int[] rnd = new int[8];
        public SetumeiWinTbl() { }

        /// <summary>
        /// The arguments arrive as interleaved item and rnd pairs but are split into two arrays.
        /// For example, item3 and rnd3 both land at index 3 of their arrays.
        /// </summary>
        public SetumeiWinTbl(string title0, string title1,
                             int item0, int rnd0, int item1, int rnd1,
                             int item2, int rnd2, int item3, int rnd3,
                             int item4, int rnd4, int item5, int rnd5,
                             int item6, int rnd6, int item7, int rnd7)
        {
            this.title[0] = title0;
            this.title[1] = title1;
            this.item[0] = item0;
            this.item[1] = item1;
            this.item[2] = item2;
            this.item[3] = item3;
            this.item[4] = item4;
            this.item[5] = item5;
            this.item[6] = item6;
            this.item[7] = item7;
            this.rnd[0] = rnd0;
            this.rnd[1] = rnd1;
            this.rnd[2] = rnd2;
            this.rnd[3] = rnd3;
            this.rnd[4] = rnd4;
            this.rnd[5] = rnd5;
            this.rnd[6] = rnd6;
            this.rnd[7] = rnd7;
        }

        /// <summary>
        /// Builds new title, item and rnd arrays and copies each element, so changing the clone's
        /// arrays leaves this table untouched. The strings themselves are shared, which is harmless
        /// because C# strings cannot be changed.
        /// </summary>
        public SetumeiWinTbl CloneWinTbl()
        {
            SetumeiWinTbl tbl = new SetumeiWinTbl();
            tbl.title[0] = this.title[0];
            tbl.title[1] = this.title[1];
            tbl.item[0] = this.item[0];
            tbl.item[1] = this.item[1];
            tbl.item[2] = this.item[2];
            tbl.item[3] = this.item[3];
            tbl.item[4] = this.item[4];
            tbl.item[5] = this.item[5];
            tbl.item[5] = this.item[5];
            tbl.item[5] = this.item[5];
            tbl.item[6] = this.item[6];
            tbl.item[7] = this.item[7];
            tbl.rnd[0] = this.rnd[0];
            tbl.rnd[1] = this.rnd[1];
            tbl.rnd[2] = this.rnd[2];
            tbl.rnd[3] = this.rnd[3];
            tbl.rnd[4] = this.rnd[4];
            tbl.rnd[5] = this.rnd[5];
            tbl.rnd[5] = this.rnd[5];
            tbl.rnd[5] = this.rnd[5];
            tbl.rnd[6] = this.rnd[6];
            tbl.rnd[7] = this.rnd[7];
            return tbl;
        }
    }

    /// <summary>
    /// Placement and style of an explanation window. num is -1 while cleared, and set fills every
    /// field from a parameter array.
    /// </summary>
    public class SetumeiWinCtrl
    {
        public int type;
        public int num;
        public int pos;
        public int x;
        public int y;
        public int w;
        public int h;
        public int tofy;
        public int tady;
        public int iofy;
        public int iady;
        public int fsize;
        public int fcol;
        public int tcol;
        /// <summary>
        /// Holds 0 and 278, the same two x values that set derives for the left and right placement
        /// codes.
        /// </summary>
        private int[] SetumeiWinPosXTbl = new int[] { 0, 278 };
        public SetumeiWinCtrl() { }

        public void init() { this.clear(); }

        /// <summary>
        /// Only num is reset to -1; the other fields keep their last values until the next set.
        /// </summary>
        public void clear() { this.num = -1; }

        /// <summary>
        /// Reads para[0] to para[5] only when cnt is larger than the index, so para needs at least
        /// min(cnt, 6) entries; anything past index 5 is ignored. Each missing entry keeps the
        /// default listed below, and with cnt 0 num becomes -1, the same as the cleared state.
        /// </summary>
        public void set(int[] para, int cnt, int ofx)
        {
            int		a = 0;
            int		from = -1;
            // Defaults for y, width and height, used when cnt is 3, 4 or 5 or less.
            int		b = 88;
            int		c = 362;
            int		d = 392;
            int		posset = -1;
            int		typ = 0;
            int		ofsy = 14;
            int		adsy = KEY_DIR_22;
            int		ifsy = 92;
            int		iady = KEY_DIR_22;
            int		fsiz = KEY_DIR_18;
            int		fcol = 0xffffff;
            int		tcol = 0xffff;
            if (cnt > 0){
                from = para[0];
            }
            if (cnt > 1){
                posset = para[1];
            }
            if (cnt > 2){
                b = para[2];
            }
            if (cnt > 3){
                c = para[3];
            }
            if (cnt > 4){
                d = para[4];
            }
            if (cnt > 5){
                typ = para[5];
            }
            // posset 10000 and 10001 are placement codes, not coordinates. 10000 puts x at -ofx,
            // 10001 at 278 + ofx (ofx 10 gives 288), and any other value is used as x directly.
            if( posset == 10000 ){
                a = -ofx;
            }
            else if (posset == 10001)
            {
                a = 278 + ofx;
            }
            else
            {
                a = posset;
            }

            this.type = typ;
            this.num = from;
            // pos keeps the raw code, so callers can still tell whether a placement code or a
            // plain coordinate was given.
            this.pos = posset;
            this.x = a;
            this.y = b;
            this.w = c;
            this.h = d;
            this.tofy = ofsy;
            this.tady = adsy;
            this.iofy = ifsy;
            this.iady = iady;
            this.fsize = fsiz;
            this.fcol = fcol;
            this.tcol = tcol;
        }
    }

    private class KeyOfs
    {
        public short ofsX;
        public short ofsY;
    }

    /// <summary>
    /// Links an item range to a pair of picture numbers. The shorter constructors default itemEd to
    /// 0 and colIdx to -1.
    /// </summary>
    private class ItemTbxPicChangeTbl
    {
        public int		picCl;
        public int		picOp;
        public int		itemSt;
        public int		itemEd;
        public int		colIdx;
        public ItemTbxPicChangeTbl() {}

        public ItemTbxPicChangeTbl(int picCl, int picOp, int itemSt)
        {
            this.picCl = picCl;
            this.picOp = picOp;
            this.itemSt = itemSt;
            this.itemEd = 0;
            this.colIdx = -1;
        }

        public ItemTbxPicChangeTbl(int picCl, int picOp, int itemSt, int itemEd)
        {
            this.picCl = picCl;
            this.picOp = picOp;
            this.itemSt = itemSt;
            this.itemEd = itemEd;
            this.colIdx = -1;
        }

        public ItemTbxPicChangeTbl(int picCl, int picOp, int itemSt, int itemEd, int colIdx)
        {
            this.picCl = picCl;
            this.picOp = picOp;
            this.itemSt = itemSt;
            this.itemEd = itemEd;
            this.colIdx = colIdx;
        }
    }

    /// <summary>
    /// A wait request for the message system: a command string with an index and a data value.
    /// </summary>
    public class MessageGameWaitPara
    {
        public string cmd;
        public int idx;
        public int dat;

        public MessageGameWaitPara(string cmd, int idx, int dat)
        {
            this.cmd = cmd;
            this.idx = idx;
            this.dat = dat;
        }
    }

    /// <summary>
    /// One queued string draw: float position and extents, colour, flags, the text, an integer clip
    /// rectangle and the font index.
    /// </summary>
    private class FontStrReqPos
    {
        public float x;
        public float y;
        public float r;
        public float b;
        public float ofx;
        public float ofy;
        public UnityEngine.Color col;
        public int flg;
        public string str;
        public int cx;
        public int cy;
        public int cw;
        public int ch;
        public int font_idx;
    }

    /// <summary>
    /// A class, not a struct, so assigning a Pos2Int shares the object; ImgCtrl relies on this when
    /// it stores the caller's positions.
    /// </summary>
    private class Pos2Int
    {
        public int x;
        public int y;
        public Pos2Int() { x = 0; y = 0; }
        public Pos2Int(int x, int y) { this.x = x; this.y = y; }
    }

    private class RectInt
    {
        public int x;
        public int y;
        public int width;
        public int height;
        public RectInt() { x = 0; y = 0; width = 0; height = 0; }
        public RectInt(int x, int y, int width, int height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    /// <summary>
    /// Tracks one image's current and target position, scale, alpha and colour, and owns the
    /// GameObject that shows it.
    /// </summary>
    private class ImgCtrl
    {
        public bool act;
        public string name;
        public Pos2Int pos;
        public Pos2Int sca;
        public int alp;
        public int rgb;
        public UnityEngine.Color color;
        public Pos2Int posDst;
        public Pos2Int scaDst;
        public int alpDst;
        public int rgbDst;
        public float time;
        public string easeType;
        public UnityEngine.GameObject gobj;
        public ImgCtrl()
        {
            this.act = false;
            this.name = string.Empty;
            this.pos = new Pos2Int(0,0);
            this.sca = new Pos2Int(0,0);
            // alp and alpDst are percentages from 0 to 100, and -1 in rgb marks that no colour has
            // been set.
            this.alp = 100;
            this.rgb = -1;
            this.color = new UnityEngine.Color(1f,1f,1f,1f);
            this.posDst = new Pos2Int(0,0);
            this.scaDst = new Pos2Int(0,0);
            this.alpDst = 100;
            this.rgbDst = -1;
            this.time = 0;
            this.easeType = "easeOutExpo";
            this.gobj = null;
        }

        /// <summary>
        /// Converts rgb and alp into a Color, records the targets, then either tweens or sets the
        /// GameObject. time 0 or less applies the values at once. A positive time updates only the
        /// targets, and pos, sca, alp, rgb and color follow only when MoveCalc reads them back.
        /// </summary>
        public void Req(string name, Pos2Int pos, Pos2Int sca, int alp, int rgb, float time, string easeType)
        {
            UnityEngine.Color col;
            // Each channel is masked to 8 bits and scaled to 0 to 1. For example, rgb 0x00ff00
            // gives g = 255/255 = 1, and alp 50 gives a = 0.5.
            col.r = (rgb >> KEY_DIR_2 & 255) / 255f;
            col.g = (rgb >> 8 & 255) / 255f;
            col.b = (rgb >> 0 & 255) / 255f;
            col.a = alp / 100f;

            if (sca == null)
            {
                // A missing scale defaults to 100 by 100 rather than to the 0 by 0 set in the
                // constructor.
                sca = new Pos2Int(100,100);
            }

            this.act = true;
            this.name = name;
            if (time <= 0)
            {// 即時反応
                // pos and posDst now refer to the caller's Pos2Int object, so MoveCalc's writes to
                // pos also change posDst and the caller's object.
                this.pos = pos;
                this.sca = sca;
                this.alp = alp;
                this.rgb = rgb;
                this.color = col;
            }
            this.posDst = pos;
            this.scaDst = sca;
            this.alpDst = alp;
            this.rgbDst = rgb;
            this.time = time;
            this.easeType = easeType;

            if (this.gobj != null)
            {
                // Starts three iTween tweens with the same ease type and duration, so position,
                // scale and colour arrive together.
                if (this.time > 0)
                {
                    iTween.MoveTo(this.gobj,iTween.Hash("x",this.posDst.x,"y",this.posDst.y,"easetype",this.easeType,"time",this.time));
                    iTween.ScaleTo(this.gobj,iTween.Hash("x",this.scaDst.x,"y",this.scaDst.y,"easetype",this.easeType,"time",this.time));
                    iTween.ColorTo(this.gobj,iTween.Hash("color",col,"easetype",this.easeType,"time",this.time));
                }
                else
                {
                    this.gobj.transform.position = new UnityEngine.Vector3((float)this.posDst.x, (float)this.posDst.y, 0);
                    // The z scale is set to 0 on both paths.
                    this.gobj.transform.localScale = new UnityEngine.Vector3((float)this.scaDst.x,(float)this.scaDst.y,0);
                    this.gobj.GetComponent<UnityEngine.GUITexture>().color = col;
                }
            }
            else
            {
                // On the first Req the object is created already at the target, with no tween,
                // even when time is positive. Only later calls on an existing object animate.
                this.gobj = new UnityEngine.GameObject();
                this.gobj.AddComponent<UnityEngine.GUITexture>();
                this.gobj.transform.position = new UnityEngine.Vector3((float)this.posDst.x, (float)this.posDst.y, 0);
                this.gobj.transform.localScale = new UnityEngine.Vector3((float)this.scaDst.x,(float)this.scaDst.y,0);
                this.gobj.GetComponent<UnityEngine.GUITexture>().color = col;
            }
            // Renamed on every call, so the GameObject's name tracks the latest name passed in.
            this.gobj.name = "ImgCtrl_" + this.name;
        }

        public int GetRGBA()
        {
            // Packs the colour channels into one int: blue in bits 0 to 7, green in 8 to 15, red
            // shifted by KEY_DIR_2, alpha shifted by KEY_DIR_10. Each channel is truncated to 0 to
            // 255 before masking.
            return (((int)(this.color.b * 255) & 0xff) << 0) | (((int)(this.color.g * 255) & 0xff) << 8) | (((int)(this.color.r * 255) & 0xff) << KEY_DIR_2) | (((int)(this.color.a * 255) & 0xff) << KEY_DIR_10);
        }
        public int GetRGB()
        {
            // Same packing as GetRGBA, but the top byte is forced to 0xff at bit 24 in place of
            // the real alpha.
            return (((int)(this.color.b * 255) & 0xff) << 0) | (((int)(this.color.g * 255) & 0xff) << 8) | (((int)(this.color.r * 255) & 0xff) << KEY_DIR_2) | (((int)(0xff)) << 24);
        }
        public int GetAlpha()
        {
            // Truncates toward zero, so an alpha of 0.999 gives 99, not 100.
            return (int)(this.color.a*100);
        }
        
        /// <summary>
        /// Copies the object's live transform and GUITexture colour back into the current fields,
        /// truncating floats to int. Call it once per frame while a tween runs to see intermediate
        /// values. It does nothing before the first Req or after Exit.
        /// </summary>
        public void MoveCalc()
        {
            if (this.gobj != null)
            {
                this.pos.x = (int)this.gobj.transform.position.x;
                this.pos.y = (int)this.gobj.transform.position.y;
                this.sca.x = (int)this.gobj.transform.localScale.x;
                this.sca.y = (int)this.gobj.transform.localScale.y;
                this.color = this.gobj.GetComponent<UnityEngine.GUITexture>().color;
                this.alp = this.GetAlpha();
                this.rgb = this.GetRGB();
            }
        }

        /// <summary>
        /// Destroys the GameObject and clears the reference, so the next Req builds a new one.
        /// </summary>
        public void Exit()
        {
            if (this.gobj != null)
            {
                UnityEngine.Object.Destroy(this.gobj);
                this.gobj = null;
            }
        }
    }
    /// <summary>
    /// One element of a screen layout. type tells which fields apply: 1 is a bare placed item, 2 a
    /// pattern, 3 a string and 4 a box whose width and height sit in scax and scay.
    /// </summary>
    private class LayoutItem
    {
        public int	type;
        public int	ptn;
        public string	str;
        public int	x;
        public int	y;
        public int	scax;
        public int	scay;
        public int	alp;
        public int	rgb;
        public int	fsize;
        public int	col;
        public int	dtype;
        public int	cols;
        public int	key;

        public LayoutItem()
        {
            this.type = 0;
            this.ptn = 0;
            this.str = string.Empty;
            this.x = 0;
            this.y = 0;
            this.scax = 100;
            this.scay = 100;
            this.alp = 100;
            // rgb defaults to 100 here, while ImgCtrl uses -1 for no colour set.
            this.rgb = 100;
            this.fsize = 0;
            this.col = 0;
            this.dtype = 0;
            this.cols = 0;
            this.key = 0;
        }

        public LayoutItem(int x,int y,int scax,int scay,int alp,int rgb)
        {
            this.type = 1;
            this.ptn = 0;
            this.str = string.Empty;
            this.x = x;
            this.y = y;
            this.scax = scax;
            this.scay = scay;
            this.alp = alp;
            this.rgb = rgb;
            this.fsize = 0;
            this.col = 0;
            this.dtype = 0;
            this.cols = 0;
            this.key = 0;
        }

        /// <summary>
        /// The eight-int overload. A negative ptn turns the item into type 4 with ptn set to
        /// KEY_DIR_2, and the given scax and scay then act as the box width and height.
        /// </summary>
        public LayoutItem(int ptn,int x,int y,int scax,int scay,int alp,int rgb,int key)
        {
            this.type = 2;
            this.ptn = ptn;
            this.str = string.Empty;
            this.x = x;
            this.y = y;
            this.scax = scax;
            this.scay = scay;
            this.alp = alp;
            this.rgb = rgb;
            this.fsize = 0;
            this.col = 0;
            this.dtype = 0;
            this.cols = 0;
            this.key = key;
            if( ptn < 0 )
            {
                this.type = 4;
                this.ptn = KEY_DIR_2;
                this.col = 0;
                this.cols = 0;
            }
        }

        /// <summary>
        /// Text item: fsize, col, cols and dtype carry the styling, while scale, alpha and rgb take
        /// fixed defaults.
        /// </summary>
        public LayoutItem(string str,int x,int y,int fsize,int col,int cols,int dtype)
        {
            this.type = 3;
            this.ptn = 0;
            this.str = str;
            this.x = x;
            this.y = y;
            this.scax = 100;
            this.scay = 100;
            this.alp = 100;
            this.rgb = 100;
            this.fsize = fsize;
            this.col = col;
            this.dtype = dtype;
            this.cols = cols;
            this.key = 0;
        }

        /// <summary>
        /// Seven ints select this overload rather than the eight-int pattern overload. w and h go
        /// into scax and scay, and alpha is fixed at 100.
        /// </summary>
        public LayoutItem(int w_ptn,int x,int y,int w,int h,int rgb,int key)
        {
            this.type = 4;
            this.ptn  = w_ptn;
            this.str  = string.Empty;
            this.x    = x;
            this.y    = y;
            this.scax = w;
            this.scay = h;
            this.alp  = 100;
            this.rgb  = rgb;
            this.fsize = 0;
            this.col   = 0;
            this.dtype = 0;
            this.cols  = 0;
            this.key   = key;
        }
    }

    public class KATAMUKI
    {
        public float x, y, z;							// カメラの位置 以下、左から右、下から上、手前から奥
        public int init_wait;						// 最初の動きを待つウエイト　ウエイトの間はイージング値でＸＹＺの位置を求め続ける　ウエイトが終わるとフレーム毎のＸＹＺの値が代入される
        public KATAMUKI()
        {
            x = y = z = 0;
            this.init_wait = 0;
        }
    }

    /// <summary>
    /// Input state for one frame: analog stick direction and gauge values, plus key bitmasks held
    /// as longs.
    /// </summary>
    public class GameWork
    {
        public long	analog_key_dir_flg;
        public long	analog_key_dir_flg_old;
        public int	analog_key_dir_idx;
        public int	analog_key_dir_idx_old;
        public int	key_deg;
        public int	key_dis;
        public int	analog_gage_x;
        public int	analog_gage_y;
        public int	analog_gage_x_w;
        public int	analog_gage_y_w;
        public string msg;
        public long       key_buff;
        public long       key;
        public long       key_trg;
        public long       key_cnter;
        public long       key_cnt;
        public int        gameMode;
        public long       up_key;

        /// <summary>
        /// Only the analog fields are set, to the zero they already have by default. The key fields
        /// also start at zero, and msg starts as null.
        /// </summary>
        public GameWork()
        {
            this.analog_key_dir_flg = 0;
            this.analog_key_dir_flg_old = 0;
            this.analog_key_dir_idx = 0;
            this.analog_key_dir_idx_old = 0;
            this.analog_gage_x = this.analog_gage_y = this.analog_gage_x_w = this.analog_gage_y_w = 0;
        }
    }

    /// <summary>
    /// A request to play an animation on one object: which object, a mode, a wait and a fade time,
    /// with the animation named by ani_name.
    /// </summary>
    public class ObjAniReq
    {
        public int obj_idx;
        public int mode;
        public int wait;
        public float fade_time;
        public string ani_name;
    }
}
