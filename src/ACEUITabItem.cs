/*
 * A tab button for an NGUI interface that builds its own unselected sprite, selected sprite and
 * label while in the editor, then shows one sprite or the other by selection state. OnAwake does
 * the building only outside play mode, so play mode runs on the serialized references made then.
 * Setup fills in the atlas, sprite names, font and depths. OnClick passes this tab to onClicked,
 * and OnSelected and OnDeselected swap which sprite is enabled.
 */
using UnityEngine;
using System;
using ACE.Extensions.Unity;

[ExecuteInEditMode]
public class ACEUITabItem : ACEMonoBehaviour
{
  // ********************************
  // Events

  /// <summary>
  /// Triggered when the UIButton component has been clicked.
  /// </summary>
  public Action<ACEUITabItem> onClicked;

  // ********************************
  // Serialized Fields

  [SerializeField]
  [HideInInspector]
  private UISprite m_SpriteUnselected;

  [SerializeField]
  [HideInInspector]
  private UISprite m_SpriteSelected;

  [HideInInspector]
  [SerializeField]
  private UILabel m_TabLabel;

  [SerializeField]
  private int m_TabIndex;

  // ********************************
  // Private Fields

  private BoxCollider m_BoxCollider;

	// ********************************
	// Public Properties

  public int TabIndex { get { return m_TabIndex; } set { m_TabIndex = value; } }

  public bool IsSelected { get; private set; }

	/// <summary>
	/// Reuses any BoxCollider already on the object and adds an NGUI widget collider only when none
	/// exists; OnAwake sizes the label from its width.
	/// </summary>
	public BoxCollider CachedBoxCollider
  {
    get
    {
      if (m_BoxCollider == null)
      {
        m_BoxCollider = CachedGameObject.GetComponent<BoxCollider>();
        if (m_BoxCollider == null)
        {
          m_BoxCollider = NGUITools.AddWidgetCollider(CachedGameObject);
        }
      }
      return m_BoxCollider;
    }
  }

	// ********************************
  // Private methods
  
  private UISprite CreateSprite(string name)
  {
    UISprite sprite = null;

    sprite = CachedGameObject.AddChild<UISprite>(name);
    sprite.type = UISprite.Type.Sliced;

    return sprite;
  }

	// ********************************
  // Public methods

  public void Setup(UIAtlas atlas, string selectedSprite, string unselectedSprite, UIFont font, int depth)
  {
    // A null or empty sprite name leaves that sprite without an atlas.
    m_SpriteSelected.atlas = string.IsNullOrEmpty(selectedSprite) ? null : atlas;
    m_SpriteSelected.spriteName = selectedSprite;
    m_SpriteSelected.depth = depth;

    m_SpriteUnselected.atlas = string.IsNullOrEmpty(unselectedSprite) ? null : atlas;
    m_SpriteUnselected.spriteName = unselectedSprite;
    m_SpriteUnselected.depth = depth;

    m_TabLabel.bitmapFont = font;
    // One above the sprites' depth so the text draws over them.
    m_TabLabel.depth = depth + 1;
  }

	protected override void OnAwake()
  {
    //Do not execute the internal code (using isPlaying)
    if (Application.isPlaying)
    {
      return;
    }

    CachedGameObject.layer = ACEApp.Root.gameObject.layer;

    // Unity's bool test on an Object is false for destroyed as well as unassigned references, so
    // either case is rebuilt.
    if (!m_SpriteUnselected)
    {
      m_SpriteUnselected = CreateSprite("Sprite - Unselected");
    }
    if (!m_SpriteSelected)
    {
      m_SpriteSelected = CreateSprite("Sprite - Selected");
    }
    if (!m_TabLabel)
    {
      m_TabLabel = NGUITools.AddWidget<UILabel>(CachedGameObject);
      // A collider 100 units wide gives a label scale of 20 by 20.
      float markSize = CachedBoxCollider.size.x * 0.2f;
      m_TabLabel.cachedTransform.localScale = new Vector3(markSize, markSize, 1);
    }
    // New tabs start with the unselected look.
    m_SpriteSelected.enabled = false;

    // Under the app root, a UIDragScrollView lets a drag that starts on the tab scroll the
    // enclosing scroll view.
    if (ACEApp.Root.gameObject.IsInHierarchy(CachedGameObject))
    {
      if (!GetComponent<UIDragScrollView>())
      {
        CachedGameObject.AddComponent<UIDragScrollView>();
      }
    }
  }

  public void OnSelected()
  {
    IsSelected = true;
    if (m_SpriteUnselected)
    {
      m_SpriteUnselected.enabled = false;
    }

    if (m_SpriteSelected)
    {
      m_SpriteSelected.enabled = true;
    }
  }

  public void OnDeselected()
  {
    IsSelected = false;
    if (m_SpriteUnselected)
    {
      m_SpriteUnselected.enabled = true;
    }

    if (m_SpriteSelected)
    {
      m_SpriteSelected.enabled = false;
    }
  }

  private void OnClick()
  {
    if (onClicked != null)
    {
      onClicked(this);
    }
  }
}
