/*
 * Data model for store items and questions. Buyable adds price, sale, expiry and display text to
 * PersistableString, whose equality rests on the Id alone. Coin packs, colors, modes, the
 * write-question item and the special offer derive from Buyable, and several of them turn a hex
 * color string into a Unity Color that is kept out of JSON. Question holds vote counts for itself
 * and for its group and turns them into rounded percentages. SpecialQuestion adds activation
 * settings and takes fresh field values through Reload. BuyableSpecialOffer_1 picks unpurchased
 * modes from LocalDB and, after a successful purchase, grants coins and those modes through
 * StoreHandler.
 */
using System;
using System.Collections.Generic;
using ACE.Extensions.Numerics;
using ACE.Extensions.Unity;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Two items with the same Id compare equal whatever their other fields hold, because equality and
/// hashing come from PersistableString.
/// </summary>
public abstract class Buyable : PersistableString
{
	/// <summary>
	/// Null means the item does not expire. The field is public, so it can be set directly as well
	/// as through SetExpiration.
	/// </summary>
	public DateTime? m_ExpirationDate;

	public bool IsVirtualItem
	{
		get;
		set;
	}

	public bool IsPurchased
	{
		get;
		set;
	}

	public int Price
	{
		get;
		set;
	}

	public int SalePercent
	{
		get;
		set;
	}

	/// <summary>
	/// The discount is applied and then rounded: Price 250 at 30 percent gives 175, and Price 99 at
	/// 15 percent gives 84.15, which rounds to 84. A zero or negative percent returns Price
	/// unchanged.
	/// </summary>
	public int SalePrice
	{
		get
		{
			if (SalePercent > 0)
			{
				return Mathf.RoundToInt(Price - (SalePercent / 100f) * Price);
			}

			return Price;
		}
	}

	public string Name
	{
		get;
		set;
	}

	public string Title
	{
		get;
		set;
	}

	public string Description
	{
		get;
		set;
	}
	
	public DateTime ExpirationDate
	{
		// With no expiry set this reads as DateTime.MaxValue, so the countdown properties measure
		// against that date.
		get { return HasExpiration ? m_ExpirationDate.Value : DateTime.MaxValue; }
		private set { m_ExpirationDate = value; }
	}

	public bool HasExpiration
	{
		get { return m_ExpirationDate != null; }
	}

	public void SetExpiration(DateTime expirationDate)
	{
		ExpirationDate = expirationDate;
	}

	/// <summary>
	/// Each countdown uses local time and casts the total to int, truncating toward zero: 1.9 days
	/// left reads as 1, and a past date gives zero or a negative value.
	/// </summary>
	public int DaysUntilExpire
	{
		get { return (int)(ExpirationDate - DateTime.Now).TotalDays; }
	}

	public int HoursUntilExpire
	{
		get { return (int)(ExpirationDate - DateTime.Now).TotalHours; }
	}

	public int SecondsUntilExpire
	{
		get { return (int)(ExpirationDate - DateTime.Now).TotalSeconds; }
	}
	
	public string ExpirationAsString
	{
		get { return string.Empty; }
	}

	public string Caption
	{
		get;
		set;
	}

	public bool IgnorePurchasedState
	{
		get;
		set;
	}
	
	public string PriceAsString
	{
		get;
		set;
	}
}

[Serializable]
public class BuyableCoinPack : Buyable {
    /// <summary>
    /// Setting a hex string also rebuilds BGColor, and null leaves the previous BGColor in place.
    /// BGColor is excluded from JSON, so after deserialization it is restored through this setter.
    /// </summary>
    public string Color
    {
        get { return m_HexColor; }
        set
        {
            m_HexColor = value;
            if (m_HexColor != null)
            {
                BGColor = m_HexColor.HexToColor();
            }
        }
    }

    [JsonIgnore]
    public Color BGColor
    {
        get;
        set;
    }

    private string m_HexColor;

	public int Amount {
		get;
		set;
	}

	public string IconName {
		get;
		set;
	}

