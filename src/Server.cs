/*
 * Wraps each web-service endpoint in a static method that starts a coroutine through
 * ACECoroutineHandler and returns at once, so results only ever arrive later through a callback.
 * Each Impl coroutine builds an ACEWWWRequestWrapper from Instance.URL and an endpoint path, adds
 * form fields, and waits on Perform. On success it deserializes the response body with Json.NET
 * and calls back with true. On failure it logs through handleError and calls back with false and
 * null or -1 values. The submit methods and connectAccount take no callback, so their outcome
 * never reaches the caller, and because no state is shared between calls, requests can overlap and
 * finish in any order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using ACE;
using ACE.Extensions.PushwooshHelper;

/// <summary>
/// Holds no fields of its own; every public method starts the private coroutine of the same name
/// with "Impl" added.
/// </summary>
public class Server : ACEServer
{
	/// <summary>
	/// Sends both cursors exactly as given and hands back the pair the server returns, which the
	/// caller can pass into its next call.
	/// </summary>
	public static void getQuestions(string languageId, string modeId, string latestCursor, string restartCursor, Action<bool, string, string, List<Question>> callback)
	{
		ACECoroutineHandler.Start(getQuestionsImpl(languageId, modeId, latestCursor, restartCursor, callback));
	}

	/// <summary>
	/// Works the same as getQuestions and uses the same QuestionResponse shape, but calls the
	/// mixed-cursor endpoint.
	/// </summary>
	public static void getQuestionsMixed(string languageId, string modeId, string latestCursor, string restartCursor, Action<bool, string, string, List<Question>> callback)
	{
		ACECoroutineHandler.Start(getQuestionsMixedImpl(languageId, modeId, latestCursor, restartCursor, callback));
	}

	public static void getBuyableModes(string languageId, Action<bool, List<BuyableMode>> callback)
	{
		ACECoroutineHandler.Start(getBuyableModesImpl(languageId, callback));
	}

	public static void getBuyableColors(string languageId, Action<bool, List<BuyableColor>> callback)
	{
		ACECoroutineHandler.Start(getBuyableColorsImpl(languageId, callback));
	}

	/// <summary>
	/// Gets modes, colors and the store version in one request, where getBuyableModes,
	/// getBuyableColors and getStoreVersion need three.
	/// </summary>
	public static void getBuyableItems(string languageId, Action<bool, List<BuyableMode>, List<BuyableColor>, int> callback)
	{
		ACECoroutineHandler.Start(getBuyableItemsImpl(languageId, callback));
	}

	public static void getUserQuestions(string languageId, string facebookId, Action<bool, List<Question>> callback)
	{
		ACECoroutineHandler.Start(getUserQuestionsImpl(languageId, facebookId, callback));
	}

	public static void getSpecialQuestions(string languageId, Action<bool, List<SpecialQuestion>> callback)
	{
		ACECoroutineHandler.Start(getSpecialQuestionsImpl(languageId, callback));
	}

	/// <summary>
	/// Fire-and-forget: the answer is sent once, and a failure is neither retried nor reported.
	/// </summary>
	public static void submitAnswer(string languageId, string questionId, int answer)
	{
		ACECoroutineHandler.Start(submitAnswerImpl(languageId, questionId, answer));
	}

	/// <summary>
	/// Fire-and-forget like submitAnswer, but sends the whole list in one request.
	/// </summary>
	public static void submitAnswers(List<QuestionAnswerAndVote> answers)
	{
		ACECoroutineHandler.Start(submitAnswersImpl(answers));
	}

	/// <summary>
	/// Fire-and-forget: the caller never learns whether the question was stored.
	/// </summary>
	public static void submitQuestion(string languageId, string facebookId, string gift, string curse, int correctAnswer)
	{
		ACECoroutineHandler.Start(submitQuestionImpl(languageId, facebookId, gift, curse, correctAnswer));
	}

	public static void getStoreVersion(Action<bool, int> callback)
	{
		ACECoroutineHandler.Start(getStoreVersionImpl(callback));
	}

	public static void getMiscSettings(Action<bool, MiscSettings> callback)
	{
		ACECoroutineHandler.Start(getMiscSettingsImpl(callback));
	}

	public static void getAllData(string languageId, Action<bool, ServerDataContainer> callback)
	{
		ACECoroutineHandler.Start(getAllDataImpl(languageId, callback));
	}

	/// <summary>
	/// On success the callback gets the raw response body as a string.
	/// </summary>
	public static void createUser(Action<bool, string> callback)
	{
		ACECoroutineHandler.Start(createUserImpl(callback));
	}

	/// <summary>
	/// Fire-and-forget, with no callback and no way to observe a failure.
	/// </summary>
	public static void connectAccount(User.LoginType userLoginType, string loginId)
	{
		ACECoroutineHandler.Start(connectAccountImpl(userLoginType, loginId));
	}

	public static void submitAnswersAndVotes(List<QuestionAnswerAndVote> answers)
	{
		ACECoroutineHandler.Start(submitAnswersAndVotesImpl(answers));
	}

	private static System.Collections.IEnumerator getQuestionsImpl(string languageId, string modeId, string latestCursor, string restartCursor, Action<bool, string, string, List<Question>> callback)
	{
		var request = new ACEWWWRequestWrapper(Instance.URL, "/getQuestionsUsingCursors");
		request
			.AddField("lid", languageId)
			.AddField("modeId", modeId)
			.AddField("latestCursor", latestCursor)
			.AddField("restartCursor", restartCursor);

		// Suspends the coroutine until the request completes, so nothing after this line runs
		// before a response or an error exists.
		yield return request.Perform();

		// With a null callback the request still runs, but its response is never parsed and a
		// failure is never logged.
		if (callback != null)
		{
			if (request.IsSuccess)
			{
				// The body must be a JSON object carrying LatestCursor, RestartCursor and
				// Questions; missing properties simply leave null values.
				var response = JsonConvert.DeserializeObject<QuestionResponse>(request.Response.Message);    
				callback(true, response.LatestCursor, response.RestartCursor, response.Questions);
			}
			else 
			{
				handleError(request, "getQuestionsImpl");
				// On failure both cursors and the list are null, so callers must check the bool
				// before using them.
				callback(false, null, null, null);
			}
		}
	}

	private static System.Collections.IEnumerator getQuestionsMixedImpl(string languageId, string modeId, string latestCursor, string restartCursor, Action<bool, string, string, List<Question>> callback)
	{
		var request = new ACEWWWRequestWrapper(Instance.URL, "/getQuestionsUsingMixedCursors");
		request
			.AddField("lid", languageId)
			.AddField("modeId", modeId)
			.AddField("latestCursor", latestCursor)
			.AddField("restartCursor", restartCursor);

		yield return request.Perform();

		if (callback != null)
		{
			if (request.IsSuccess)
			{
				var response = JsonConvert.DeserializeObject<QuestionResponse>(request.Response.Message);    
				callback(true, response.LatestCursor, response.RestartCursor, response.Questions);
			}
			else 
			{
				handleError(request, "getQuestionsMixedImpl");
				callback(false, null, null, null);
			}
		}
	}

	/// <summary>
	/// Private shape of the /getBuyableItems body, used only to split it into the three callback
	/// arguments.
	/// </summary>
	private class BuyableItemResponse
	{
		public List<BuyableMode> Modes { get; set; }
		public List<BuyableColor> Colors { get; set; }
		public int StoreVersion { get; set; }
	}

	/// <summary>
	/// Private body shape shared by both question endpoints.
	/// </summary>
	private class QuestionResponse
	{
		public string LatestCursor { get; set; }
		public string RestartCursor { get; set; }
		public List<Question> Questions { get; set; }
	}

	private static System.Collections.IEnumerator getBuyableItemsImpl(string languageId, Action<bool, List<BuyableMode>, List<BuyableColor>, int> callback)
	{
		var request = new ACEWWWRequestWrapper(Instance.URL, "/getBuyableItems");
		request.AddField("lid", languageId);

		yield return request.Perform();

		if (callback != null)
		{
			if (request.IsSuccess)
			{
				var modeResponse = JsonConvert.DeserializeObject<BuyableItemResponse>(request.Response.Message);
				callback(true, modeResponse.Modes, modeResponse.Colors, modeResponse.StoreVersion);
			}
			else 
			{
                handleError(request, "getBuyableItemsImpl");
				// -1 stands in for the store version on failure; on success the version is
				// whatever integer the server sent.
				callback(false, null, null, -1);
			}
		}
	}

	private static System.Collections.IEnumerator getBuyableModesImpl(string languageId, Action<bool, List<BuyableMode>> callback)
	{
		var request = new ACEWWWRequestWrapper(Instance.URL, "/getModes");
		request.AddField("lid", languageId);

		yield return request.Perform();

		if (callback != null)
		{
			if (request.IsSuccess)
			{
				// This endpoint's body is a bare JSON array, unlike /getBuyableItems, which wraps
				// its lists in an object.
				callback(true, JsonConvert.DeserializeObject<List<BuyableMode>>(request.Response.Message));
			}
			else
			{
                handleError(request, "getBuyableModesImpl");
				callback(false, null);
			}
		}
	}

	private static System.Collections.IEnumerator getBuyableColorsImpl(string languageId, Action<bool, List<BuyableColor>> callback)
	{
		var request = new ACEWWWRequestWrapper(Instance.URL, "/getColors");
		request.AddField("lid", languageId);

		yield return request.Perform();

		if (callback != null)
		{
			if (request.IsSuccess)
			{
				callback(true, JsonConvert.DeserializeObject<List<BuyableColor>>(request.Response.Message));
			}
			else
			{
                handleError(request, "getBuyableColorsImpl");
				callback(false, null);
			}
		}
	}

	private static System.Collections.IEnumerator getUserQuestionsImpl(string languageId, string facebookId, Action<bool, List<Question>> callback)
	{
		// Writes the language id and Facebook id to the Unity log on every call, before the
		// request is sent.
		Debug.Log("ABC: lid: " + languageId + ", facebookid: " + facebookId);
		var request = new ACEWWWRequestWrapper(Instance.URL, "/getUserQuestions");
		
		request
			.AddField("lid", languageId)
			.AddField("facebookId", facebookId);
		
		yield return request.Perform();

		if (callback != null)
		{
			if (request.IsSuccess)
			{
				callback(true, JsonConvert.DeserializeObject<List<Question>>(request.Response.Message));
			}
			else
			{
                handleError(request, "getUserQuestionsImpl");
				callback(false, null);
			}
		}
	}

	private static System.Collections.IEnumerator getSpecialQuestionsImpl(string languageId, Action<bool, List<SpecialQuestion>> callback)
	{
		var request = new ACEWWWRequestWrapper(Instance.URL, "/getSpecialQuestions");
		request.AddField("lid", languageId);

		yield return request.Perform();

		if (callback != null)
		{
			if (request.IsSuccess)
			{
				callback(true, JsonConvert.DeserializeObject<List<SpecialQuestion>>(request.Response.Message));
			}
			else
			{
                handleError(request, "getSpecialQuestionsImpl");
				callback(false, null);
			}
		}
	}

	private static System.Collections.IEnumerator submitAnswerImpl(string languageId, string questionId, int answer)
	{
		var request = new ACEWWWRequestWrapper(Instance.URL, "/submitAnswer");
		
		request
			.AddField("lid", languageId)
			.AddField("questionId", questionId)
			.AddField("answer", answer);
		
		yield return request.Perform();
	}

	private static System.Collections.IEnumerator submitAnswersImpl(List<QuestionAnswerAndVote> answers)
	{
		var request = new ACEWWWRequestWrapper(Instance.URL, "/submitAnswers");

		request
			.AddField("answers", JsonConvert.SerializeObject(answers));

		yield return request.Perform();
	}

	private static System.Collections.IEnumerator submitQuestionImpl(string languageId, string facebookId, string gift, string curse, int correctAnswer)
	{
		var request = new ACEWWWRequestWrapper(Instance.URL, "/submitQuestion");

		request
			.AddField("lid", languageId)
			.AddField("createdBy", facebookId)
			.AddField("gift", gift)
			.AddField("curse", curse)
			.AddField("correctAnswer", correctAnswer)
            .AddField("loginType", 0)
            .AddField("loginId", facebookId);
	
		yield return request.Perform();
	}

	private static System.Collections.IEnumerator getStoreVersionImpl(Action<bool, int> callback)
	{
		var request = new ACEWWWRequestWrapper(Instance.URL, "/getStoreVersion");
		yield return request.Perform();

		if (callback != null)
		{
			if (request.IsSuccess)
			{
				// The body must be a plain integer; int.Parse throws on anything else, which ends
				// the coroutine before any callback runs.
				var version = int.Parse(request.Response.Message);
				callback(true, version);
			}
			else 
			{
                handleError(request, "getStoreVersionImpl");	
				// -1 is the failure value, matching getBuyableItemsImpl.
				callback(false, -1);
			}
		}
	}

	private static System.Collections.IEnumerator getMiscSettingsImpl(Action<bool, MiscSettings> callback)
	{
		var request = new ACEWWWRequestWrapper(Instance.URL, "/getMiscSettings");
		yield return request.Perform();

		if (callback != null)
		{
			if (request.IsSuccess)
			{
				var miscSettings = JsonConvert.DeserializeObject<MiscSettings>(request.Response.Message);	
				callback(true, miscSettings);
			}
			else 
			{
				handleError(request, "getMiscSettings");	
				callback(false, null);
			}
		}
	}

	private static System.Collections.IEnumerator getAllDataImpl(string languageId, Action<bool, ServerDataContainer> callback)
	{
		var request = new ACEWWWRequestWrapper(Instance.URL, "/getAllData");
        request.AddField("lid", languageId);
		yield return request.Perform();

		if (callback != null)
		{
			if (request.IsSuccess)
			{
				// The whole body maps onto one ServerDataContainer; getStoreVersion,
				// getMiscSettings and the buyable-item calls fetch some of the same data piece by
				// piece.
				var data = JsonConvert.DeserializeObject<ServerDataContainer>(request.Response.Message);	
				callback(true, data);
			}
			else 
			{
                handleError(request, "getAllDataImpl");	
				callback(false, null);
			}
		}
	}

	private static System.Collections.IEnumerator createUserImpl(Action<bool, string> callback)
	{
		var request = new ACEWWWRequestWrapper(Instance.URL, "/createUser");

		// Application.platform is sent as its integer enum value.
		request.AddField("deviceType", (int)Application.platform);
		// connectAccountImpl sends this same device id, so both requests identify the device the
		// same way.
		request.AddField("deviceUid", SystemInfo.deviceUniqueIdentifier);
		// The push token is read while the request is being built, so the server gets whatever
		// GetPushToken returns at that moment.
		request.AddField("pushToken", SingletonBase<Pushwoosh>.Instance.GetPushToken());

		yield return request.Perform();

		if (callback != null)
		{
			if (request.IsSuccess)
			{
				// The body is passed on as a string without any JSON parsing.
				callback(true, request.Response.Message);
			}
			else 
			{
                handleError(request, "createUserImpl");	
				callback(false, null);
			}
		}
	}

    private static System.Collections.IEnumerator connectAccountImpl(User.LoginType loginType, string loginId)
    {
        var request = new ACEWWWRequestWrapper(Instance.URL, "/connectAccount");

        // The login type enum is sent as its integer value, next to the login id and this device's
        // unique id.
        request.AddField("loginType", (int)loginType);
        request.AddField("loginId", loginId); 
        request.AddField("deviceUid", SystemInfo.deviceUniqueIdentifier);

        yield return request.Perform(); 
    }

    private static System.Collections.IEnumerator submitAnswersAndVotesImpl(List<QuestionAnswerAndVote> answers)
    {
        var request = new ACEWWWRequestWrapper(Instance.URL, "/submitAnswersAndVotes");

        request
            .AddField("answers", JsonConvert.SerializeObject(answers));

        yield return request.Perform();
    }

	/// <summary>
	/// Only writes to the Unity log; it neither retries nor raises anything, and the calling
	/// coroutine still invokes its callback with false.
	/// </summary>
	private static void handleError(ACEWWWRequestWrapper request, string methodName)
	{
        Debug.Log("Error occured while calling: " + methodName + ", Error message: " + request.Error);
	}
}
