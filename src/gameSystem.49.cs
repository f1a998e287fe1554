/*
 * Battle routines that load and place party and monster models into numbered object slots, time
 * attack hit flags from the animator clock, and choose an automatic action for a party member.
 * Party slots derive from the character number k at scr_hensu[269+index]: body k, textures 100+k,
 * 114+k and 119+k, accessories 21+k*16+j, shadow 131+k. Monsters use slot 9+no and texture 108+no.
 * auto_brain_set rolls an action from job_brain_tbl, tries skills or items through the list
 * helpers, and falls back to attack or defend. Those helpers share app.have_item_list and
 * app.bh_item_list, whose entries are indices into have_item_list.
 */
using UnityEngine;
using System.IO;				// Stream, EOF etc
using System.Linq;				// OrderBy用

public partial class gameSystem {

	/// <summary>
	/// Per character number, columns 0 and 1 hold animation times in seconds at which
	/// btl_atk_snd_flg_set raises its two hit flags; -1 in column 1 disables the second flag. Both
	/// values are divided by the speed factor there.
	/// </summary>
	float[,]		btl_atk_snd_req_tbl;
	/// <summary>
	/// Type-11 skills found by have_skill_list_data_get enter the candidate list only when their
	/// number appears here; with the table empty, none of them are added.
	/// </summary>
	int[]			sup_skill_tbl = { };			// none named (see sup_chk_para_tbl)
	/// <summary>
	/// koudou_ply_chk refuses a skill whose column 8 or column 9 equals any entry.
	/// </summary>
	short[]			jidou_non_use_skill_kouka_list = { };		// 自動で使用しない技の一覧
	/// <summary>
	/// Each entry is checked with ace_soubi_chk. The entry minus 300 indexes ace_fbx_name, and its
	/// position j in this table picks object slot 21+k*16+j.
	/// </summary>
	short[]			ace_fbx_chg_tbl;

