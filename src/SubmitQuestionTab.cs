/*
 * Checks a player-written gift and curse pair and, after a confirm dialog and a purchase, submits
 * it to LocalDB. OnSubmitQuestionClicked tests for banned words, empty fields and connectivity in
 * that order. It then picks one of three dialog texts based on login state and whether the user
 * has created a question before, while buySubmit runs the purchase and normalizes the text. The
 * shared BuyableWriteQuestion item is retitled for the dialog and restored as soon as Show
 * returns. Start and OnDestroy pair a subscription to inventory changes, which rebind the buy
 * button.
 */
using System;
using UnityEngine;
using ACE.Extensions.CSharp;

public class SubmitQuestionTab : ACEMonoBehaviour 
{
	#region Cached Fields (4)

	[SerializeField] private UIInput m_GiftInput;
	[SerializeField] private UIInput m_CurseInput;
	[SerializeField] private BuyableItem m_BuyableButton;
	/// <summary>
	/// Entries are matched as case-insensitive substrings of the input, not as whole words.
	/// </summary>
	[SerializeField] private string[] m_UnallowedWords = new string[0];

	#endregion Cached Fields

	private void Start()
	{
		// Paired with the removal in OnDestroy, so this static event stops calling into the
		// component once it is destroyed.
		StoreHandler.OnInventoryItemsChange += StoreHandler_OnInventoryItemsChange;
	}

	private void OnDestroy()
	{
		StoreHandler.OnInventoryItemsChange -= StoreHandler_OnInventoryItemsChange;
	}

	private void StoreHandler_OnInventoryItemsChange (BuyableItems items)
	{
		// Rebinds the buy button to the write-question item from the latest inventory.
		m_BuyableButton.CellItem = items.BuyableWriteQuestion;
	}

	#region Methods (4)    

	//-----------------------------INTERFACE-------------------------------
	public void OnInfoClicked()
	{
		ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<MessageDialogFull>().Show(ACELocalizedString.GetString("dialog.info.create.title"), ACELocalizedString.GetString("dialog.info.create.caption"), ACELocalizedString.GetString("dialog.info.create.description"), null);

	}
	
	//------------------------------MAIN-----------------------------------
	