	/// <summary>
	/// Color is assigned through its setter, so BGColor is already derived when construction ends;
	/// Price is fixed at 0 and IsVirtualItem at false.
	/// </summary>
	public BuyableCoinPack(string id, int amount, string color, string icon, string name, string title, string desc, string caption)
	{
		Id = id;
		Name = name;
		Title = title;
		Description = desc;
		Caption = caption;
		Amount = amount;
		Color = color;
		IconName = icon;
		Price = 0;
		IsVirtualItem = false;
	}
}

public class BuyableColor : Buyable
{
	public string Color
	{
		get { return m_HexColor; }
		set
		{
			m_HexColor = value;
			if (m_HexColor != null)
			{
				BGColor = m_HexColor.HexToColor();
			}
		}
	}

	[JsonIgnore]
	public Color BGColor
	{
		get;
		set;
	}

	private string m_HexColor;
}

/// <summary>
/// Holds the catalog lists plus the single write-question and special-offer items; the constructor
/// stores the given references as they are.
/// </summary>
public class BuyableItems
{
	public List<BuyableCoinPack> BuyableCoinPacks
	{
		get;
		set;
	}

	public BuyableSpecialOffer BuyableSpecialOffer
	{
		get;
		set;
	}

	public List<BuyableMode> BuyableModes
	{
		get;
		set;
	}

	public List<BuyableColor> BuyableColors
	{
		get;
		set;
	}
	
	public BuyableWriteQuestion BuyableWriteQuestion
	{
		get;
		set;
	}

	public BuyableItems(List<BuyableCoinPack> buyableCoinPack, List<BuyableMode> buyableMode, List<BuyableColor> buyableColor, BuyableWriteQuestion buyableWriteQuestion, BuyableSpecialOffer buyableSpecialOffer)
	{
		BuyableCoinPacks = buyableCoinPack;
		BuyableModes = buyableMode;
		BuyableColors = buyableColor;
		BuyableWriteQuestion = buyableWriteQuestion;
		BuyableSpecialOffer = buyableSpecialOffer;
	}
}

public class BuyableMode : Buyable
{
	public string Color
	{
		get { return m_HexColor; }
		set
		{
			m_HexColor = value;
			if (m_HexColor != null)
			{
				BGColor = m_HexColor.HexToColor();
			}
		}
	}

	[JsonIgnore]
	public Color BGColor
	{
		get;
		set;
	}

	private string m_HexColor;
}

public abstract class BuyableSpecialOffer : Buyable
{
	public abstract void Consume();
	public abstract void Show();
}

public class BuyableSpecialOffer_1 : BuyableSpecialOffer
{
	/// <summary>
	/// Serves both as the cap on how many modes are gathered and as the count needed for the offer
	/// to be available.
	/// </summary>
	const int MIN_MAX_MODES = 2;
	
	List<BuyableMode> m_ModesForOffer = new List<BuyableMode>();

	public List<BuyableMode> ModesForOffer
	{
		get { return m_ModesForOffer; }
	}

	public BuyableSpecialOffer_1(string id,  string name, string title, string caption, string desc)
	{
		Id = id;
		Name = name;
		Title = title;
		Caption = caption;
		Description = desc;
		IsVirtualItem = false;
		IgnorePurchasedState = true;
		Price = 0;
	}

	/// <summary>
	/// Rebuilds the list on every read, so the result follows the current purchase state in
	/// LocalDB.
	/// </summary>
	public bool IsAvailable
	{
		get
		{
			updateModesForOffer();
			return m_ModesForOffer.Count >= MIN_MAX_MODES;
		}
	}

	/// <summary>
	/// Grants the coin amount from LocalDB's settings plus every mode in the list as last built;
	/// Show rebuilds that list through IsAvailable just before buying.
	/// </summary>
	public override void Consume()
	{
		StoreHandler.GiveCurrency(ACEMonoSingleton<LocalDB>.Instance.MiscSettings.SpecialOfferCoinAmount, Title);
		foreach (BuyableMode item in m_ModesForOffer)
			StoreHandler.GiveItem(item);
	}

	/// <summary>
	/// Does nothing unless two unpurchased modes exist. Only button index 1 starts a purchase, and
	/// the items are granted only when StoreHandler.Buy reports success.
	/// </summary>
	public override void Show()
	{
		if (IsAvailable == false)
			return;

		ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<ModeOfferDialog>().Show(this, (dialog, buttonIndex) =>
		{
			if (buttonIndex != 1)
				return;

			StoreHandler.Buy(this, (success) =>
			{
				if (success)
					Consume();
			});
		});
	}

