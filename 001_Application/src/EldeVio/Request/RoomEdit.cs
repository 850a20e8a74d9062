/*
 * Sets one room, chosen by roomIndex, to a tenant and a list of fIds, matching Room.fIds. The
 * reply is an isOk flag with a msg.
 */
using EldeVio.House;

namespace EldeVio.Request
{
    public class RoomEdit : Request<RoomEdit.Response>
    {
        public int roomIndex;
        public string tenantId;
        public string[] fIds;

        public RoomEdit() { }

        public RoomEdit(int roomIndex, string tenantId, string[] fIds, IRequestSubscriber<RoomEdit.Response> subscriber) : base(subscriber)
        {
            this.roomIndex = roomIndex;
            this.tenantId = tenantId;
            this.fIds = fIds;
        }

        public struct Response
        {
            public bool isOk;
            public string msg;

            /// <summary>
            /// isOk comes from isSuccessful and msg from message.
            /// </summary>
            public Response(bool isSuccessful, string message)
            {
                this.isOk = isSuccessful;
                this.msg = message;
            }
        }
    }
}
