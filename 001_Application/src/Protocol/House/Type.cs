using LitJson;

namespace EldeVio.House
{
	public enum UserResourceType
	{
		/// <summary> 친구 수 </summary>
		Friend,
		Diamond,
		Gold,
		Stamina,
	}
}
