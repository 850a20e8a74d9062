/*
 * Request whose response is a Resources value; it adds no fields to the base request.
 */
using LitJson;
using EldeVio.Client;

namespace EldeVio.Request
{
	public class DownloadableResources: Request<Resources>
	{
		public DownloadableResources() : base()
		{}

		public DownloadableResources(IRequestSubscriber<Resources> subscriber):base(subscriber)
		{}
	}
}
