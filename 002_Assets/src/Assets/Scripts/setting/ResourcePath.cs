using UnityEngine;

namespace Settings
{
    public static class ResourcePath
    {
        private const string BUNDLE_EXTENTION = ".bndl";
        private const string FOLDER_AUTO = "Autoloaded";
        
        public enum ResourceFolder
        {
            Common,
            Common_Autoloaded,
            Welcome,
            Welcome_Autoloaded,
            Battle,
            Battle_Object,
            Battle_Weapon,
            Battle_WeaponSprite,
            Battle_GUI,
            Battle_Autoloaded,
            House,
            House_Autoloaded,
            House_HouseScene, 
            House_Furnture,
            GUI,
            Font,
            Sound,
            Sound_Music,
            Sound_Effect,
            Battle_Autoloaded_Endless,
            Battle_Autoloaded_Quest,
            LoadingScreen,
            Common_Item,
            Battle_Item,
            Welcome_NewUser,
            Welcome_Screen,
            FontRaw,
        }
        public static string Path(ResourceFolder folder)
        {
            string path = null;

            //files trasnfered from server
            switch (folder)
            {
                case ResourceFolder.Common: path = "Common/"; break;
                case ResourceFolder.Common_Autoloaded: path = Path(ResourceFolder.Common) + FOLDER_AUTO; break;
                case ResourceFolder.Common_Item: path = Path(ResourceFolder.Common) + "Item/"; break;

                case ResourceFolder.Welcome: path = "Welcome/"; break;
                case ResourceFolder.Welcome_Autoloaded: path = Path(ResourceFolder.Welcome) + FOLDER_AUTO; break;
                case ResourceFolder.Welcome_NewUser: path = Path(ResourceFolder.Welcome) + "NewUser/"; break;
                case ResourceFolder.Welcome_Screen: path = Path(ResourceFolder.Welcome) + "WelcomeScreen/"; break;


                case ResourceFolder.Battle: path = "Battle/"; break;
                case ResourceFolder.Battle_Object: path = Path(ResourceFolder.Battle) + "Object/"; break;
                case ResourceFolder.Battle_Weapon: path = Path(ResourceFolder.Battle) + "Weapon/"; break;
                case ResourceFolder.Battle_Item: path = Path(ResourceFolder.Battle) + "Item/"; break;
                case ResourceFolder.Battle_WeaponSprite: path = Path(ResourceFolder.Battle) + "WeaponSprite/"; break;

                case ResourceFolder.Battle_Autoloaded: path = Path(ResourceFolder.Battle) + FOLDER_AUTO; break;
                case ResourceFolder.Battle_Autoloaded_Endless: path = Path(ResourceFolder.Battle_Autoloaded) + "_Endless"; break;
                case ResourceFolder.Battle_Autoloaded_Quest: path = Path(ResourceFolder.Battle_Autoloaded) + "_Quest"; break;

                case ResourceFolder.House: path = "House/"; break;
                case ResourceFolder.House_Autoloaded: path = Path(ResourceFolder.House) + FOLDER_AUTO; break;
                case ResourceFolder.House_HouseScene: path = Path(ResourceFolder.House) + "HouseScene/"; break;
                case ResourceFolder.House_Furnture: path = Path(ResourceFolder.House) + "Furniture/"; break;

                case ResourceFolder.Battle_GUI: path = Path(ResourceFolder.Battle) + "GUI/"; break;
            }


            //files in local assets
            switch (folder)
            {
                case ResourceFolder.GUI: path = "GUI/"; break;
                case ResourceFolder.Font: path = "Font/"; break;
                case ResourceFolder.FontRaw: path = "FontRaw/"; break;
                case ResourceFolder.Sound: path = "Sound/"; break;
                case ResourceFolder.Sound_Music: path = Path(ResourceFolder.Sound) + "Music/"; break;
                case ResourceFolder.Sound_Effect: path = Path(ResourceFolder.Sound) + "Effect/"; break;

                case ResourceFolder.LoadingScreen: path = "LoadingScreen/"; break;
            }

            return path;
        }

        
        static private readonly string StagePath = "stage/";
        static private readonly string MiniMapPath = "minimap/";

        public static readonly string StageTexturePath;
        public static readonly string MiniMapTexturePath;
        
        static private readonly string ClientPath = "client/";
        public static readonly string ClientTexturePath;

