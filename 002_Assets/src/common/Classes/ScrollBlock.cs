/*
 * Keeps every ScrollRect that carries this component in one shared enabled state. Instances join a
 * static list on Awake and take the current flag; the static UpdateActivity sets the flag and
 * applies it to all of them; OnDestroy removes the instance.
 */
using BriteVel;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Common
{
	public class ScrollBlock : MonoCached
	{
		private ScrollRect scroll;
		private static bool isActive = true;
		private static List<ScrollBlock> scrollBlockList = new List<ScrollBlock>();

		protected override void Awake()
		{
			base.Awake();
			scroll = GetComponent<ScrollRect>();
			scrollBlockList.Add(this);

			UpdateActivity(isActive);
		}

		public static void UpdateActivity(bool value)
		{
			isActive = value;

			for (int i = 0, len = scrollBlockList.Count; i < len; i++)
			{
				scrollBlockList[i].UpdateActivity();
			}
		}

		private void UpdateActivity()
		{
			scroll.enabled = isActive;
		}

		private void OnDestroy()
		{
			scrollBlockList.Remove(this);
		}
	}
}
