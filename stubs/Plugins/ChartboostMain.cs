// Stand-in for the ad SDK: one instance whose members do nothing; no ad is ever shown or loaded.
public class ChartboostMain
{
	static ChartboostMain instance = new ChartboostMain();

	public static ChartboostMain GetInstance()
	{
		return instance;
	}

	public void set_timeout(double sec)
	{
	}

	public void RequestInterstitial(int scene)
	{
	}

	public void cb_cache_interstitial()
	{
	}

	public void RequestBanner(int pos, int size, int scene)
	{
	}

	public void ShowBanner()
	{
	}

	public void HideBanner()
	{
	}

	public void DestroyBanner()
	{
	}

	// No banner is loaded
	public bool IsAliveBanner()
	{
		return false;
	}

	// 2: shown; 0: hidden
	public int get_ad_banner_stat()
	{
		return 0;
	}

	public void RequestRewardBasedVideo()
	{
	}
}
