using System;

namespace Slb
{
	// サウンドドライバ
	public static class SndDrv
	{
		public static int req_wait;		// wait for the next BGM request (bgm_set_wait)

		// Called every frame by game_exec. Nothing can be requested before the driver is
		// written (its requests throw), so there is nothing to advance yet.
		public static void snd_drv_ctrl()
		{
		}

		public static void se_req(int no, int ch)
		{
			throw new NotImplementedException();
		}

		public static void se_stop(int ch)
		{
			throw new NotImplementedException();
		}

		public static void bgm_req(int no, int mode, int wait, int loop_flg)
		{
			throw new NotImplementedException();
		}

		public static void jingle_play_chk()
		{
			throw new NotImplementedException();
		}

		// Volumes 0.0 to 1.0 from sys_save[2] (main, gates BGM), sys_save[KEY_DIR_12] (gates the
		// other channels) and sys_save[KEY_DIR_13]; -1 leaves that one as it is.
		public static void vol_set(float vol0, float vol1, float vol2)
		{
			throw new NotImplementedException();
		}
	}
}