	/// <summary>
	/// Loads or refreshes the model of party member idx; an empty slot (-1 at scr_hensu[269+idx])
	/// only raises res_unload_req_flg. mode 0 reads the mesh. read_mode 1 only rebinds the
	/// animator, read_mode 0 loads without placing, and any other value loads and then places and
	/// colours. On a retry (btl_retry_flg != 0) nothing is reloaded: the controller is rebound, and
	/// the model is placed again when read_mode is nonzero.
	/// </summary>
	void btl_chr_fbx_road_idx(GameLib app, int mode, int idx, int read_mode){	// モード,No
	int		i,j,k,num,max;
	int		pjm = 0;
		i=idx;
			if(app.scr_hensu[269+i] != -1){
				k=(short)app.scr_hensu[269+i];
				num=k;

				if(app.btl_retry_flg == 0){			// リトライじゃない
					if(read_mode != 1){
						if(mode==0){
							GSYS.fbx_data_read(k,"cha/cha0"+num);
							Animator cha_ani	=GSYS.cobj_data_obj[k].GetComponent<Animator>();
							// The controller is chosen by character number k and runs at 1.5 times
							// ply_speed, the same factor every rebinding branch uses.
							cha_ani.runtimeAnimatorController = Resources.Load("cha/player0"+k) as RuntimeAnimatorController;
							cha_ani.speed = 1.5f * ply_speed;
						}	
						btl_animation_gobj_set(k);
					}else{
						Animator cha_ani	=GSYS.cobj_data_obj[k].GetComponent<Animator>();
						cha_ani.runtimeAnimatorController = null;
						cha_ani.runtimeAnimatorController = Resources.Load("cha/player0"+k) as RuntimeAnimatorController;
						cha_ani.speed = 1.5f * ply_speed;

						btl_animation_gobj_set(k);
					}	
					// Values of 220 and above select an entry of amr_tex_chg_tbl as the texture
					// suffix (222 uses amr_tex_chg_tbl[2]); lower values use suffix p0. Slot 100+k
					// gets the body texture and slot 119+k gets the a0 texture.
					if(app.scr_hensu[522+k] >= 220){
						makeTexture_png(100+k,"cha/cha0"+num+"p"+amr_tex_chg_tbl[app.scr_hensu[522+k]-220],1);
						makeTexture_png(119+k,"cha/a0"+num+"p"+amr_tex_chg_tbl[app.scr_hensu[522+k]-220],1);
					}else{
						makeTexture_png(100+k,"cha/cha0"+num+"p0",1);
						makeTexture_png(119+k,"cha/a0"+num+"p0",1);
					}
					// The weapon texture goes to slot 114+k. Values of 100 and above index
					// wep_tex_chg_tbl (103 uses entry 3); otherwise pjm (0) gives suffix p0.
					if(app.scr_hensu[514+k] >= 100){
						makeTexture_png(114+k,"weapon/w0"+num+"p"+wep_tex_chg_tbl[app.scr_hensu[514+k] - 100],1);
					}else{
						makeTexture_png(114+k,"weapon/w0"+num+"p"+pjm,1);
					}
					// battle_flg is held false while the accessory scan calls ace_soubi_chk. The
					// saved value is restored right after the loop.
					bool	cyu = app.battle_flg;
					app.battle_flg = false;
					max=ace_fbx_chg_tbl.Length;
					for(j=0;j<max;j++){
						// ace_soubi_chk is given the party index i, while the object slots use the
						// character number k.
						if(ace_soubi_chk(app,i,ace_fbx_chg_tbl[j]) != 0){
							GSYS.fbx_data_read(21+k*16+j,"option/"+ace_fbx_name[ace_fbx_chg_tbl[j]-300]);	// fbxをなんに変更する？「アタッチメント」
							GSYS.obj_parent_set(k,21+k*16+j,"option");
						}
					}
					app.battle_flg = cyu;
					GSYS.set_material(k,-1-1,0,1,mode);

					// A separate shadow mesh (cha/S) is attached only when shadow_use_flg is
					// false.
					if(!app.shadow_use_flg){
						GSYS.fbx_data_read(131+k,"cha/S");
						GSYS.obj_parent_set(k,131+k,"shadow");
					}
				}else{
					Animator cha_ani	=GSYS.cobj_data_obj[k].GetComponent<Animator>();
					cha_ani.runtimeAnimatorController = null;
					cha_ani.runtimeAnimatorController = Resources.Load("cha/player0"+k) as RuntimeAnimatorController;
					cha_ani.speed = 1.5f * ply_speed;
					if(GSYS.cobj_data_obj[k] != null){
						GSYS.cobj_data_obj[k].transform.rotation = new Quaternion(0,0,0,0);
					}
				}
				// Placement runs only when read_mode is nonzero, retries included. mode 0 resets
				// position and whitens the model; other modes only reapply the stored colour and
				// current alpha.
				if(read_mode != 0){
					if(mode==0){
						// The fourth argument to btl_chr_pos_reset is btl_chr_pos[i] * -0.21 for
						// party slots (row value 2 gives -0.42) and 0 for the others.
						if(i < 4){
							btl_chr_pos_reset(app,i,0,app.btl_chr_pos[i]*-0.21f,1.5f,1.5f,1.5f);
						}else{
							btl_chr_pos_reset(app,i,0,0,1.5f,1.5f,1.5f);
						}
						g3d_col_set_chr(app,i,1,1,1,1,6);			// 白に
						// Indices 4 and up only get g3d_del_req and always-animate culling. The
						// retry stop and the shadow and probe settings below apply to party slots.
						if(i >= 4){							// 味方はしない
							if(GSYS.cobj_data_obj[k] != null){
								g3d_del_req(GSYS.cobj_data_obj[k]);
								GSYS.cobj_data_obj[k].GetComponent<Animator>().cullingMode = AnimatorCullingMode.AlwaysAnimate;
							}
						}else{
							app.btl_chr_alpha_now[i] = 1.0f;
							// On a retry every battle animation on the reused model is stopped
							// before it is shown again.
							if(app.btl_retry_flg != 0){
								if(GSYS.cobj_data_obj[k] != null){
									chr_btl_animation_all_stop(app,k,-1);
								}
							}
							if(GSYS.cobj_data_obj[k] != null){
								GSYS.cobj_data_obj[k].GetComponent<Animator>().cullingMode = AnimatorCullingMode.AlwaysAnimate;
								Renderer[] renderer = GSYS.cobj_data_obj[k].GetComponentsInChildren<Renderer>();

								max = renderer.Length;
								// This loop reuses i as its counter, so i no longer holds idx
								// after it. Any code added below must use idx.
								for(i=0;i<max;i++){
										renderer[i].castShadows				= false;						// 影を落とす
										renderer[i].receiveShadows			= false;						// 影を受け取る
										renderer[i].useLightProbes			= false;
										renderer[i].reflectionProbeUsage	= UnityEngine.Rendering.ReflectionProbeUsage.Off;
								}
							}
						}
					}else{
						g3d_col_set_chr(app,i,app.btl_chr_col[i,0],app.btl_chr_col[i,1],app.btl_chr_col[i,2],app.btl_chr_alpha_now[i],2);
					}
				}
			}
		// Raised on every call, including when the slot is empty.
		GSYS.res_unload_req_flg = 1;
		return;

	}
	/// <summary>
	/// Sets playbackSpeed to ply_speed on every ParticleSystem in the hierarchy of each of the
	/// eight status effect objects (indices 0-7), root included.
	/// </summary>
	void btl_jyou_efe_speed_reset(GameLib app){
		for(int i=0;i<8;i++){
			if(app.btl_efe_obj_id_ijou[i] != null){
					int	j;
					Transform[] trans = app.btl_efe_obj_id_ijou[i].GetComponentsInChildren<Transform>();
					int max = trans.Length;
					for(j=0;j<max;j++){
						ParticleSystem pas = (ParticleSystem)trans[j].gameObject.GetComponent("ParticleSystem");

						if(pas != null){
							pas.playbackSpeed = ply_speed;
						}
					}

			}
		}
	}
	/// <summary>
	/// Loads monster no into object slot 9+no. img_no below 25 is a regular monster: the mesh is
	/// read only when pos != -1, and colour variant col goes to texture slot 108+no. 25 and up is
	/// boss img_no-25, handled only when pos != -1. pos -1 reapplies texture and animator to a
	/// regular monster already in the slot. pos &gt;= 0 also places the model.
	/// </summary>
	void btl_mon_fbx_road(GameLib app,int img_no,int col,int no,int pos){
	int		i;
	int		pjm = 0,t;
		// pjm becomes 1, the last argument to makeTexture_png_sub, when called with pos -1 or
		// while btl_release_tex_flg2 is set.
		if(pos == -1 || GSYS.btl_release_tex_flg2){		// awakeからの場合　　　　　　　　　　    一応リセット最後時
			pjm = 1;
		}
		if(img_no < 25){
			if(pos != -1){
				GSYS.fbx_data_read(9+no,"mon/mon"+img_no.ToString("D2"));
			}
			makeTexture_png_sub(9+no,108+no,"mon/mon"+img_no.ToString("D2")+"p"+col,0,1,pjm);
			Animator mon_ani	=GSYS.cobj_data_obj[9+no].GetComponent<Animator>();
			mon_ani.runtimeAnimatorController = Resources.Load("mon/monster"+img_no.ToString("D2")) as RuntimeAnimatorController;
			mon_ani.speed = 1.5f * ply_speed;
		}else if(pos != -1){
			GSYS.fbx_data_read(9+no,"mon/boss"+(img_no-25).ToString("D2"));
			Animator mon_ani	=GSYS.cobj_data_obj[9+no].GetComponent<Animator>();
			mon_ani.runtimeAnimatorController = Resources.Load("mon/bmonster"+(img_no-25).ToString("D2")) as RuntimeAnimatorController;
			mon_ani.speed = 1.0f * ply_speed;

			// The boss starts its current state at a random point: srnd % 30 gives 0-29, so a roll
			// of 15 plays from normalized time 0.5.
			AnimatorStateInfo st = mon_ani.GetCurrentAnimatorStateInfo(0);
			mon_ani.Play(st.nameHash, -1,(srnd(app) % 30) / 30.0f);
		}

		if(pos >= 0){
			cobj_ani_type[9+no] = 0;
	 		// The enemy index is no + btl_ply_max. With btl_ply_max 4, monster 1 uses enemy 5 for
	 		// emy_pos_get (components 0-2 translate, 3-5 rotate) and for btl_chr_scale, and uses
	 		// object slot 10.
	 		M_postTranslate2(9+no,emy_pos_get(app,no + app.btl_ply_max,pos,0),emy_pos_get(app,no + app.btl_ply_max,pos,1),emy_pos_get(app,no + app.btl_ply_max,pos,2));
			M_postRotate2(9+no,emy_pos_get(app,no + app.btl_ply_max,pos,3),emy_pos_get(app,no + app.btl_ply_max,pos,4),emy_pos_get(app,no + app.btl_ply_max,pos,5));
			M_postScale(9+no,app.btl_chr_scale[no + app.btl_ply_max,0],app.btl_chr_scale[no + app.btl_ply_max,1],app.btl_chr_scale[no + app.btl_ply_max,2]);
			if(GSYS.cobj_data_obj[9+no] != null){										// カリックス確認用
				GSYS.cobj_data_obj[9+no].GetComponent<Animator>().cullingMode = AnimatorCullingMode.AlwaysAnimate;

				Renderer[] renderer = GSYS.cobj_data_obj[9+no].GetComponentsInChildren<Renderer>();

				t = renderer.Length;
				for(i=0;i<t;i++){
						renderer[i].castShadows				= false;						// 影を落とす
						renderer[i].receiveShadows			= false;						// 影を受け取る
						renderer[i].useLightProbes			= false;
						renderer[i].reflectionProbeUsage	= UnityEngine.Rendering.ReflectionProbeUsage.Off;
				}
			}
		}
	}

