/*
 * Social network choices, with Facebook as zero and so the default.
 */
namespace DrariNia.Social
{
	public enum Network
	{
		Facebook = 0,
		Twitter = 1,
		Instagram = 2,
	}
}
