/*
 * Battle element flags whose values are distinct bits, so they combine: Fire | Water is 2 + 8 =
 * 10.
 */
namespace EldeVio.Battle.Property
{
	[System.Flags]
	public enum Element
	{
		None		= 0,
		Fire		= 2,
		Wood		= 4,
		Water		= 8,
	}
}