	void obj_size_set(GameLib app){
		return;
	}

	int btl_emy_ani_idx_chk(GameLib app,int eidx,int eani_idx){

		int ianix=eani_idx;

		return(ianix);
	}

	void btl_emy_ani_ctrl(GameLib app,int emy_idx,int type){
		return;
	}
	/// <summary>
	/// Passes each existing object in slots 0-3 to g3d_del_req.
	/// </summary>
	void btl_chr_obj_layer_reset(){
		int		i;

		for(i=0;i<4;i++){
			if(GSYS.cobj_data_obj[i] != null){
				g3d_del_req(GSYS.cobj_data_obj[i]);
			}
		}
	}
	void btl_chr_ani_ctrl(GameLib app,int cha,int mode){
	}
	/// <summary>
	/// Latches the two hit flags once the attacker's current animation state passes its thresholds.
	/// Elapsed time is normalizedTime * length. Thresholds from btl_atk_snd_req_tbl are divided by
	/// nen, which is ply_speed, or 2 in auto battle: a threshold of 0.6 with nen 2 fires at 0.3 s.
	/// Each *_chk flag blocks a repeat trigger while it stays true.
	/// </summary>
	void btl_atk_snd_flg_set(GameLib app, int idx){			// 攻撃シャウト音
	int		i;
	float	nen = 1.0f * ply_speed;
		if(app.btl_auto_flg){
			nen = 2;
		}
		i=app.scr_hensu[269+idx];
		float	ftime;
		Animator	ani=GSYS.cobj_data_obj[i].GetComponent<Animator>();
		AnimatorStateInfo	st=ani.GetCurrentAnimatorStateInfo(0);
		ftime=st.normalizedTime*st.length;
		{
			if(btl_atk_snd_req_tbl[i,1] != -1){
				if(app.atk_hit_draw_flg_chk2 == false){
					if(ftime >= btl_atk_snd_req_tbl[i,1] / nen){
						app.atk_hit_draw_flg_chk2 = app.atk_hit_draw_flg2 = true;
					}
				}
			}
			if(app.atk_hit_draw_flg_chk == false){
				if(ftime >= btl_atk_snd_req_tbl[i,0] / nen){
					app.atk_hit_draw_flg_chk = app.atk_hit_draw_flg = true;
				}
			}
		}
	}
	/// <summary>
	/// Chooses the automatic action for party member chr_idx and leaves the result in app fields
	/// such as Attack_Target, skillIdxSta, k_skl_idx and itemIdx. A mode is drawn from
	/// job_brain_tbl or forced by the counter auto_brain_hosei_chk. Modes 1, 2, 3 and 5 try skills
	/// or items and reset mode to -1 when nothing fits. The outer loop then falls back to attack
	/// (0) or defend (6) and runs again until a mode survives its case.
	/// </summary>
	void auto_brain_set(GameLib app, int chr_idx){
	int		i,j,kouka,num,ece_flg,sikaku,ac,mc;
	int		atk_pw,heel_pw;
	int		hensu;
		i=4;

		hensu=app.scr_hensu[269+chr_idx];

		app.skillIdxSta = 0;
		app.k_skl_idx = 0;
	int		mode = -1;

		btl_target_reset(app);

		// ac holds 4 (from i) and is passed to use_skill_list_set in mode 1; mode 3 passes the
		// same value literally.
		ac=i;
		sikaku=5;
		mc=-1;
		use_zoku_set(app,hensu,2);
		for(i=0;i<app.use_zoku_max;i++){
			mc |= (1 << app.use_zoku_tbl[i]);
		}
		short	tag = -1;
		// Areas 5, 6 and so on are queried until one yields a target. Once sikaku passes 9, the
		// first enemy index btl_ply_max is used instead.
		do{
				tag=(short)area_emy_idx_get(app,sikaku);
			sikaku++;
			if(sikaku > 9){
				sikaku = 5;
				tag=app.btl_ply_max;
				break;
			}
		}while(tag == -1);
		tag = app.Attack_Target = target_reset(app,tag,0);	// 強制ターゲット

		while(true){
			bool	hosei_flg = false;
			if(!app.bcombo_ply_flg){
				// For class values 0 and 6, a positive auto_brain_hosei_chk forces the action in
				// job_brain_tbl[hensu,1] for this turn and clears the counter. The counter is
				// raised at the end of the method on each turn that ended with a different mode.
				if(app.scr_hensu[1013+hensu] == 0 || app.scr_hensu[1013+hensu] == 6){		// 盗賊の場合はすぐに魔法と道具で出るみたい
					if(app.auto_brain_hosei_chk[chr_idx] > 0){
						mode=app.job_brain_tbl[hensu,1];
						app.auto_brain_hosei_chk[chr_idx]=0;
						hosei_flg = true;
						// The forced action becomes attack when btl_chr_flg2 bit 0x02000000 is set
						// or the scr_flg[142] and scr_hensu[18]*3+scr_hensu[19]==5 condition
						// holds. The same test guards modes 1 and 2 just below.
						if(!app.bcombo_ply_flg && mode == 3){
							if((app.btl_chr_flg2[chr_idx] & 0x02000000) != 0
									|| (app.scr_flg[142] == 1 && app.scr_hensu[18]*3+app.scr_hensu[19]==5)){
								mode=0;
							}
						}
						if(!app.bcombo_ply_flg){
							if(mode == 1 || mode == 2){
								if((app.btl_chr_flg2[chr_idx] & 0x02000000) != 0
										|| (app.scr_flg[142] == 1 && app.scr_hensu[18]*3+app.scr_hensu[19]==5)){
									mode=0;
								}
							}
						}
					}
				}
			}
			// Each pass walks the seven (chance, action) pairs in order and takes the first whose
			// roll succeeds. If none succeeds, the pass repeats.
			while(!hosei_flg && mode == -1){
				for(i=0;i<7;i++){
						atk_pw=app.job_brain_tbl[hensu,(i*2)+0];
						heel_pw=app.job_brain_tbl[hensu,(i*2)+1];

						// The chance grows by its tenth, rounded up, times the sakusen_num_chg_get
						// factor: 25 with factor 2 gives 25 + 3*2 = 31.
						atk_pw+=(atk_pw+9) / 10 * sakusen_num_chg_get(app,heel_pw,4,chr_idx);

						// The roll is 1-100 and must be strictly below the chance, so a chance of
						// 31 succeeds for 30 of the 100 values.
						if((srnd(app) % 100) + 1 < atk_pw){
							mode=heel_pw;
							if(mode == 3 && app.scr_flg[142] == 1 && app.scr_hensu[18]*3+app.scr_hensu[19]==5){		// 姿を消すが出来る状態の場合は出来ない
								mode = -1;
							}else{
								if(mode == 1 || mode == 2){		//　魔法陣の場合、ほんとは出来るが厳しくチェック
									if(app.scr_flg[142] == 1 && app.scr_hensu[18]*3+app.scr_hensu[19]==5){		// 姿を消すが出来る状態の場合は出来ない
										mode = -1;
										// continue resumes the for loop at the next pair, the same
										// as falling through.
										continue;
									}
								}
								break;
							}
						}
				}
			}
			// Bit 0x02000000 forces attack over whatever was chosen; class values 4 and 10 turn
			// attack into defend.
			if((app.btl_chr_flg2[chr_idx] & 0x02000000) != 0){
					mode = 0;
			}else if(app.scr_hensu[1013+hensu] == 4 || app.scr_hensu[1013+hensu] == 10){		// 踊りの場合は行動を制御する
				if(mode == 0){				// こうげき
					mode = 6;				// ぼうぎょにする
				}
			}

			if(mode != -1){										// モードが出ていたら
				// itemIdx, itemIdxSta and have_item_list_max are cleared before each case builds
				// its own list.
				app.itemIdx=app.itemIdxSta=app.have_item_list_max=0;

				ece_flg = 0;			// ecエフェクトのタグアタック判定なし（「対：単体」命令用）

				switch(mode){
					case 0:				// 攻撃
						btl_attack_dat_set(app);
						btl_target_reset(app);
						fast_tag_set(app,1);
						app.Attack_Target = target_reset(app,app.selUse + app.btl_ply_max,0);	// 強制ターゲット
						app.Attack_Target = (short)nor_atk_tag_set(app, app.btl_act_que_tbl[0], app.Attack_Target);
						break;
					case 6:				// 防御
						def_action_set(app);
						ply_charge(app,app.btl_act_que_tbl[0],10);
						app.btl_pha = 5;
						break;

					case 2:
						app.have_item_list_max=0;
						use_skill_list_set(app,mc,hensu,ac);
						// These status and flag bits on the acting character (the head of
						// btl_act_que_tbl) empty the list, so the skill case fails and falls back.
						if((app.btl_chr_stat[app.btl_act_que_tbl[0]] & (1<<15 | 1<<20)) != 0
							|| (app.btl_chr_flg2[app.btl_act_que_tbl[0]] & (1<<8 | 1<<11 | 1<<25 | 1<<30)) != 0){
							app.have_item_list_max = 0;			// 空
						}
						if(app.have_item_list_max != 0){
							// Only skill types 10-11 are candidates. Fallbacks in order: HP at or
							// below 30%, then targets from hp_down_chr_get with 0 (list entries
							// 63, then 62), then stat_abnormal_chr_get, then the sakusen HP
							// threshold, then skill_all_up_kouka_tag_chk.
							have_skill_list_data_get(app,10,11);
							if(app.bh_item_list_max != 0){
									app.skillIdxSta=-1;
									app.k_skl_idx=-1;
									j=-1;
									num=hp_down_chr_get(app,30,-1);
									if(num != -1){
										kouka=sakusen_num_chg_get(app,0,3,chr_idx);
										j=-1;
										j=best_heel_skill_get(app,num,0,chr_idx);
										if(j != -1){
											tag=app.Attack_Target=(short)num;
										}
									}
									if(j == -1){
										num=hp_down_chr_get(app,0,-1);
										if(num != -1){
											j=have_item_list_idx_get(app,63);
											if(j != -1){
												tag=app.Attack_Target=(short)num;
											}else{
												j=have_item_list_idx_get(app,62);
												if(j != -1){
													tag=app.Attack_Target=(short)num;
												}
											}
										}
									}
									if(j != -1){
										;
									}else{
										if(stat_abnormal_chr_get(app,1) != -1){
											j=app.itemIdx;
										}else{
											num=hp_down_chr_get(app,sakusen_num_chg_get(app,0,1,chr_idx),-1);
											if(num != -1){
												j=-1;
												j=best_heel_skill_get(app,num,0,chr_idx);
												if(j != -1){
													tag=app.Attack_Target=(short)num;
												}
											}
											if(j == -1){
												num=skill_all_up_kouka_tag_chk(app,0);
												if(num != -1){	// 全体攻撃アプかタグ指定強アプ
													tag=app.Attack_Target=(short)num;
													j=app.itemIdx;
												}
											}
										}
									}
									// j is an index into have_item_list; the skill number stored
									// there goes into both k_skl_idx and skillIdxSta, which
									// koudou_ply_chk reads. break leaves the switch with mode 2
									// intact, which ends the outer loop.
									if(j!=-1){
										app.k_skl_idx=app.have_item_list[j];
										app.skillIdxSta=app.have_item_list[j];
										if(koudou_ply_chk(app,mode,app.Attack_Target,chr_idx) != 0){
											if(!app.bcombo_ply_flg){
												app.selUse = app.Attack_Target;
												btl_target_set(app,app.Attack_Target);
												btl_skill_use_dat_set(app,j,app.Attack_Target);
											}
											break;
										}
									}
							}
						}
							// Reached whenever no skill passed: both indices return to 0, and mode
							// -1 sends control to the fallback roll.
							app.k_skl_idx=0;
							app.skillIdxSta=0;
						mode=-1;
						break;
				case 1:
				case 3:
					// Mode 1 builds the list with mc and ac; mode 3 builds it with -1 and 4.
					if(mode == 1){
						app.have_item_list_max=0;
						use_skill_list_set(app,mc,hensu,ac);
					}else{
						app.have_item_list_max=0;
						use_skill_list_set(app,-1,hensu,4);
					}
					if((app.btl_chr_stat[app.btl_act_que_tbl[0]] & (1<<15 | 1<<20)) != 0
						|| (app.btl_chr_flg2[app.btl_act_que_tbl[0]] & (1<<8 | 1<<11 | 1<<25 | 1<<30)) != 0){
						app.have_item_list_max = 0;			// 空
					}
						if(app.have_item_list_max != 0){
							bool	act_flg = false;
							// && binds tighter than ||, so class value 4 always takes this branch,
							// even in a combo. Otherwise the branch needs no combo,
							// brain_action_time 6 or more or btl_chr_turn 1, no escape, and a 60%
							// roll. Branch 0 considers only type-11 skills and resets
							// brain_action_time; branch 1 takes types 0-8 sorted strongest first.
							if(!app.bcombo_ply_flg && ((app.brain_action_time[chr_idx]>=6 || app.btl_chr_turn[chr_idx]==1) && app.btl_esc_flg == false && (srnd(app) % 100) < 60) || app.scr_hensu[1013+hensu] == 4){		//タイム６以上の場合。アクションを行わず一定数溜まった場合・・・ 踊り子はアクションしやすくする
								have_skill_list_data_get_sub(app,mode,0,chr_idx);
								app.brain_action_time[chr_idx]=0;
								act_flg = true;
							}else{
								have_skill_list_data_get_sub(app,mode,1,chr_idx);
							}
							if(app.bh_item_list_max != 0){
								app.k_skl_idx=-1;
								app.skillIdxSta=-1;
								kouka=sakusen_num_chg_get(app,0,2,chr_idx);
								chk_use_auto_skill(app,kouka,chr_idx,act_flg,mode);
								if(app.skillIdxSta != -1){
									break;
								}
							}else{
								// With an empty candidate list, class values other than 3 and 9
								// set ece_flg, which makes the fallback below pick attack
								// outright.
								if(app.scr_hensu[1013+hensu] != 3 && app.scr_hensu[1013+hensu] != 9){		//				盗賊と海賊の場合魔法を使った呟きといつものかけ声が出ない
									ece_flg = 1;			// タグアタック判定あり
								}
							}
						}else{
							if(app.scr_hensu[1013+hensu] != 3 && app.scr_hensu[1013+hensu] != 9){		//				盗賊と海賊の場合魔法を使った呟きといつものかけ声が出ない
								ece_flg = 1;
							}
						}
					app.k_skl_idx=0;
					app.skillIdxSta=0;
					mode=-1;
					break;
				case 5:		// 道具
					app.have_item_list_max=0;
					btl_item_list_set(app,100,1,33);
					app.itemIdx=-1;
					if(app.have_item_list_max != 0){
						// A chain of fallbacks, each success breaking out: HP at or below 30%
						// (heal item kind 0); a non -1 from stat_abnormal_chr_get ends the search;
						// SP at or below 50% (kind 1); the sakusen HP threshold; targets from
						// hp_down_chr_get with 0 (list entries 12, then 13); then support items.
						while(true){
							num=hp_down_chr_get(app,30,-1);
							if(num != -1){
								app.itemIdx = best_heel_item_get(app,num,0);
								if(app.itemIdx != -1){
									tag=app.Attack_Target=(short)num;
									break;
								}
							}

							if(stat_abnormal_chr_get(app,0) != -1){
								break;
							}
							num=sp_down_chr_get(app,50,-1);
							if(num != -1){
								app.itemIdx = best_heel_item_get(app,num,1);
								if(app.itemIdx != -1){
									tag=app.Attack_Target=(short)num;
									break;
								}
							}

							num=hp_down_chr_get(app,sakusen_num_chg_get(app,0,1,chr_idx),-1);
							if(num != -1){
								app.itemIdx = best_heel_item_get(app,num,0);
								if(app.itemIdx != -1){
									tag=app.Attack_Target=(short)num;
									break;
								}
							}
							num=hp_down_chr_get(app,0,-1);
							if(num != -1){
								app.itemIdx=have_item_list_idx_get(app,12);
								if(app.itemIdx == -1){
									app.itemIdx=have_item_list_idx_get(app,13);
								}
								if(app.itemIdx != -1){
									tag=app.Attack_Target=(short)num;
									break;
								}
							}
							// Support items need brain_action_time of at least 2, or at least 4
							// while btl_esc_flg is set.
							i=4;
							if(app.btl_esc_flg == false)i=2;
							if(app.brain_action_time[chr_idx] >= i){
								app.itemIdx=support_item_tag_set(app);
								if(app.itemIdx != -1){
									tag = app.Attack_Target;
									break;
								}
							}
							if(app.itemIdx == -1){
								break;
							}
						}
						// A found item is committed and recorded in itemIdxKeep. break keeps mode
						// 5, which ends the outer loop.
						if(app.itemIdx != -1){
							app.selUse = app.Attack_Target;
							btl_target_set(app,app.Attack_Target);
							btl_item_use_dat_set(app,app.itemIdx,1,app.Attack_Target);
							app.itemIdxKeep = app.itemIdx;
							break;
						}
					}
					mode=-1;
					break;
				}	// mode==-1で続行
				// A mode still set means its case succeeded, and the target it chose is kept in
				// tag.
				if(mode != -1){
					tag=app.Attack_Target;
					break;
				}
				// Otherwise the area-search target is restored and, outside a combo, a fallback is
				// rolled. Attack comes on a 90% roll, or outright when ece_flg is 1. Defend needs
				// two separate rolls under 5 and 50, so 2.5% of the remaining 10%. About 9.75% of
				// turns leave mode -1 unless the check below picks defend, and the selection then
				// repeats.
				app.Attack_Target=tag;
				if(!app.bcombo_ply_flg){
					if((srnd(app) % 100) < 90 || ece_flg == 1){		// モード切り替え
						mode=0;
					}else if((srnd(app) % 100) < 5 && (srnd(app) % 100) < 50){
						mode=6;
					}
					// When sakusen_num_chg_get(app,6,4,...) returns 2, a further roll under the
					// kouka percentage turns the result into defend, overriding attack.
					if(sakusen_num_chg_get(app,6,4,chr_idx) == 2){			// モード切り替え
						kouka=sakusen_num_chg_get(app,0,5,chr_idx);
						if((srnd(app) % 100) < kouka){
							mode=6;
						}
					}
				}
			}
		}
		// brain_action_time counts turns that end in something other than attack or defend. It
		// gates the action branch in modes 1/3 (6 or more) and support items in mode 5.
		if(!app.bcombo_ply_flg && mode != 0 && mode != 6){
			app.brain_action_time[chr_idx]++;
		}
		if(!app.bcombo_ply_flg){
			if(app.scr_hensu[1013+hensu] == 0 || app.scr_hensu[1013+hensu] == 6){		// 盗賊の場合はすぐに魔法で出るみたい
				if(mode != app.job_brain_tbl[hensu,1]){
					app.auto_brain_hosei_chk[chr_idx]++;
				}
			}
		}

		return;
	}
	/// <summary>
	/// Returns a skill's power for chr_idx. Area-type skills (columns 2 and 3 tested below)
	/// multiply column 7 by their hit count; the result is then adjusted by the effect code in
	/// column 8 and finally by column 9. Out of battle, HP, SP and btp come from scr_hensu, with
	/// max HP as the sum of three sint_get2 pairs; in battle they come from the btl_chr arrays.
	/// </summary>
	int skl_pw_data_get(GameLib app,int skl_no,int chr_idx,int mode){
	int		pnum = 1;
	int		pstr;
	int		plyn = app.scr_hensu[269+chr_idx];
	int		ply_hp,ply_hp_max,ply_sp,ply_sp_max,btp;
		if(app.battle_flg == false){
			ply_hp = sint_get2(app,app.scr_hensu,(394+plyn),(1115+plyn));
			ply_hp_max = sint_get2(app,app.scr_hensu,(402+plyn),(1123+plyn)) + sint_get2(app,app.scr_hensu,(546+plyn),(1131+plyn))
														+ sint_get2(app,app.scr_hensu,(722+plyn),(1139+plyn));
			ply_sp = app.scr_hensu[410+plyn];
			ply_sp_max = app.scr_hensu[418+plyn];
			btp = app.scr_hensu[800+plyn];
		}else{
			ply_hp = app.btl_chr_hp_write[chr_idx];
			ply_hp_max = app.btl_chr_hp_max[chr_idx];
			ply_sp = get_btl_chr_sp_write(app,chr_idx);
			ply_sp_max = app.btl_chr_sp_max[chr_idx];
			btp = app.btl_chr_bp_write[chr_idx];
		}
		if(skill_data_tbl[skl_no][2] == 2 || skill_data_tbl[skl_no][3] == 13 || skill_data_tbl[skl_no][3] == 11
				|| skill_data_tbl[skl_no][3] == 8 || skill_data_tbl[skl_no][3] == 6 || skill_data_tbl[skl_no][2] == 1){		// 全体
			pnum = skl_atk_num_get(app,skl_no,ply_hp,ply_sp,mode,chr_idx);
		}
		pstr=0;
		pstr = skill_data_tbl[skl_no][7] * pnum;
		if(skill_data_tbl[skl_no][8] == 115){					// ヒール
			if(mode == 2){
				pstr += skill_data_tbl[skl_no][13];				// かける
			}
		}else if(skill_data_tbl[skl_no][8] == 146){				// コールサイン
			if(mode == 2){
				// A power of 200 with column 13 at 150 gives 300.
				pstr = pstr * skill_data_tbl[skl_no][13] / 100;
			}
		}else if(skill_data_tbl[skl_no][8] == 135){				// くすりと？
			// long keeps the product from overflowing int before the division; power 400 with SP
			// 30 of 120 gives 100.
			long lll=pstr;

			lll = lll * ply_sp / ply_sp_max;

			pstr = (int)lll;
		}else if(skill_data_tbl[skl_no][8] == 172){				// トライオブレール
			pstr = skill_data_tbl[skl_no][13];
		}else if(skill_data_tbl[skl_no][8] == 236){				// 味の科学
			long lll=pstr;

			// Scales by the missing share of HP: power 400 with HP 750 of 1000 gives 100.
			lll = lll * (ply_hp_max - ply_hp) / ply_hp_max;

			pstr = (int)lll;
		}else if(skill_data_tbl[skl_no][8] == 171){				// メグドラル
			pstr = 3 * btp;
		}else if(skill_data_tbl[skl_no][8] == 250){				// めっためった
			if(ply_hp % 2 == 0){				// 自分のＨＰが偶数の場合
				pstr *= 2;
			}
		}else if(skill_data_tbl[skl_no][8] == 124 && chr_idx < app.btl_ply_max){
			// Adds (scr_hensu[738+character number] + 1) times column 11, capped at column 13 *
			// 100. Power 100, value 4 and column 11 at 20 give 200, and a column 13 of 1 caps that
			// at 100.
			pstr += (app.scr_hensu[738+app.scr_hensu[269+chr_idx]] + 1) * skill_data_tbl[skl_no][11];
			if(pstr > (skill_data_tbl[skl_no][13] * 100)){
				pstr = skill_data_tbl[skl_no][13] * 100;
			}
		}
		// Full HP together with full SP replaces the result with column 13, after every adjustment
		// above.
		if(skill_data_tbl[skl_no][9] == 125 && ply_hp == ply_hp_max && ply_sp == ply_sp_max){	// フルムーンアーチ
			pstr = skill_data_tbl[skl_no][13];
		}
		return (pstr);
	}
	/// <summary>
	/// Orders app.bh_item_list so the strongest skill (skl_pw_data_get with mode 0) comes first.
	/// For each position i, the inner loop swaps in any later entry stronger than the current
	/// holder and tracks its power in pw, so position i ends with the maximum. Powers are
	/// recomputed for every comparison; a list of zero or one entries is left untouched.
	/// </summary>
	void bh_item_list_sort(GameLib app,int chr_idx){
	int		i,j,bi;
	int	pw,pw2;
		for(i=0;i<app.bh_item_list_max-1;i++){
			pw=skl_pw_data_get(app,app.have_item_list[app.bh_item_list[i]],chr_idx,0);
			for(j=i+1;j<app.bh_item_list_max;j++){
				pw2=skl_pw_data_get(app,app.have_item_list[app.bh_item_list[j]],chr_idx,0);
						if(pw < pw2){
							bi=app.bh_item_list[i];
							app.bh_item_list[i]=app.bh_item_list[j];
							app.bh_item_list[j]=(short)bi;
							pw=pw2;
						}
			}								 
		}
	}
	/// <summary>
	/// mode 0 gathers only type-11 skills; mode 1 gathers types 0-8 and sorts them by power.
	/// </summary>
	void have_skill_list_data_get_sub(GameLib app,int koudou,int mode,int chr_idx){
			if(mode == 0){
				have_skill_list_data_get(app,11,11);
			}else if(mode == 1){
				have_skill_list_data_get(app,0,8);
				bh_item_list_sort(app,chr_idx);
			}
	}
	/// <summary>
	/// Rebuilds app.bh_item_list with indices (not skill numbers) into have_item_list whose type in
	/// column 2 lies in [type_min, type_max]. Walking from the end makes the list come out in
	/// reverse order of have_item_list.
	/// </summary>
	void have_skill_list_data_get(GameLib app,int type_min,int type_max){
	int		i,j;
		app.bh_item_list_max=0;
		for(i=app.have_item_list_max-1;i>=0;i--){
			if(skill_data_tbl[app.have_item_list[i]][2] >= type_min
							&& skill_data_tbl[app.have_item_list[i]][2] <= type_max){		// 使えるやつを全部登録
					if(skill_data_tbl[app.have_item_list[i]][2] != 11){
						app.bh_item_list[app.bh_item_list_max++]=(short)i;
					}else{
						for(j=0;j<sup_skill_tbl.Length;j++){
							if(sup_skill_tbl[j] == app.have_item_list[i]){
								app.bh_item_list[app.bh_item_list_max++]=(short)i;
								break;
							}
						}
					}
			}
		}
	}
	int btl_skl_sp_get(GameLib app,int skl_no){
		return (skill_data_tbl[skl_no][0]);
	}
	/// <summary>
	/// Returns 1 when the acting character may use the chosen action and 0 otherwise; koudou -1
	/// fails, and koudou values other than 1, 2 and 3 pass. The checks treat the head of
	/// btl_act_que_tbl as the user. They read k_skl_idx for skill_use_chk and skillIdxSta for the
	/// rest, so auto_brain_set sets both to the same skill first.
	/// </summary>
	int koudou_ply_chk(GameLib app,int koudou,int tag,int chr_idx){					// プレイヤーが行動出来るかチェック
	int i=1;
			if(koudou == -1){
				return (0);			// 行動がなし
			}
			if(koudou == 1 || koudou == 2 || koudou == 3){		// 道具・魔法・かけ声　使用時は判定する
				if(koudou == 1 || koudou == 2){
					if(skill_use_chk(app,app.scr_hensu[269+app.btl_act_que_tbl[0]],app.k_skl_idx,get_btl_chr_sp_write(app,app.btl_act_que_tbl[0]),1) != 0){
						i=0;
					}
				}else{
					if(skill_use_chk(app,app.scr_hensu[269+app.btl_act_que_tbl[0]],app.k_skl_idx,app.btl_chr_sp_write[app.btl_act_que_tbl[0]],1) != 0){
						i=0;
					}
				}
				if(skill_kouka_tag_chk(app,app.skillIdxSta,tag,chr_idx) != 0){
					i=0;
				}
				if(skill_data_tbl[app.skillIdxSta][3] == 14 || skill_data_tbl[app.skillIdxSta][3] == 15){			// どうしても使う技・瞬間移動系
					i=0;
				}
				{
					int jj;
	int		length = jidou_non_use_skill_kouka_list.Length;

					for(jj=0;jj<length;jj++){
						if(skill_data_tbl[app.skillIdxSta][8] == jidou_non_use_skill_kouka_list[jj] || skill_data_tbl[app.skillIdxSta][9] == jidou_non_use_skill_kouka_list[jj]){
							i=0;
							break;
						}
					}
				}
			}
			return (i);
	}
	/// <summary>
	/// Counts party members in the same row as idx (equal btl_chr_pos), idx included, whose HP is
	/// at or below percent of their max: a max of 999 at 30 gives a limit of 999*30/100 = 299. Dead
	/// members count only when percent is 0, where the limit is 0 and only HP 0 qualifies.
	/// </summary>
	int	hp_down_chr_tate_get(GameLib app,int percent,int idx){		// ＨＰパーセント・位置の取得
	int		i;
	int		num,kazu;
		num=0;										// 数を拾ってくる

		for(i=0;i<app.btl_ply_max;i++){				//味方分
			if(app.btl_chr_pos[idx] == app.btl_chr_pos[i]){
				kazu=(app.btl_chr_hp_max[i] * percent / 100);	// ＨＰ％をとる
				if(kazu >= app.btl_chr_hp_write[i]){
					if(app.btl_chr_hp_write[i] != 0 || percent == 0){		// percentが０の場合は死亡も見る（蘇生スキル）
						num++;
					}
				}
			}
		}
		return(num);
	}
}
