// Stand-in for the native plug-in bridge (billing, news, analytics, notifications, tamper check): the machine's network state, notices registered or not, billing answers unpaid, the tamper check always reports tampering.
public static class Binding
{
	//------------------------------------------------------------------------- 課金: unpaid
	public static void priritec_plugin_init()
	{
	}

	public static void priritec_plugin_reset()
	{
	}

	public static void priritec_plugin_end()
	{
	}

	public static void priritec_point_max_set(int max)
	{
	}

	public static void priritec_point_buy()
	{
	}

	public static void priritec_point_chk()
	{
	}

	// -1: the dialog is over
	public static int priritec_point_dialog()
	{
		return -1;
	}

	// Points bought: none
	public static int user_priritec_point_add_get()
	{
		return 0;
	}

	public static void user_priritec_point_update(int point)
	{
	}

	// The item is not bought
	public static bool priritec_buy_item_chk(string item)
	{
		return false;
	}

	//------------------------------------------------------------------------- 不正チェック
	// Nonzero: tampered. Always reported.
	public static int crack_chk()
	{
		return 1;
	}

	//------------------------------------------------------------------------- 端末
	// 0: no X-PLAY
	public static int xplay_chk()
	{
		return 0;
	}

	public static int xplay_key_chk()
	{
		return 0;
	}

	// Whether the machine has a network up (an interface other than loopback)
	public static bool netWorkCheck()
	{
		return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
	}

	public static string model_name_get()
	{
		return string.Empty;
	}

	//------------------------------------------------------------------------- Web, お問い合わせ, お知らせ: nothing is opened
	public static int jump_web_page2(string url, string err_url)
	{
		return 0;
	}

	public static void otoiawase_req(string id)
	{
	}

	public static void news_req(int x, int y)
	{
	}

	public static void news_release()
	{
	}

	public static void news_release2()
	{
	}

	public static void offline_bunner_view_on()
	{
	}

	public static void offline_bunner_view_off()
	{
	}

	//------------------------------------------------------------------------- アナリティクス: nothing is sent
	public static void analytics_create()
	{
	}

	public static void analytics_destroy()
	{
	}

	public static void analytics_send(string category, string action, string label, long value)
	{
	}

	//------------------------------------------------------------------------- プッシュ通知 (Android only): whether the service was started and this device is registered for notices
	public static bool gcm_started;
	public static bool gcm_registered;

	public static void gcm_start()
	{
		gcm_started = true;
	}

	public static void gcm_add()
	{
		gcm_registered = true;
	}

	public static void gcm_delete()
	{
		gcm_registered = false;
	}

	public static void gcm_alarm()
	{
	}
}
