namespace Glb
{
	// 定数
	public static class Def
	{
		// Blend of a draw request: req_flg keeps it in bits 4 to 7, where 16 (KEY_DIR_2) is additive.
		public const int SPR_BLEND_NORMAL = 0;
		public const int SPR_BLEND_ADD = 16;

		// Stages of map_img_set, chosen by map_img_set_cnt
		public const int IMG_MAP_SET_FONT = 0;		// フォント
		public const int IMG_MAP_SET_JYOU = 1;		// 常駐スプライト
		public const int IMG_MAP_SET_HIJYOU = 2;	// マップごと
	}
}
