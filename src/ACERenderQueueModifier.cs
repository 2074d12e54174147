/*
 * Each FixedUpdate, reads the render queue of an NGUI widget's draw call and sets every child
 * renderer's material one slot above it or one slot below it. It only writes again when that value
 * changes.
 */
using UnityEngine;

public class ACERenderQueueModifier : ACEMonoBehaviour {
	public enum RenderType { FRONT, BACK }

	[SerializeField] private UIWidget m_target;
	[SerializeField] private RenderType m_type;

	private Renderer[] m_Renderers;
	private int _lastQueue;

	void Start()
	{
		m_Renderers = GetComponentsInChildren<Renderer>();
		// With no child renderers there is nothing to adjust, so the component removes itself.
		if(m_Renderers == null || m_Renderers.Length == 0) Destroy(this);
	}

	void FixedUpdate()
	{
		if(m_target == null || m_target.drawCall == null) return;

		int queue = m_target.drawCall.renderQueue;
		queue += m_type == RenderType.FRONT ? 1 : -1;

		if(_lastQueue != queue)
		{
			_lastQueue = queue;
			// Reading renderer.material gives each renderer its own material instance, so the
			// queue change affects only these renderers.
			foreach(Renderer renderer in m_Renderers) renderer.material.renderQueue = _lastQueue;
		}
	}
}
