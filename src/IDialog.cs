/// <summary>
/// A dialog: the hooks that the dialog manager calls around showing and dismissing it.
/// </summary>
public interface IDialog
{
	void OnWillAppear();
	void OnDidAppear();
	void OnWillDismiss();
	void OnDidDismiss();
}
