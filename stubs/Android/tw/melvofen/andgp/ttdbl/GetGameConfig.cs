// Stands in for the device's build settings (Java class tw.melvofen.andgp.ttdbl.GetGameConfig).
namespace tw.melvofen.andgp.ttdbl
{
	public class GetGameConfig
	{
		// The config section ("" picks the default) and the skip-update flag (1 skips).
		public static string ConfigType = string.Empty;
		public static int IgnoreUpdateState = 0;

		public static string _getGameConfigType()
		{
			return ConfigType;
		}

		public static int _getIgnoreUpdateState()
		{
			return IgnoreUpdateState;
		}
	}
}
