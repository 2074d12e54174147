/*
 * Editor and play-mode tool that applies inspector settings to every UILabel under the app's root
 * object, inactive ones included. Each Set property works like a button: its getter always returns
 * false, and setting it to true applies one change to all labels (crispness, a font swap or
 * depth). AllEnabled instead stores its value and enables or disables every label, but only while
 * the game is playing.
 */
using UnityEngine;

/// <summary>
/// Tool for large scale manipulations of labels, e.g. change all (or most of them) font from bold nd to UI2DSystem
/// </summary>
[ExecuteInEditMode]
public class ACELabelUtil : ACEMonoSingleton<ACELabelUtil>
{
    [SerializeField]
    private Font m_FromFont;

    [SerializeField]
    private Font m_ToFont;

    [SerializeField]
    private int m_Depth = 0;

    [SerializeField]
    private UILabel.Crispness m_Crispness = UILabel.Crispness.Always;

    [SerializeField]
    private bool m_AllEnabled = true;    

    /// <summary>
    /// Searched again on every read, so each action also reaches labels added since the last one.
    /// </summary>
    private UILabel[] Labels
    {
        get
        {
        	return ACEApp.Instance.CachedGameObject.GetComponentsInChildren<UILabel>(true);			
        }
    }

    #region Public properties

    #region Exposed in inspector
    
    [ACEExposeProperty]
    public bool SetAllCripsness
    {
        get
        {
            return false;
        }
        set
        {
            // A false value does nothing, so the inspector toggle acts only as a trigger.
            if(!value)
            {
                return;
            }

            foreach(UILabel label in Labels)
            {
                label.keepCrispWhenShrunk = m_Crispness;
            }
        }
    }

    [ACEExposeProperty]
    public bool SetAllFont
    {
        get
        {
            return false;
        }
        set
        {
            if(!value)
            {
                return;
            }

            foreach(UILabel label in Labels)
            {
                // Only labels that currently use m_FromFont are switched. Labels with any other
                // font keep it.
                if (label.trueTypeFont == m_FromFont)
                {
                    label.trueTypeFont = m_ToFont;
                }
            }
        }
    }

    [ACEExposeProperty]
    public bool SetAllDepth
    {
        get
        {
            return false;
        }
        set
        {
            if(!value)
            {
                return;
            }

            foreach(UILabel label in Labels)
            {
                // Every label gets the same depth, which can change the order in which they draw.
                label.depth = m_Depth;
            }
        }
    }

    [ACEExposeProperty]
    public bool AllEnabled
    {
        get 
        {
            return m_AllEnabled;
        }
        set
        {
            // Outside play mode the new value is dropped, so both the stored flag and the labels
            // stay unchanged.
            if(!Application.isPlaying)
            {
                return;
            }

            m_AllEnabled = value;

            foreach(UILabel label in Labels)
            {
                label.enabled = m_AllEnabled;
            }
        }
    }

    #endregion

    #endregion
}
