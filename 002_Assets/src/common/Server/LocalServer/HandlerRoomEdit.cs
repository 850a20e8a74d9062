using EldeVio;
using EldeVio.Request;
using EldeVio.House;

namespace Connection.LocalServer
{
	public class HandlerRoomEdit : HandlerGeneric<EldeVio.Request.RoomEdit>
	{
		public override object Handle(EldeVio.Request.RoomEdit request)
		{
			return request.BuildResponseData(new EldeVio.Request.RoomEdit.Response(true,"okiDoki"));
		}
	}
}
