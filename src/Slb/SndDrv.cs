using System.Collections.Generic;
using UnityEngine;

namespace Slb
{
	// サウンドドライバ
	// Requests wait in a queue; snd_drv_ctrl (each frame) plays those whose wait is over, one AudioSource per
	// channel (AudioTable) on the game object "SndDrv". A jingle pauses the BGM; jingle_play_chk resumes it
	// once the jingle has ended.
	public static class SndDrv
	{
		public static int req_wait;		// frames the next BGM request waits on top of its own (bgm_set_wait)

		class Req
		{
			public int ch, no, wait;
			public bool loop;
		}

		static readonly List<Req> req = new List<Req>();
		static readonly float[] vol = { 1.0f, 1.0f, 1.0f };		// BGM, SE, voice
		static bool bgm_pause;		// the BGM is held for a jingle
		static int bgm_no = -1;		// the BGM channel's sound

		// The channel's source; the game object is made (again, in a new scene, with nothing on) when the scene has none.
		static AudioSource src(int ch)
		{
			GameObject go = GameObject.Find("SndDrv");
			if (go == null) {
				go = new GameObject("SndDrv");
				for (int i = 0; i < AudioTable.CH_MAX; i++) {
					go.AddComponent<AudioSource>().volume = vol[AudioTable.ch_vol[i]];
				}
				bgm_pause = false;
				bgm_no = -1;
			}
			return go.GetComponentsInChildren<AudioSource>()[ch];
		}

		public static void snd_drv_ctrl()
		{
			for (int i = 0; i < req.Count; ) {
				Req r = req[i];
				if (r.wait > 0) {
					r.wait--;
					i++;
					continue;
				}
				req.RemoveAt(i);
				play(r);
			}
		}

		static void play(Req r)
		{
			AudioSource s = src(r.ch);
			// The BGM already on (or held) goes on.
			if (r.ch == AudioTable.CH_BGM && r.no == bgm_no && (s.isPlaying || bgm_pause)) {
				return;
			}
			if (r.ch == AudioTable.CH_JINGLE && src(AudioTable.CH_BGM).isPlaying) {
				src(AudioTable.CH_BGM).Pause();
				bgm_pause = true;
			}
			if (r.ch == AudioTable.CH_BGM) {
				bgm_no = r.no;
			}
			s.clip = Resources.Load<AudioClip>(AudioTable.name(r.ch, r.no));
			s.loop = r.loop;
			s.Play();
			// A BGM asked for during a jingle starts when the jingle ends.
			if (r.ch == AudioTable.CH_BGM && bgm_pause) {
				s.Pause();
			}
		}

		public static void se_req(int no, int ch)
		{
			req.Add(new Req { ch = ch, no = no });
		}

		// Stops the channel and drops its requests still waiting.
		public static void se_stop(int ch)
		{
			req.RemoveAll(r => r.ch == ch);
			src(ch).Stop();
			if (ch == AudioTable.CH_BGM) {
				bgm_pause = false;
			}
		}

		// wait in frames; a new request replaces one still waiting. mode is taken as given: its callers show
		// no meaning for it (its one other value, 1 for the airship's BGM in map_bgm_req_set, is never reached:
		// that method's one caller runs after landing, with air_ship_ofy 0).
		public static void bgm_req(int no, int mode, int wait, int loop_flg)
		{
			req.RemoveAll(r => r.ch == AudioTable.CH_BGM);
			req.Add(new Req { ch = AudioTable.CH_BGM, no = no, wait = wait + req_wait, loop = loop_flg != 0 });
			req_wait = 0;
		}

		public static void jingle_play_chk()
		{
			if (bgm_pause && !src(AudioTable.CH_JINGLE).isPlaying) {
				bgm_pause = false;
				src(AudioTable.CH_BGM).UnPause();
			}
		}

		// Volumes 0.0 to 1.0 for the BGM (sys_save[2]), the sound effects and jingles (sys_save[KEY_DIR_12])
		// and the voices (sys_save[KEY_DIR_13]); -1 leaves that one as it is.
		public static void vol_set(float vol0, float vol1, float vol2)
		{
			float[] v = { vol0, vol1, vol2 };
			for (int i = 0; i < 3; i++) {
				if (v[i] >= 0.0f) {
					vol[i] = v[i];
				}
			}
			for (int ch = 0; ch < AudioTable.CH_MAX; ch++) {
				src(ch).volume = vol[AudioTable.ch_vol[ch]];
			}
		}
	}
}
