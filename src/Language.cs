/*
 * Language keeps the player's language as a short flag such as "En" or "Tw", stored in
 * PlayerPrefs. SetLanguage detects the flag from a system locale key only when none is held yet,
 * and saves it through SetLang. The changeLanguageKey pair converts between flags and lowercase
 * keys, and GetLanguageId gives the number for the current flag. Fonts are registered by key with
 * InitFont, and SetFont swaps in a Thai font on iOS and in the editor.
 */
using UnityEngine;
using System.Collections.Generic;
using SLua;

public class Language : MonoBehaviour
{
/// <summary>
/// Each entry is number_name_flag separated by ';'. The numbers match those returned by
/// GetLanguageId, for example 14 for Cn and 4 for Ko.
/// </summary>
public const string langConfig = "3_English_En;12_Français_Fr;13_Deutsch_De;8_Español_Es;11_Português_Pt;10_Türkçe_Tr;9_Pусский язык_Ru;2_繁體中文_Tw;14_简体中文_Cn;6_Thai_Th;7_Tiếng Việt_Vi;15_Bahasa Indonesia_Id;16_Bahasa Melayu_Ms;4_한국어_Ko";
		private const string CONFIG_PATH = "Config";
		private const string LangKey = "langMelvofen";

		/// <summary>
		/// Filled only by GetCurrentLangFlag or SetLanguage. Until one of them runs, the field is
		/// null, so SetLanguage does not see a saved choice unless GetCurrentLangFlag ran first.
		/// </summary>
		private static string CurrentLangFlag;
		
		private static Dictionary<string,UnityEngine.Font> dictFont = new Dictionary<string, Font>();
		public static void InitFont(string key)
		{

				// mainAsset is cast with as, so a bundle whose main asset is not a Font registers
				// null.
				Font font = AssetBundleManager.GetAssetBundle(key).mainAsset as Font;
				InitFont(key,font);
		}
		
		public static void InitFont(string key, Font font)
		{
				// A repeated key replaces the earlier font.
				if(dictFont.ContainsKey(key))
				{
						dictFont[key] = font;
				}
				else 
				{
						dictFont.Add(key,font);
				}
		}
		
