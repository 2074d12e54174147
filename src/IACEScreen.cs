/*
 * Transition hooks for a screen: a will/did pair for appearing and another for disappearing, each
 * given the same transition parameter.
 */
using UnityEngine;

public interface IACEScreen
{
	/// <summary>
	/// 画面が遷移してきた直後に一度だけ呼ばれるメソッド
	/// </summary>
	void OnScreenWillAppear(ACETransitionParameter transitionParam);

	/// <summary>
	/// 画面が遷移しきった後に一度だけ呼ばれるメソッド
	/// </summary>
	void OnScreenDidAppear(ACETransitionParameter transitionParam);
	
	/// <summary>
	/// 画面が遷移していった直後に一度だけ呼ばれるメソッド
	/// </summary>
	void OnScreenWillDisappear(ACETransitionParameter transitionParam);
	
	/// <summary>
	/// 画面が遷移しきった後に一度だけ呼ばれるメソッド
	/// </summary>
	void OnScreenDidDisappear(ACETransitionParameter transitionParam);
}
