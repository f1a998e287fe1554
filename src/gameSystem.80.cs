using UnityEngine;

public partial class gameSystem
{
	// Unity's entry: fills the global work, lays out the screen from the camera's pixels, sets up drawing (the first
	// layer's camera gives the view that touches are mapped through), fonts and keys, then hands the screen to Unity
	// through game_sys_init.
	void Start()
	{
		Glb.Wk.game_system = this;
		Glb.Wk.main_camear = camera;
		mem_path = Application.persistentDataPath + "/";
		pack_name = Application.identifier;		// the application's identifier, which the store's review link names
		game_center_ctrl_init(gameLibWork);		// the achievements won and sent (gc_save), which the field's sync reads
		gcm_start();		// the notifications' service; the settings' switch (sys_save[81]) registers for them (gcm_setting)
		Glb.Wk.touch_particle = new GameObject("Particle2").AddComponent<ParticleScript2>();
		app_mem_init(gameLibWork);
		for (int i = 0; i < gameLibWork.srnd_x.Length; i++) {
			set_seed(gameLibWork, i, (int)System.DateTime.Now.Ticks + i);	// the game's random numbers (srnd), from the wall clock: each launch its own
		}
		gctrl_mem_init(gameLibWork);
		set_screen_size();
		g2d_init(screen_width, screen_height);
		req_init();
		g2d_req_init(1.0f);
		g3d_init();
		font_init();
		game_sys_init();
		app_image_load();		// the system images (keys, pad) that the field's keys draw and size from
		// The pad/iCade button assignment (sys_save 102..108): defaults while unset, then the lookup the key path reads.
		if (icade_btn_data_init_chk()) icade_btn_data_init();
		icade_joy_data_work_set();
	}

	void Update()
	{
		not_flip_cnt_ctrl();
		game_exec();
	}

	// Touches reach onTouchEventSub in screen units (0..screen_width), where the keys are: sys_key_req_sub places them
	// as they are drawn, by the draw offset (set_draw_ofs, screen_ofx or screen_ofy), so the touch area is the whole
	// screen with no offset taken off; turned half round when the screen is.
	private void appCanvas(GameLib app)
	{
		sys_width = screen_width;
		sys_height = screen_height;
		touch_offwidth = 0;
		touch_offheight = 0;
		touch_screen_width = screen_width;
		touch_screen_height = screen_height;
		canvas_scale = 1.0f;
		canvas_rotate = screen_rotate != 0 ? 180 : 0;
	}
}
