/*
 * Models the player: an ID, a coin balance, answer statistics and account flags, serialized with
 * Json.NET. Changing ID or Coins, or finishing deserialization, raises onUserChanged; Statistics
 * raises its own onStatsChanged after each AddAnswer and after deserialization.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using System.Runtime.Serialization;

public class User
{
	private string m_ID = "-";
	/// <summary>
	/// Starts at -1 and, being JsonIgnore, is never saved, so it holds -1 until Coins is set.
	/// </summary>
	private int m_Coins = -1;
	private Statistics m_Stats = new Statistics();
	private bool m_HasCreatedQuestion;
	private bool m_HasConnectedAccount;
	private string m_PushToken;

	public delegate void OnUserChanged(User user);
	public event OnUserChanged onUserChanged;

	public enum LoginType
	{
		Facebook,
		Google,
		Instagram,
		Twitter
	}
	
	public User()
	{}
	
	public User(string id)
	{
		ID = id;
	}
	
	[JsonProperty]
	public string ID
	{
		get
		{
			return m_ID;
		}
		set
		{
			m_ID = value;
			
			UserChanged();
		}
	}

	[JsonIgnore]
	public int Coins
	{
		get
		{
			return m_Coins;
		}
		set
		{
			m_Coins = value;
			UserChanged();
		}
	}

	[JsonProperty]
	public Statistics Stats
	{
		get
		{
			return m_Stats;
		}
		private set
		{
			m_Stats = value;
		}
	}
	
	[JsonProperty]
	public bool HasCreatedQuestionBefore
	{
		get
		{
			return m_HasCreatedQuestion;
		}
		set
		{
			m_HasCreatedQuestion = value;
		}
	}
	
	[JsonProperty]
	public bool HasConnectedAccount
	{
		get
		{
			return m_HasConnectedAccount;
		}
		set
		{
			m_HasConnectedAccount = value;
		}
	}
	
	[JsonProperty]
	public string PushToken
	{
		get
		{
			return m_PushToken;
		}
		set
		{
			m_PushToken = value;
		}
	}

	private void UserChanged()
	{
		if(onUserChanged != null)
			onUserChanged(this);
	}
	
	public override bool Equals(object obj)
	{
		var user = obj as User;
		
		if(user == null)
			return false;
		
		// Users are equal when their IDs match, and GetHashCode uses the same ID so the two agree.
		return ID.Equals(user.ID);
	}
	
	public override int GetHashCode()
	{
		return ID.GetHashCode();
	}
	
	[OnDeserialized]
	internal void OnDeserialized(StreamingContext context)
	{
		if(onUserChanged != null)
			onUserChanged(this);
	}
	
	public class Statistics : ACEObject
	{
		public Statistics()
		{
			CorrectCount = 0;
			WrongCount = 0;
			CorrectMajorityCount = 0;
			WrongMajorityCount = 0;
		}
		
		public void AddAnswer(Question question, bool wasCorrect)
		{
			CorrectCount += wasCorrect ? 1 : 0;
			WrongCount += !wasCorrect ? 1 : 0;

			// Group counts decide the majority; a tie counts toward neither majority total.
			int yesCount = question.Group.YesCount;
			int noCount = question.Group.NoCount;

			// For example, a correct answer with 5 yes and 2 no raises CorrectCount and
			// CorrectMajorityCount; a wrong answer with 5 yes and 2 no raises only WrongCount.
			CorrectMajorityCount += wasCorrect && yesCount > noCount ? 1 : 0;
			WrongMajorityCount += !wasCorrect && noCount > yesCount ? 1 : 0;

			if(onStatsChanged != null)
				onStatsChanged(this);
		}
		
		[JsonProperty]
		public int CorrectCount { get; private set; }
		
		[JsonProperty]
		public int WrongCount { get; private set; }

		[JsonProperty]
		public int CorrectMajorityCount { get; private set; }
		[JsonProperty]
		public int WrongMajorityCount { get; private set; }

		[JsonIgnore]
		public int YesPercentage
		{
			get
			{
				int total = CorrectCount + WrongCount;

				if(total == 0)
					return 0;

				// Rounded share of correct answers among all answers; with 2 correct and 1 wrong
				// this gives 67 and NoPercentage 33.
				return Mathf.RoundToInt(100.0f * ((float)CorrectCount / (float)total));
			}
		}
		
		[JsonIgnore]
		public int NoPercentage
		{
			get
			{
				int total = CorrectCount + WrongCount;

				if(total == 0)
					return 0;

				return Mathf.RoundToInt(100.0f * ((float)WrongCount / (float)total));
			}
		}

		[JsonIgnore]
		public int NormalityPercentage
		{
			get
			{
				int total = CorrectCount + WrongCount;

				if(total == 0)
					return 0;

				// Share of answers that counted toward a majority; with 1 of 4 answers doing so it
				// gives 25. All three percentages return 0 before any answer.
				return Mathf.RoundToInt(100.0f * ((float)(CorrectMajorityCount + WrongMajorityCount) / (float)total));
			}
		}

		[OnDeserialized]
		internal void OnDeserialized(StreamingContext context)
		{
			if(onStatsChanged != null)
				onStatsChanged(this);
		}
		
		[JsonIgnore]
		public Action<Statistics> onStatsChanged;
	}
}
