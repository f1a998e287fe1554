// 課金プラグインの状態 (kakin_req_flg); READY is 0, the state the game starts in.
public enum PriritecPay
{
	PRIRITEC_PHASE_READY,
	PRIRITEC_PHASE_GAME_RUN,	// 購入の起動
	PRIRITEC_PHASE_PAY_CHK,		// ポイント確認の起動
	PRIRITEC_PHASE_PAY_OPEN,	// 課金プラグイン起動中
}

// first_exec_flg
public enum FIRST_EXEC
{
	GET_KAKIN,
}

// タッチイベント (onTouchEventSub): 0 = down, 1 = up, 2 = move, the codes onTouchEvent sends
public enum tag_GameEvType
{
	T_DOWN,
	T_UP,
	T_MOVE,
}

// 課金の答え (kakin_ans_flg)
public enum tag_kakin_ans_TYP
{
	NONE,
}

// shared_data.alpha_mode: 0 normal, 1 additive, else fixed
public enum i3dALPHA_TYPE
{
	i3dALPHA_TYPE_NORMAL,
	i3dALPHA_TYPE_ADD,
	i3dALPHA_TYPE_FIX,
}

// Indexes of scr_hensu
public enum SCR_HENSU
{
	SCR_HENSU_288 = 288,
	SCR_HENSU_302 = 302,
	SCR_HENSU_514 = 514,		// + character: weapon
	SCR_HENSU_522 = 522,		// + character: armour
}
