// Stands in for the device's game activity (Java class com.unity3d.player.UnityPlayerActivity): its billing, chat and clipboard answers.
namespace com.unity3d.player
{
	public partial class UnityPlayerActivity
	{
		// The store's product list as the SDK hands it over (empty store by default), and the clipboard.
		public static string ProductsInfo = "{\"Info\":[]}";
		public static string ClipBoard = string.Empty;

		// The calls the SDK answers beyond sign-in. No purchase is ever paid here.
		static void SdkAnswer(int id, string info)
		{
			switch (id)
			{
			case 5: // GET_PRODUCT_INFO
				UnityPlayer.UnitySendMessage(SDK_OBJECT, "GetProductsInfo_CallBack", ProductsInfo);
				break;
			case 6: // BUY_PRODUCT
				UnityPlayer.UnitySendMessage(SDK_OBJECT, "BuyProductsFail_CallBack", string.Empty);
				break;
			case 9: // CONNECT_CHAT
				UnityPlayer.UnitySendMessage(SDK_OBJECT, "ConnectChat_CallBack", string.Empty);
				break;
			case 17: // COPY_STRING_TO_BOARD
				ClipBoard = info;
				break;
			case 24: // GET_CLIPBOARD
				UnityPlayer.UnitySendMessage(SDK_OBJECT, "SetClipBoard", ClipBoard);
				break;
			}
		}
	}
}
