/*
 * GetGameConfig picks a config section name from the Android side, with "test_cn" as the fallback.
 * It copies that section of the serverConfig JSON asset into Config's static fields and then loads
 * the "Start" scene. After that, it sets EDITOR_IGNORE_HOT_UPDATE from another Android call.
 */
using UnityEngine;
using System;
using MiniJSON2;

public class GetGameConfig : MonoBehaviour {



		public TextAsset serverConfig ;

		void Start () {
				string confType = getGameConfigType();
				// Both an empty and a null answer fall back to the "test_cn" section.
				if(confType == "" || confType == null){
						confType = "test_cn";
				}

				setGameConfig(confType);
				setIgnoreHotUpdate();
						
		}
		
		void Update () {
		
		}
		
		//获取游戏配置
		private string getGameConfigType() {
				string 	conType = "";
				// This Java class is reached through Unity's Android bridge, so it works only on
				// an Android build.
				AndroidJavaClass ajc = new AndroidJavaClass("tw.melvofen.andgp.ttdbl.GetGameConfig");
				if (ajc != null) {
						conType = ajc.CallStatic<string>("_getGameConfigType");
						ajc.Dispose();
				}
				
				return conType;
		}

		//从配置文件中抽出某一配置并证值到Config 类中
		private void setGameConfig(string confType){
				string configStr = "";
				// A missing or unknown config section, or a missing or unknown sdk, DEBUG or TEST_FLIGHT
				// value, leaves the defaults in Config, but the "Start" scene is loaded in every case.
				if(serverConfig != null && serverConfig.text != null){
						configStr = serverConfig.text;
				}
				if(configStr != ""){
						JSON json = new JSON();
						json.serialized = configStr;
						// The top-level key named by confType selects one section; a null result
						// skips every assignment below.
						JSON confJSON = json.ToJSON(confType);
						if(confJSON != null){
								//服务器地址集
								Config.GATE_SERVER_ADDR = confJSON.ToArray<string>("GATE_SERVER_ADDR");
								//服务器端口集合
								Config.GATE_SERVER_PORT = confJSON.ToArray<int>("GATE_SERVER_PORT");
								//游戏地址集合
								Config.GAME_SERVER_ADDR = confJSON.ToArray<string>("GAME_SERVER_ADDR");
								//游戏端口集合
								Config.GAME_SERVER_PORT = confJSON.ToArray<int>("GAME_SERVER_PORT");
								//游戏版本号
								Config.VERSION = confJSON.ToString("VERSION");
								//SDK平台
								string sdk = confJSON.ToString("sdk");
								if(sdk != null && Enum.IsDefined(typeof(SdkPlatform), sdk))
									Config.sdk =
										(SdkPlatform)Enum.Parse(typeof(SdkPlatform), sdk);
								bool flag;
								//Debug开关
								if(bool.TryParse(confJSON.ToString("DEBUG"), out flag))
									Config.DEBUG = flag;
								//支付开关
								Config.CAN_PAY = bool.Parse(confJSON.ToString("CAN_PAY"));



								//测试包
								if(bool.TryParse(confJSON.ToString("TEST_FLIGHT"), out flag))
									Config.TEST_FLIGHT = flag;
								//应用程序
								Config.AVOS_APP_ID = confJSON.ToString("AVOS_APP_ID");
								Config.AVOS_APP_KEY = confJSON.ToString("AVOS_APP_KEY");


						
						}
				}

				Application.LoadLevel("Start");
		
		}
		//忽略版本更新
		private void setIgnoreHotUpdate(){
				int i = 0;
				AndroidJavaClass ajc = new AndroidJavaClass("tw.melvofen.andgp.ttdbl.GetGameConfig");
				if (ajc != null) {
				i = ajc.CallStatic<int>("_getIgnoreUpdateState");
				ajc.Dispose();
				}
				
				// Only a result of exactly 1 gives true; any other value, including the 0 left
				// when no call is made, sets false over the default of true.
				Config.EDITOR_IGNORE_HOT_UPDATE = (i == 1);
		}
	
}
