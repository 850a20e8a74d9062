/*
 * Client language; the members take 0, 1 and 2 in declaration order, so reordering them changes
 * those values.
 */
namespace EldeVio.Client
{
	public enum Language
	{
		Chinese,
		Japanese,
		English,
	}
}
