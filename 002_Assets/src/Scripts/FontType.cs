/*
 * Groups marker classes whose IPrefabStaticPath implementation returns the Resources path of a
 * font prefab, built as the Font folder path followed by a fixed prefab name. The classes are
 * passed as type arguments to choose a font, as in FontGeneratorDynamic.Build<FontType.HanSans>.
 */
using BriteVel;
public static class FontType
{
    public class FontAwsome : IPrefabStaticPath
    {
        /// <summary>
        /// Implemented explicitly, so GetPath can be called only through the IPrefabStaticPath
        /// interface, not on the class.
        /// </summary>
        string IPrefabStaticPath.GetPath()
        {
            return Settings.ResourcePath.Path(Settings.ResourcePath.ResourceFolder.Font) + "FontAwsome";
        }
    }

    public class HanSans : IPrefabStaticPath
    {
        /// <summary>
        /// PrefabName is the name appended to the Font folder path below.
        /// </summary>
        public const string PrefabName = "HanSans";
        public const string FontName = "SourceHanSansCN";
        string IPrefabStaticPath.GetPath()
        {
            return Settings.ResourcePath.Path(Settings.ResourcePath.ResourceFolder.Font) + PrefabName;
        }
    }

   public class MPlus : IPrefabStaticPath
    {
        string IPrefabStaticPath.GetPath()
        {
            return Settings.ResourcePath.Path(Settings.ResourcePath.ResourceFolder.Font) + "MPlusFont";
        }
    }

   public class CoopBL : IPrefabStaticPath
   {
       string IPrefabStaticPath.GetPath()
       {
           return Settings.ResourcePath.Path(Settings.ResourcePath.ResourceFolder.Font) + "CoopBL";
       }
   }

    public class BlueberryMilk : IPrefabStaticPath
    {
        string IPrefabStaticPath.GetPath()
        {
            return Settings.ResourcePath.Path(Settings.ResourcePath.ResourceFolder.Font) + "BlueberryMilkFont";
        }
    }

    public class GrandstanderClean : IPrefabStaticPath
    {
        string IPrefabStaticPath.GetPath()
        {
            return Settings.ResourcePath.Path(Settings.ResourcePath.ResourceFolder.Font) + "GrandstanderClean";
        }
    }
}
