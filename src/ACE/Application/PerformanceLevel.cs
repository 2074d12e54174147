/*
 * Three performance tiers whose values rise from Low (0) to High (2), so numeric comparison
 * follows the tier.
 */
namespace ACE.Application
{
	public enum PerformanceLevel
	{
		Low = 0,
		Medium = 1,
		High = 2,
	}
}
