/*
 * Lazily loads one Resources asset for each pair of path builder P and type T, from the path that
 * new P() returns. The static constructor loads it, Prefab reloads it after Clear, and each load
 * or clear sends Init or Clear to the asset.
 */
using UnityEngine;
using System;

namespace BriteVel
{
	public static class PrefabStatic<P, T>
		where P : IPrefabStaticPath, new()
		where T : UnityEngine.Object, IPrefabStatic
	{
		static T prefab;

		static PrefabStatic()
		{
			Reload();
		}

		public static T Prefab
		{
			get
			{
				if (prefab == null)
				{
					Reload();
				}
				return prefab;
			}
		}

		public static void Clear()
		{
			prefab.PrefabStaticEvent(PrefabStaticEventType.Clear);
			prefab = null;
		}

		public static void Reload()
		{
			if (prefab == null)
			{
				P pathBuilder = new P();
				string path = pathBuilder.GetPath();
				prefab = Resources.Load<T>(path);
				prefab.PrefabStaticEvent(PrefabStaticEventType.Init);
			}
		}
	}
}
