/// <summary>
/// Show and dismiss hooks for a view, each split into a before call and an after call.
/// </summary>
public interface IHideable
{
	void OnWillAppear();
	void OnDidAppear();
	void OnWillDismiss();
	void OnDidDismiss();
}