	public void OnSubmitQuestionClicked()
	{
		string gift = m_GiftInput.value;
		string curse = m_CurseInput.value;
		// Order matters here: a banned word is reported before an empty field, and connectivity is
		// only checked once both texts pass.
		if(ContainsUnallowedWords(gift) || ContainsUnallowedWords(curse))
		{
			ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<MessageDialogLight>().Show(ACELocalizedString.GetString("dialog.errorfeedback.unallowedwords.title"), ACELocalizedString.GetString("dialog.errorfeedback.unallowedwords.description"), null);
		}
		else if( string.IsNullOrEmpty(gift) || string.IsNullOrEmpty(curse))
		{
			ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<MessageDialogLight>().Show(ACELocalizedString.GetString("dialog.errorfeedback.create.title"), ACELocalizedString.GetString("dialog.errorfeedback.create.description"), null);
		}
		else if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<MessageDialogLight>().Show(ACELocalizedString.GetString("dialog.interneterror.title"), ACELocalizedString.GetString("dialog.interneterror.description"), null);
		}
		else
		{
			// Saves the shared item's texts, because each branch below overwrites them for its
			// dialog.
			string temptitle = ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.Title;
			string tempCaption = ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.Caption;
			string tempdesc = ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.Description;
			// There are three cases: first question while not logged in, first question while
			// logged in, and any user who has created a question before.
			if(!ACEMonoSingleton<FacebookHandler>.Instance.IsLoggedIn && !UserHandler.CurrentUser.HasCreatedQuestionBefore)
			{
				ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.Title = ACELocalizedString.GetString("dialog.createquestion.case1.title");
				ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.Caption = ACELocalizedString.GetString("dialog.createquestion.case1.caption");
				ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.Description = ACELocalizedString.GetString("dialog.createquestion.case1.description");
				ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<BuyItemDialog>().Show(ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion, ACELocalizedString.GetString("dialog.createquestion.case1.button"), delegate(ACEUIDialog dialog, int buttonIndex) 
				{
					// Each dismissal posts two analytics events: one for the case that was shown,
					// and one that also records whether button 1 was pressed.
					ACEGAWrapper.PostEvent(new DrariNia.Dialog.SubmitQuestion(1,ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.SalePrice));
					ACEGAWrapper.PostEvent(new DrariNia.Dialog.SubmitQuestion(buttonIndex == 1, 1,ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.SalePrice));
					if(buttonIndex == 1)
					{
						// In this case login runs first, and buySubmit follows only when the login
						// callback reports success.
						ACEMonoSingleton<FacebookHandler>.Instance.PerformFBRequiredAction(delegate(bool success){
							//IF LOGIN SUCCESS THEN
							if(success)
							{
								buySubmit(gift,curse);
							}
						});
					}
				});
			}
			
			else if(ACEMonoSingleton<FacebookHandler>.Instance.IsLoggedIn && !UserHandler.CurrentUser.HasCreatedQuestionBefore)
			{
				ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.Title = ACELocalizedString.GetString("dialog.createquestion.case2.title");
				ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.Caption = ACELocalizedString.GetString("dialog.createquestion.case2.caption");
				ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.Description = ACELocalizedString.GetString("dialog.createquestion.case2.description");
				ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<BuyItemDialog>().Show(ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion, ACELocalizedString.GetString("dialog.createquestion.case2.button"), delegate(ACEUIDialog dialog, int buttonIndex) 
				{
					ACEGAWrapper.PostEvent(new DrariNia.Dialog.SubmitQuestion(2, ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.SalePrice));
					ACEGAWrapper.PostEvent(new DrariNia.Dialog.SubmitQuestion(buttonIndex == 1, 2, ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.SalePrice));
					if(buttonIndex == 1)
					{
						buySubmit(gift, curse);
					}
				} );
			}
			else
			{
				// Covers every returning creator, logged in or not, and posts no analytics event.
				ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.Title = ACELocalizedString.GetString("dialog.createquestion.case3.title");
				ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.Caption = ACELocalizedString.GetString("dialog.createquestion.case3.caption");
				ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.Description = ACELocalizedString.GetString("dialog.createquestion.case3.description");
				ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<BuyItemDialog>().Show(ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion, ACELocalizedString.GetString("dialog.createquestion.case3.button"), delegate(ACEUIDialog dialog, int buttonIndex) 
				{
					if(buttonIndex == 1)
					{
						buySubmit(gift, curse);
					}
				} );
			}

			
			// Runs as soon as Show returns, before any button is pressed, so the item already
			// holds its original texts while the dialog is still open.
			ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.Title = temptitle;
			ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.Caption = tempCaption;
			ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.Description = tempdesc;
		}
	}
	
	/// <summary>
	/// Shows an error dialog and stops when there is no FB user id. Otherwise it buys the
	/// write-question item, and only on success normalizes and submits both texts.
	/// </summary>
	private void buySubmit(string correct,string wrong)
	{
		if(string.IsNullOrEmpty(FB.UserId))
		{
			ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<MessageDialogLight>().Show(ACELocalizedString.GetString("dialog.facebookloginerror.title"), ACELocalizedString.GetString("dialog.facebookloginerror.description"), null);

			return;
		}
			
		StoreHandler.Buy(ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion, delegate(bool success) {
			if(success)
			{
				// Each text is trimmed, lower-cased, given an upper-case first letter and a single
				// trailing period. For example, "  GOOD LUCK " becomes "Good luck." and "ok."
				// becomes "Ok.".
				correct = correct.Trim().ToLower();
				wrong = wrong.Trim().ToLower();
				
				// Guards ReplaceAt against an empty string after trimming. An all-blank input
				// passes the earlier empty check and ends up as a lone ".".
				if(correct.Length > 0)
				{
					correct = correct.ReplaceAt(0, correct[0].ToString().ToUpper()[0]);
				}
				if(wrong.Length > 0)
				{
					wrong = wrong.ReplaceAt(0, wrong[0].ToString().ToUpper()[0]);
				}

				correct += correct.EndsWith(".") ? string.Empty : ".";
				wrong += wrong.EndsWith(".") ? string.Empty : ".";
				ACEMonoSingleton<LocalDB>.Instance.SubmitQuestion(correct,wrong);
				ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<MessageDialogLight>().Show(ACELocalizedString.GetString("dialog.successfeedback.create.title"), ACELocalizedString.GetString("dialog.successfeedback.create.description"), null);

				// Inputs are cleared only after a successful purchase, so a failed or cancelled
				// buy keeps the typed text.
				m_GiftInput.value = string.Empty;
				m_CurseInput.value = string.Empty;
			}
		});
	}
	private bool ContainsUnallowedWords(string text)
	{
		// Both the text and each entry are lower-cased, so matching ignores case, and the first
		// hit returns true.
		text = text.ToLower();
		foreach(string s in m_UnallowedWords)
		{
			string allowedWord = s.ToLower();
			if(text.Contains(allowedWord))
			{
				return true;
			}
		}
		return false;
		
	}
	#endregion Methods
}
