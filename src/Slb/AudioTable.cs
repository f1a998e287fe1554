namespace Slb
{
	// サウンドのチャンネル
	public static class AudioTable
	{
		public const int CH_BGM = 0;
	}
}
