namespace Slb
{
	// サウンドのチャンネル: one AudioSource each. The game names CH_BGM; the sound effects come on 1 and the
	// script's second track (jingles) on 3 (scr_snd_req). No table of sound names came with the game, so a
	// sound is named by its number in its channel's folder.
	public static class AudioTable
	{
		public const int CH_BGM = 0;
		public const int CH_SE = 1;
		public const int CH_VOICE = 2;
		public const int CH_JINGLE = 3;		// pauses the BGM while it plays
		public const int CH_MAX = 4;

		// Which of vol_set's three volumes (BGM, SE, voice) each channel follows.
		public static readonly int[] ch_vol = { 0, 1, 2, 1 };
		static readonly string[] ch_dir = { "bgm/", "se/", "voice/", "se/" };

		// Resources path of sound no on channel ch, e.g. "bgm/05", "se/24".
		public static string name(int ch, int no)
		{
			return ch_dir[ch] + no.ToString("D2");
		}
	}
}
