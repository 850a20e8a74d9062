/*
 * Daily present state: a time value for the next update, the present entries, and an array of
 * received flags.
 */
using LitJson;

namespace EldeVio.House
{
	public struct DailyPresentData
	{
		public float nextUpdate;
		
		public PresentData[] data;
		public bool[]	recieved;

		public DailyPresentData(float nextUpdate, PresentData[] data, bool[] recieved)
		{
			this.nextUpdate = nextUpdate;
			this.data = data;
			this.recieved = recieved;
		}
	}
}