        public static string AmazoneFolder = Config.RESOURCE_SERVER;

        public enum BundleName
        {
            common, house, battle, battleextra, stage_, loading, gacha, battleitem,
            minimap_, localization
        }

        /// <summary>
        /// obj and bndl file in amazon
        /// </summary>
        public enum AmazonFolders
        {
            Units, Textures, MapTextures, MapObject, MiniMapTextures, MiniMapObject, JSON
        }
        static public string DownloadedFolderPath(AmazonFolders objectName)
        {
            switch (objectName)
            {
                case AmazonFolders.Units: return GetFolderName(objectName) + ClosestResolution + "/";
                case AmazonFolders.JSON: return GetFolderName(objectName);
                case AmazonFolders.Textures: return ClientTexturePath;
                case AmazonFolders.MapTextures: return StageTexturePath;
                case AmazonFolders.MapObject: return StagePath + Tag.msh + "/";
                case AmazonFolders.MiniMapTextures: return MiniMapTexturePath;
                case AmazonFolders.MiniMapObject: return MiniMapPath + Tag.msh + "/";
            }

            return null;
        }
        static public string GetFolderName(AmazonFolders objectName)
        {
            switch (objectName)
            {
                case AmazonFolders.Units: return "units/";
                case AmazonFolders.JSON: return "json/";
            }

            return null;
        }

        public static string GetDirectory(AmazonFolders folder) { return GetDirectory(Source.Local, folder); }
        static public string GetDirectory(Source source, AmazonFolders folder)
        {
            string aim = Application.persistentDataPath + "/";
            switch (source)
            {
                case Source.None: aim = string.Empty; break;
                case Source.Amazon: aim = AmazoneFolder; break;
            }

            return aim + DownloadedFolderPath(folder);
        }

        public enum Tag
        {
            tx, msh
        }

        public static string GetBundle(AmazonFolders folder, string bundleName, Tag tag)
        {
            return GetBundle(Source.Local, folder, bundleName, tag);
        }
        static public string GetBundle(Source source, AmazonFolders folder, string bundleName, Tag tag)
        {
            return GetDirectory(source, folder) + bundleName + "." + tag + BUNDLE_EXTENTION;
        }

        public enum Source
        {
            None,
            Amazon,
            Local
        }

        public enum Quality { sd, hd }

        static int[] _resolutions = new int[] { 800, 854, 960, 1024, 1136, 1280, 1334, 1920, 2048, 2560 };
        
        static public int ClosestResolution = 0;
        static public float resolutionScaler { get; private set; }
        static public Quality quality { get; private set; }

        static private TextureFormat textureCompression = TextureFormat.RGBA32;

        
        static ResourcePath()
        {
            //get main resolution
            int res = UnityEngine.Screen.width;

            ClosestResolution = 0;

            int closestDistance = int.MaxValue;
            for (int i = 0; i < _resolutions.Length; i++)
            {
                int distance = Mathf.Abs(_resolutions[i] - res);
                if (distance < closestDistance)
                {
                    closestDistance = distance;
                    ClosestResolution = _resolutions[i];
                }
            }

            int maxRes = _resolutions[_resolutions.Length - 1];
            resolutionScaler = (float)maxRes / (float)ClosestResolution;

            TextureFormat[] formats = new TextureFormat[] { TextureFormat.ASTC_RGBA_6x6, TextureFormat.PVRTC_RGBA4, TextureFormat.DXT5 };
            for (int i = 0, iend = formats.Length; i < iend; i++)
            {
                TextureFormat current = formats[i];
                if (SystemInfo.SupportsTextureFormat(current))
                {
                    textureCompression = current;
                    break;
                }
            }

            quality = Quality.hd;

            if (ClosestResolution < 1334 || SystemInfo.maxTextureSize < 4000)
            {
                quality = Quality.sd;
            }

            string platformString = "iOS";

#if UNITY_EDITOR
            platformString = "iOS";
#else
            platformString = "Android";
#endif

            ClientPath += platformString + "/";
            ClientTexturePath = ClientPath + textureCompression + "/" + quality + "/";

            StagePath += platformString + "/";
            StageTexturePath = StagePath + textureCompression + "/" + quality + "/";

            MiniMapPath += platformString + "/";
            MiniMapTexturePath = MiniMapPath + textureCompression + "/" + quality + "/";
        }

    }
}