		public static void SetFont(GameObject go)
		{
				if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer || UnityEngine.Application.isEditor)
				{
						
						if (GetCurrentLangFlag () == "Th")
						{
								// The font must already be registered under this key through
								// InitFont, or the dictionary lookup fails.
								SetFontStep2(go, dictFont["Fonts/RSU_BOLD"]);
								
						}

				}
		}

		
		private static void SetFontStep2(GameObject go, Font font)
		{
				// The true argument includes inactive children. Each call adds 8 to every text's
				// height, so two calls on the same object add 16.
				UnityEngine.UI.Text[] texts = go.GetComponentsInChildren<UnityEngine.UI.Text>(true);
				foreach (UnityEngine.UI.Text txt in texts)
				{
						
						txt.font = font;

						//泰文需要调节
						RectTransform rect2= txt.transform.GetComponent<RectTransform>();
						Vector2 tmp = rect2.sizeDelta;

						tmp.y = tmp.y+8;
						rect2.sizeDelta = tmp;


				}
		}
		
		public static void SetLang (string flag)
		{

				PlayerPrefs.SetString (LangKey, flag);
				Debug.Log (flag);
		}

		public static string GetCurrentLangFlag ()
		{
				// Reads the saved flag each time and refreshes the static field; with nothing
				// saved, PlayerPrefs returns an empty string.
				CurrentLangFlag = PlayerPrefs.GetString (LangKey);
				return CurrentLangFlag;
		}

		public static string GetConfigLanguageName ()
		{
				return "Config_" + GetCurrentLangFlag ();
		}

		public static void SetLanguage (string key)
		{
				Debug.Log ("Lang_Key:" + key);
				// Detection runs only when no flag is held. Its result is saved at the end, so a
				// later call keeps it.
				if (CurrentLangFlag == null || CurrentLangFlag == "") {
						if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer) {
								//两位代码后可以拼接地区信息，如zh-CN,我们可以拼的只有zh-Hant,zh-Hans
								string key2 = key;
								// iOS keys may carry script and region, as in "zh-Hant-TW": key is
								// cut to "zh", while key2 keeps the full string for the Chinese
								// checks.
								if (key.IndexOf ("-") != -1) {
										key = key.Substring (0, key.IndexOf ("-"));
								}
								switch (key) {
								case "zh": //chinese
				
										//先判断更加详细的，如果book想要区分，可以用中国的话来判断，中国用户给简体字
										if (key2.IndexOf ("zh-Hans") != -1) {
												CurrentLangFlag = "Cn";
										} else if (key2.IndexOf ("zh-Hant") != -1) {
												CurrentLangFlag = "Tw";
										}
										//只判断语言id，以下是兼容
										else if (key2 == "zh-CN" || key2 == "zh-SG") {
												CurrentLangFlag = "Cn";
										} else if (key2 == "zh-TW" || key2 == "zh-HK" || key2 == "zh-MO") {
												CurrentLangFlag = "Tw";
										} else {
												CurrentLangFlag = "Tw";
										}
										break;
								case "ko": //korean
				
										// Korean maps to Ko only in the Korean version; other
										// versions fall back to English.
										if (SdkManager.IsKoVer) {
												CurrentLangFlag = "Ko";
										} else {
												CurrentLangFlag = "En";
										}
				
										break;
								case "th": //thai
										CurrentLangFlag = "Th";
										break;
								case "vi": //vietnamese
										CurrentLangFlag = "Vi";
										break;
								case "es": //spanish
										CurrentLangFlag = "Es";
										break;
								case "ru": //russian	
										CurrentLangFlag = "Ru";
										break;
								case "tr": //turkish
										CurrentLangFlag = "Tr";
										break;
								case "pt": //portuguese
										CurrentLangFlag = "Pt";
										break;
								case "fr": //france
										CurrentLangFlag = "Fr";
										break;
								case "de": //germany
										CurrentLangFlag = "De";
										break;
								case "id": //indonesian
										CurrentLangFlag = "Id";
										break;
								case "ms": //malay
										CurrentLangFlag = "Ms";
										break;
								default:
										CurrentLangFlag = "En";
										break;
								}
						} else if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android) {
								// Android keys are matched whole as language_region, so a pair not
								// listed here, such as "fr_CA", falls to En.
								switch (key) {
								case "zh_CN":
										CurrentLangFlag = "Cn";
										break;
								case "zh_TW":
										CurrentLangFlag = "Tw";
										break;
								case "ko_KR":
					
										if (SdkManager.IsKoVer) {
												CurrentLangFlag = "Ko";
										} else {
												CurrentLangFlag = "En";
										}
					
										break;
								case "th_TH":
										CurrentLangFlag = "Th";
										break;
								case "vi_VN":
										CurrentLangFlag = "Vi";
										break;
								case "es_ES":
										CurrentLangFlag = "Es";
										break;
								case "ru_RU":
										CurrentLangFlag = "Ru";
										break;
								case "tr_TR":
										CurrentLangFlag = "Tr";
										break;
								case "pt_BR":
								case "pt_PT":
										CurrentLangFlag = "Pt";
										break;
								case "fr_FR":
										CurrentLangFlag = "Fr";
										break;
								case "de_DE":
										CurrentLangFlag = "De";
										break;
								case "id_ID":
										CurrentLangFlag = "Id";
										break;
								case "ms_MY":
										CurrentLangFlag = "Ms";
										break;
								default:
										CurrentLangFlag = "En";
										break;
								}
						} else {
								// Every platform other than iOS and Android, the editor included,
								// gets En.
								CurrentLangFlag = "En";
						}
				SetLang (CurrentLangFlag);
				}

		}
	public static string changeLanguageKey(string key)
	{
		string returnKey = string.Empty;
		// Maps lowercase keys to flags. "kr" becomes "Ko", and any unknown key becomes "En".
		switch(key){
				case "en":
						returnKey = "En";
						break;
				case "tw":
						returnKey = "Tw";
						break;
				case "cn":
						returnKey = "Cn";
						break;
				case "jp":
						returnKey = "Jp";
						break;
				case "th":
						returnKey = "Th";
						break;
				case "vi":
						returnKey = "Vi";
						break;
				case "kr":
						returnKey = "Ko";
						break;
				case "es":
						returnKey = "Es";
						break;
				case "tr":
						returnKey = "Tr";
						break;
				case "ru":
						returnKey = "Ru";
						break;
				case "pt":
						returnKey = "Pt";
						break;
				case "fr":
						returnKey = "Fr";
						break;
				case "de":
						returnKey = "De";
						break;
				case "id":
						returnKey = "Id";
						break;
				case "ms":
						returnKey = "Ms";
						break;
				default:
						returnKey = "En";
						break;
		}
		return returnKey;
	}

		public static string changeLanguageKey2 (string key)
		{
				string returnKey = string.Empty;
				// This is the inverse of changeLanguageKey: "Ko" gives "kr", so a round trip
				// returns the same key.
				switch (key) {
				case "En":
						returnKey = "en";
						break;
				case "Tw":
						returnKey = "tw";
						break;
				case "Cn":
						returnKey = "cn";
						break;
				case "Jp":
						returnKey = "jp";
						break;
				case "Th":
						returnKey = "th";
						break;
				case "Vi":
						returnKey = "vi";
						break;
				case "Ko":
						returnKey = "kr";
						break;
				case "Es":
						returnKey = "es";
						break;
				case "Tr":
						returnKey = "tr";
						break;
				case "Ru":
						returnKey = "ru";
						break;
				case "Pt":
						returnKey = "pt";
						break;
				case "Fr":
						returnKey = "fr";
						break;
				case "De":
						returnKey = "de";
						break;
				case "Id":
						returnKey = "id";
						break;
				case "Ms":
						returnKey = "ms";
						break;
				default:
						returnKey = "en";
						break;
				}
				return returnKey;
		}
		public static int GetLanguageId ()
		{
				string currLang = GetCurrentLangFlag ();
				// Any flag not listed, Jp and an empty flag included, returns 3, the English id.
				switch (currLang) {
				case "Cn":
						return 14;
				case "Tw":
						return 2;
				case "Ko":
						return 4;
				case "Th":
						return 6;
				case "Vi":
						return 7;
				case "Es":
						return 8;
				case "Ru":
						return 9;
				case "Tr":
						return 10;
				case "Pt":
						return 11;
				case "Fr":
						return 12;
				case "De":
						return 13;
				case "Id":
						return 15;
				case "Ms":
						return 16;
				default:	//英文
						return 3;
				}
		}
}
