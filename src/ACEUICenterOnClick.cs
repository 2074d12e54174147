/*
 * On click, centers a scroll view on the assigned child transform. An ancestor UICenterOnChild is
 * used when present, and only while it is enabled. Otherwise a clipping ancestor UIPanel is sprung
 * toward the child.
 */
using UnityEngine;

[AddComponentMenu("NGUI-ACE/Interaction/Center Scroll View on Click")]
public class ACEUICenterOnClick : ACEMonoBehaviour
{
	[SerializeField]
	private Transform		m_Child;
	[SerializeField]
	private int				m_Strength = 12;

	public Transform Child
	{
		get { return m_Child; }
		set { m_Child = value; }
	}

	public void OnClick ()
	{
		UICenterOnChild centerOnChild = NGUITools.FindInParents<UICenterOnChild>(m_Child.gameObject);
		UIPanel panel = NGUITools.FindInParents<UIPanel>(m_Child.gameObject);
		
		if (centerOnChild != null)
		{
			if (centerOnChild.enabled)
				centerOnChild.CenterOn(m_Child);
		}
		else if (panel != null && panel.clipping != UIDrawCall.Clipping.None)
		{
			UIScrollView scrollView = panel.GetComponent<UIScrollView>();
			
			// Negating the child's position in panel space gives the panel offset that brings the
			// child to the panel's origin. Any axis the scroll view cannot move keeps the panel's
			// current local coordinate.
			Vector3 offset = -panel.cachedTransform.InverseTransformPoint(m_Child.position);
			
			if (!scrollView.canMoveHorizontally)
				offset.x = panel.cachedTransform.localPosition.x;

			if (!scrollView.canMoveVertically)
				offset.y = panel.cachedTransform.localPosition.y;
			
			SpringPanel.Begin(panel.cachedGameObject, offset, m_Strength);
		}
	}
}
