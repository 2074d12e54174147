/*
 * How many table rows may be selected at once: none, one or several.
 */
namespace ACE.UI
{
	public enum ACEUITableSelectionMode
	{
		None = 0,
		Single = 1,
		Multiple = 2,
	}
}