	/// <summary>
	/// Walks LocalDB's modes in order, skips purchased ones and stops at two. Example: A purchased
	/// and B, C, D not purchased gives [B, C]; only B unpurchased gives [B], which makes the offer
	/// unavailable.
	/// </summary>
	private void updateModesForOffer()
	{
		m_ModesForOffer.Clear();

		foreach (var item in ACEMonoSingleton<LocalDB>.Instance.Modes)
		{
			if (item.IsPurchased)
				continue;

			m_ModesForOffer.Add(item);

			if (m_ModesForOffer.Count == MIN_MAX_MODES)
				return;
		}
	}
}

public class BuyableWriteQuestion : Buyable
{
	public string Color
	{
		get { return m_HexColor; }
		set
		{
			m_HexColor = value;
			if (m_HexColor != null)
			{
				BGColor = m_HexColor.HexToColor();
			}
		}
	}

	[JsonIgnore]
	public Color BGColor
	{
		get;
		set;
	}

	private string m_HexColor;

	public BuyableWriteQuestion (string id, int price, string name, string title, string caption, string desc)
	{
		Id = id;
		Price = price;
		Name = name;
		Title = title;
		Caption = caption;
		Description = desc;
		IsVirtualItem = true;
		IgnorePurchasedState = true;
	}
}

/// <summary>
/// Equality compares the Id strings alone, case-sensitively, so objects of different subclasses
/// with the same Id are equal, and two null Ids are equal too. GetHashCode agrees with this and
/// returns 0 for a null Id.
/// </summary>
public class PersistableString
{
	private string m_ID = string.Empty;

	public string Id
	{
		get { return m_ID; }
		set { m_ID = value; }
	}

	public override bool Equals (object obj)
	{
		PersistableString other = obj as PersistableString;

		if (other == null) {
			return false;
		}

		return string.Equals (Id, ((PersistableString)obj).Id);
	}
	
	public override int GetHashCode ()
	{
		return Id != null ? Id.GetHashCode() : 0;
	}
}

public class Question : PersistableString
{
    public QuestionGroup Group { get; set; }

    public List<string> ModeIds { get; set; }

    public string Uid { get; set; }

    public int CorrectAnswer { get; set; }
    
    public QuestionType Type;
    public enum QuestionType
    {
        None = -1,
        Normal = 0,
        RateApp = 1,
        AdInterstitial = 2,
        AdVideo = 3,
        GotoShop = 4,
        WriteQuestion = 5,
        DiscountShop = 6,
        InviteFriends = 7,
        BuyCoinPack = 8,
        GotoLink = 9,
    }

    /// <summary>
    /// Starts with a null Id, an empty group and an empty mode list.
    /// </summary>
    public Question(string gift, string curse)
    {
        Id = null;
        Gift = gift;
        Curse = curse;
        Group = new QuestionGroup();
        ModeIds = new List<string>();
    }

    /// <summary>
    /// Leaves Group and ModeIds null, and they must be assigned before the group properties or
    /// GetModes are read.
    /// </summary>
    public Question()
    {}

    public class QuestionGroup
    {
        public string Id { get; set; }
        public int YesCount { get; set; }
        public int NoCount { get; set; }
        public List<string> Localisations { get; set; }
        
        /// <summary>
        /// Each percentage is rounded on its own: 2 yes and 1 no give 67 and 33. With no votes at
        /// all both are 0.
        /// </summary>
        public int YesPercentage
        {
            get
            {
                if (YesCount == 0 && NoCount == 0)
                {
                    return 0;
                }

                return Mathf.RoundToInt(100f * ((float)YesCount / (YesCount + NoCount)));
            }
        }

        public int NoPercentage
        {
            get
            {
                if(YesCount == 0 && NoCount == 0)
                {
                    return 0;
                }

                return Mathf.RoundToInt(100f * ((float)NoCount / (YesCount + NoCount)));
            }
        }

        public int MajorityPercentage
        {
            get
            {
                return IsMajorityYes ? YesPercentage : NoPercentage;
            }
        }

