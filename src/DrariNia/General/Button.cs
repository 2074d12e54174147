/*
 * Analytics event for a button press that carries only the given name and no value.
 */
namespace DrariNia.General
{
    public class Button : ACEGAEvent
    {
		public Button(string name)
		{
			SetHierarchy(null, name);
		}
    }
}
