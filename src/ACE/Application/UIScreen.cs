/*
 * Delegate shapes for a press-state callback and a drag-delta callback.
 */
using UnityEngine;
using ACE.Navigation;
using ACE.UI;

namespace ACE.Application
{
	public delegate void OnPress(bool isPressed);
	public delegate void OnDrag(Vector2 dragDelta);
}
