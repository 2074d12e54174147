/// <summary>
/// Save and load hooks, each given a filename chosen by the caller.
/// </summary>
public interface IStorable
{
	void OnSave(string filename);
	void OnLoad(string filename);
}
