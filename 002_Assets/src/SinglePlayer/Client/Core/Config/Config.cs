/*
 * Holds the game's fixed settings and the server settings read once from the build's "info" text
 * asset. Info.Load fills the Info struct from that asset's JSON, and the static fields, properties
 * and Info.Version derive the server type, server address, resource location and version string
 * from it. The static constructor sets the touch finger limit and turns bundles off when running
 * in the Unity editor.
 */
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

		// The server setting, read once from the build's info file (Resources/info.json: serverType, serverAddress).
		public static readonly Info info = Info.Load();
		/// <summary>
		/// An empty or missing serverType means Local; any other text must match an enum name
		/// exactly, or Enum.Parse throws during static initialization.
		/// </summary>
		public static readonly ServerType serverType = string.IsNullOrEmpty(info.serverType) ? ServerType.Local : (ServerType)System.Enum.Parse(typeof(ServerType), info.serverType);
		public const string GAME_URL_GOOGLE = "https://play.google.com/store/apps/details?id=YOUR_ANDROID_APP_ID";
		public const string GAME_URL_IOS = "https://itunes.apple.com/us/app/idYOUR_IOS_APP_ID";

		public static string PHOTON_MASTER_SERVER_IP 
		{
			get
			{
				return info.serverAddress;
			}
		}
			
		// Where the downloadable resources are served (info.json resourceServer): a URL, or a folder of the build's Resources.
		public static string RESOURCE_SERVER
		{
			get
			{
				return info.resourceServer != null && info.resourceServer.Contains("://") ? info.resourceServer : "file://" + RESOURCE_FOLDER;
			}
		}

		public static string RESOURCE_FOLDER
		{
			get
			{
				return Application.dataPath + "/Resources/" + info.resourceServer;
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
			public string serverType;
			public string serverAddress;
			public string resourceServer;

			public Info(string buildVersion) : this()
			{
				this.buildVersion = buildVersion;
			}

			public static string FileName()
			{
				return FILE_NAME;
			}

			public static Info Load()
			{
				TextAsset textAsset = Resources.Load<TextAsset>(NAME);
				// Without the asset, every field stays null, so the server type falls back to
				// Local.
				return textAsset == null ? new Info() : JsonMapper.ToObject<Info>(textAsset.text);
			}

			public static string Version()
			{
				// Local and ProductionA both keep the suffix "1"; the suffix is appended directly
				// to buildVersion.
				string serverSuffix = "1";
				switch(Config.serverType)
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

				return info.buildVersion + serverSuffix;
			}
		}

		static Config()
		{
			BriteVel.Input.ScreenTouchData.MaxFingerCount = 5;
			//Use local bundles in editor
			if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
			{
				// Runs after the field initializer, so editor platforms always end up with bundles
				// off.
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
