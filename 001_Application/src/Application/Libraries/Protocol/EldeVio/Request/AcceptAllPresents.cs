/*
 * Request with no payload. Its Response gives a Result with new furniture, resources, items and
 * tenants. The parameterless constructor leaves the callback unset, so SetSubscriber must be
 * called before a response is handled. The other constructor registers the subscriber's Callback
 * through the base class.
 */
namespace EldeVio.Request
{
    public class AcceptAllPresents : Request<AcceptAllPresents.Response>
    {
        public AcceptAllPresents() {}

        public AcceptAllPresents(IRequestSubscriber<AcceptAllPresents.Response> subscriber) : base(subscriber)
        {

        }

        public struct Response
        {
            public enum Result
            {
                Success,
                ErrorOccured
            }

            /// <summary>
            /// The newFurnitue argument is stored in furnitureData and newItem in item. Success is
            /// 0, so a zeroed Response reports Success with null arrays.
            /// </summary>
            public Response(Result result, House.FurnitureItem[] newFurnitue, House.Resources newResources, House.Item[] newItem, House.Tenant[] newTenants)
            {
                this.result    = result;
                furnitureData  = newFurnitue;
                resources      = newResources;
                item           = newItem;
                tenants        = newTenants;
            }

            public Result result;
            public EldeVio.House.FurnitureItem[] furnitureData;
            public EldeVio.House.Resources resources;
            public EldeVio.House.Item[] item;
            public EldeVio.House.Tenant[] tenants;
        }
    }
}
