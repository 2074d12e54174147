/*
 * Marks an example object as a base class or a subclass.
 */
namespace DustinHorne.Json.Examples
{
	public enum JNObjectType
	{
		BaseClass = 0,
		SubClass = 1,
	}
}
