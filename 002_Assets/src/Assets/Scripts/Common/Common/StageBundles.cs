using System.Collections.Generic;

namespace DataBase
{
	public static class StageBundles
	{
		private static Dictionary<string, string> stageToBundle = new Dictionary<string, string>();
		
		/// <summary>
		/// Register the bundle associated to a skin
		/// </summary>
		/// <param name="skinId"></param>
		/// <param name="bundleName"></param>
		public static void Register(string skinId, string bundleName)
		{
			if (!stageToBundle.ContainsKey(skinId))
			{
				stageToBundle.Add(skinId, bundleName);
			}
		}

		/// <summary>
		/// Get the bundle associaded to a skin
		/// </summary>
		/// <param name="skinId"></param>
		/// <returns>bundle name</returns>
		public static string GetBundleName(string skinId)
		{
			return stageToBundle[skinId];
		}
	}
}
