using ACE.UI;
using UnityEngine;

public class QuestionTableItem : ACEUITableCell
{
	#region Inspector vars
	[SerializeField]
	private UILabel m_WhatIfLabel;

	[SerializeField]
	private UILabel m_ButLabel;

    [SerializeField]
    private UILabel m_NotApprovedLabel;

	[SerializeField]
	private UILabel m_PercentageLabel;

	[SerializeField]
	private UILabel m_PercentageValueLabel;

	[SerializeField]
	private GameObject m_PercentageLabelsParent;
	#endregion

	private bool m_IsMajorityYes;

	#region Properties

	/// <summary>
	/// Gets or sets the item for the table cell.
	/// </summary>
	/// <value>The item for the table cell.</value>
	public new Question CellItem
	{
		get { return (Question)base.CellItem; }
		set { base.CellItem = value; }
	}
	
	/// <summary>
	/// Gets or sets the gift.
	/// </summary>
	/// <value>The gift.</value>
	public string Gift
	{
		get { return CellItem.Gift; }
		set { m_WhatIfLabel.text = value; }
	}

	/// <summary>
	/// Gets or sets the curse.
	/// </summary>
	/// <value>The curse.</value>
	public string Curse
	{
		get { return CellItem.Curse; }
		set { m_ButLabel.text = value; }
	}

	/// <summary>
	/// Gets or sets the percentage.
	/// </summary>
	/// <value>The percentage.</value>
	private int Percentage
	{
		get { return CellItem.MajorityPercentageGroup; }
		set { m_PercentageValueLabel.text = value.ToString() + "%"; }
	}

    /// <summary>
    /// Gets or sets if this question is approved.
    /// </summary>
    /// <value>If the question is approved.</value>
    private bool IsApproved
    {
        get { return CellItem.IsApproved; }
        set
        {
            m_NotApprovedLabel.cachedGameObject.SetActive(!CellItem.IsApproved);
            m_PercentageLabelsParent.SetActive(CellItem.IsApproved);
        }
    }

	/// <summary>
	/// Gets or sets if 'That is correct?' label is affected. If false 'This is correct?' label is affected.
	/// </summary>
	/// <value>If 'That is correct?' label is affected</value>
	private bool IsMajorityYes
	{
		get { return CellItem.IsMajorityYesGroup; }
		set
		{
			m_IsMajorityYes = value;
			m_PercentageLabel.text = m_IsMajorityYes ? ACELocalizationManager.GetString("global.correct") : ACELocalizationManager.GetString("global.wrong");

			Color color = m_IsMajorityYes || !CellItem.IsApproved ? Color.white : Color.black;
			UILabel[] labels = m_PercentageLabelsParent.GetComponentsInChildren<UILabel>();
			foreach (UILabel label in labels)
			{
				label.color = color;
			}
		}
	}

	#endregion

	protected override void SetupCell(object item)
	{
		base.SetupCell(item);
		Gift = CellItem.Gift;
		Curse = CellItem.Curse;
		Percentage = CellItem.MajorityPercentageGroup;
		IsApproved = CellItem.IsApproved;
		IsMajorityYes = CellItem.IsMajorityYesGroup;
    }
}
