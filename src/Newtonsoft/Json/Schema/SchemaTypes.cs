/*
 * How a schema id is produced when none is set, and the shape of the validation event handler.
 */
namespace Newtonsoft.Json.Schema
{
	public enum UndefinedSchemaIdHandling
	{
		None = 0,
		UseTypeName = 1,
		UseAssemblyQualifiedName = 2,
	}

	public delegate void ValidationEventHandler(object sender, ValidationEventArgs e);
}
