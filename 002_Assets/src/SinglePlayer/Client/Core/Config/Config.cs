using LitJson;
using UnityEngine;

namespace Settings
{
    /// <summary>
    /// Game Configuration
    /// </summary>
    public static class Config
    {
		#region Constants and Static
		public const float MAP_WIDTH = 25.6f;

		public static readonly bool USE_BUNDLES = true;

		public static readonly ServerType serverType = ServerType.ProductionB;  
		public const string GAME_URL_GOOGLE = "https://play.google.com/store/apps/details?id=YOUR_ANDROID_APP_ID";
		public const string GAME_URL_IOS = "https://itunes.apple.com/us/app/idYOUR_IOS_APP_ID";

		public static string PHOTON_MASTER_SERVER_IP 
		{
			get
			{
				switch(serverType)
				{
					case ServerType.Developer: return "203.0.113.1";
					case ServerType.QA: return "203.0.113.2";
					case ServerType.ProductionA: return "203.0.113.3";
					case ServerType.ProductionB: return "203.0.113.4";
					default: return null;
				}
			}
		}
			
		public static int ClientVersion
		{
			get
			{
				return 8;
			}
		}
		public static bool IsIOS
		{
			get
			{
				return Application.platform == RuntimePlatform.IPhonePlayer;
			}
		}

		#endregion

		public struct Info
		{
			private const string NAME = "info";
			private const string FILE_NAME = "info.txt";
			public string buildVersion;

			public Info(string buildVersion)
			{
				this.buildVersion = buildVersion;
			}

			public static string FileName()
			{
				return FILE_NAME;
			}

			public static string Version()
			{
				TextAsset textAsset = Resources.Load<TextAsset>(NAME);
				string serverSuffix = "1";
				switch(serverType)
				{
                    case ServerType.ProductionB:
                        serverSuffix = "2";
                        break;
					case ServerType.Developer:
						serverSuffix = "Dev";
						break;
					case ServerType.QA:
						serverSuffix = "QA";
						break;
				}

				return JsonMapper.ToObject<Info>(textAsset.text).buildVersion + serverSuffix;
			}
		}

		static Config()
		{
			BriteVel.Input.ScreenTouchData.MaxFingerCount = 5;
			//Use local bundles in editor
			if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
			{
				USE_BUNDLES = false;
			}
		}

		public enum ServerType
		{
			Local,
			Developer,
			QA,
			ProductionA,
			ProductionB
		}
	}
}
