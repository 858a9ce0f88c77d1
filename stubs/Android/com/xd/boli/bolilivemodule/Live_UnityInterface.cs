// Stands in for the device's live-stream module (Java class com.xd.boli.bolilivemodule.Live_UnityInterface).
namespace com.xd.boli.bolilivemodule
{
	public class Live_UnityInterface
	{
		// The device's support for live streams (1 supported); a stream starts only once its side is inited.
		public static int supportLive = 1;
		public static bool pushInited, pushing, playInited, playing;

		public static int _unity_api_isSupportLive ()
		{
			return supportLive;
		}

		public static void _unity_api_push_init (string infoJson)
		{
			pushInited = supportLive == 1;
		}

		public static void _unity_api_push_startPush (string infoJson)
		{
			pushing = pushInited;
		}

		public static void _unity_api_push_stopPush (string infoJson)
		{
			pushing = false;
		}

		public static int _unity_api_push_isPushing (string infoJson)
		{
			return pushing ? 1 : 0;
		}

		public static void _unity_api_play_init (string infoJson)
		{
			playInited = supportLive == 1;
		}

		public static void _unity_api_play_startPlay (string infoJson)
		{
			playing = playInited;
		}

		public static void _unity_api_play_stopPlay (string infoJson)
		{
			playing = false;
		}

		public static int _unity_api_play_isPlaying (string infoJson)
		{
			return playing ? 1 : 0;
		}
	}
}