        /// <summary>
        /// A tie counts as No, so with equal counts MajorityPercentage returns NoPercentage.
        /// </summary>
        public bool IsMajorityYes
        {
            get
            {
                return YesCount > NoCount;
            }
        }
    }

    public string Gift { get; set; }
    public string Curse { get; set; }
    public string CreatedBy { get; set; }

    /// <summary>
    /// These counts for this question are kept apart from the group's counts, which the *Group
    /// properties read through Group.
    /// </summary>
    public int YesCount { get; set; }
    public int YesCountGroup { get { return Group.YesCount; } }
    public int NoCount { get; set; }
    public int NoCountGroup { get { return Group.NoCount; } }

    public bool IsApproved { get; set; }

    public string Extra { get; set; }
    public int YesReward { get; set; }
    public int NoReward { get; set; }

    public int YesPercentage
    {
        get
        {
            int total = YesCount + NoCount;
            if (total == 0)
            {
                return 0;
            }
            
            return Mathf.RoundToInt(100f * ((float)YesCount / total));
        }
    }

    public int YesPercentageGroup
    {
        get
        {
            return Group.YesPercentage;
        }
    }

    public int NoPercentage
    {
        get
        {
            int total = YesCount + NoCount;
            if (total == 0)
            {
                return 0;
            }

            return Mathf.RoundToInt(100f * ((float)NoCount / total));
        }
    }

    public int NoPercentageGroup
    {
        get
        {
            return Group.NoPercentage;
        }
    }

    public int MajorityPercentage
    {
        get
        {
            return IsMajorityYes ? YesPercentage : NoPercentage;
        }
    }

    public int MajorityPercentageGroup
    {
        get
        {
            return Group.MajorityPercentage;
        }
    }

    public bool IsMajorityYes
    {
        get
        {
            return YesCount > NoCount;
        }
    }

    public bool IsMajorityYesGroup
    {
        get
        {
            return Group.IsMajorityYes;
        }
    }
    
    /// <summary>
    /// Copies LocalDB's mode list and keeps only modes whose Id appears in ModeIds. The order
    /// therefore follows LocalDB, and ids that match no mode are ignored.
    /// </summary>
    public List<BuyableMode> GetModes()
    {
        List<BuyableMode> result = new List<BuyableMode>(ACEMonoSingleton<LocalDB>.Instance.Modes);
        result.RemoveAll(mode => !ModeIds.Contains(mode.Id));
        return result;
    }
}

[Serializable]
public class SpecialQuestion : Question
{
    [Serializable]
    public class SpecialSettings
    {
        /// <summary>
        /// Refers to the nested Question.QuestionType enum, not the top-level QuestionType class.
        /// </summary>
        public QuestionType Type;
        public bool IsActive;
        public bool StopAfterYes;
        public bool StopAfterNo;
    }  

    public SpecialSettings Settings { get; set; }

    public bool HasAnsweredYes { get; set; }
    public bool HasAnsweredNo { get; set; }
    
    /// <summary>
    /// True once an enabled stop flag's matching answer has been given, or whenever the settings
    /// are inactive; Settings must not be null. Example: StopAfterYes with HasAnsweredYes gives
    /// true even while the question is active.
    /// </summary>
    public bool IsCompleted { get { return (Settings.StopAfterYes && HasAnsweredYes) || (Settings.StopAfterNo && HasAnsweredNo) || !Settings.IsActive; } }
    
    public SpecialQuestion()
    {}
    
    /// <summary>
    /// Leaves ModeIds, Uid, CorrectAnswer, Settings and the answered flags untouched, so the
    /// answered state survives a reload. Group is assigned by reference and stays shared with the
    /// source question.
    /// </summary>
    public void Reload(Question question)
    {
        Id = question.Id; //The ID shouldn't change anyway..
        Gift = question.Gift;
        Curse = question.Curse;
        CreatedBy = question.CreatedBy;
        Type = question.Type;
        YesCount = question.YesCount;
        NoCount = question.NoCount;
        IsApproved = question.IsApproved;
        Extra = question.Extra;
        YesReward = question.YesReward;
        NoReward = question.NoReward;
        Group = question.Group;
    }
}
