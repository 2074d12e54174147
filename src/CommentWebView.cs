/*
 * Singleton that opens a comments page for one question in a newly created UniWebView and fetches
 * the page's comment count from the Facebook Graph API. Load and LoadFromLocal each replace the
 * web view before loading. Load also keeps the URL and callback, so the load handlers can send the
 * view back to that URL after a Facebook login and report when loading completes.
 */
using System;
using System.Collections;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class CommentWebView : ACEMonoSingleton<CommentWebView>
{
	[SerializeField] private string m_BaseUrl = string.Empty;
	[SerializeField] private UniWebView m_WebViewPrefab;
	private UniWebView m_WebView;
	private Action m_OnLoadComplete;
	public Action OnWebViewDismissed;
	private string m_UrlToUse;
	private string m_StreamingAssetsPath;
	
	protected override void OnAwake()
	{
		base.OnAwake();
		
		// Local pages are loaded from the Android asset folder through a file URL.
		m_StreamingAssetsPath = "file:///android_asset/";
	}

	public void Load(Question question, Action callback = null)
	{
		m_OnLoadComplete = callback;
		
		createNewWebView();

		// EscapeURL turns spaces into '+', so they are rewritten as '%20'; m_UrlToUse is kept so
		// the view can be sent back to it after login.
		m_UrlToUse = m_BaseUrl + "?qid=" + question.Id + "&gift=" + UnityEngine.WWW.EscapeURL(question.Gift).Replace("+", "%20") + "&curse=" + UnityEngine.WWW.EscapeURL(question.Curse).Replace("+", "%20");
		m_WebView.Load(m_UrlToUse);
	}

	public void LoadFromLocal(Question question, string filename)
	{
		createNewWebView();
		m_WebView.Load(m_StreamingAssetsPath + filename + "?qid=" + question.Id + "&gift=" + UnityEngine.WWW.EscapeURL(question.Gift).Replace("+", "%20") + "&curse=" + UnityEngine.WWW.EscapeURL(question.Curse).Replace("+", "%20"));
	}

	public void Show()
	{
		if (m_WebView == null) {
			return;
		}
		m_WebView.Show();
	}

	public void Hide()
	{
		if (m_WebView == null) {
			return;
		}
		m_WebView.Hide();
	}

	public IEnumerator GetCommentCount(Question question, Action<int> callback)
	{
		// Gift and curse go into this query unescaped, and the whole page URL is then escaped once
		// to serve as the Graph id parameter.
		var url = UnityEngine.WWW.EscapeURL(m_BaseUrl + createQueryParamsString(question));
		var request = new UnityEngine.WWW("https://graph.facebook.com/v2.3/" +
		                                  "?fields=share{comment_count}" + 
		                                  "&id=" + url);

		yield return request;

		var resp = string.IsNullOrEmpty(request.error) ? JObject.Parse(request.text) : null;

		// We now have the count (none without an answer or a share).
		if (callback != null) {
			callback(resp != null && resp["share"] != null ? (int) resp["share"]["comment_count"] : 0);
		}
	}
	
	private string createQueryParamsString(Question question)
	{
		return "?qid=" + question.Id + "&gift=" + question.Gift + "&curse=" + question.Curse;
	}
	
	private void createNewWebView()
	{
		// Any previous web view is destroyed so only one exists, and each new one gets its
		// handlers hooked.
		if (m_WebView != null) {
			Destroy(m_WebView.gameObject);
		}
		m_WebView = Instantiate(m_WebViewPrefab) as UniWebView;
		m_WebView.transform.parent = this.transform;
		m_WebView.SetShowSpinnerWhenLoading(false);
		m_WebView.OnLoadComplete += m_WebView_OnLoadComplete;
		m_WebView.OnLoadBegin += m_WebView_OnLoadBegin;
		m_WebView.OnWebViewShouldClose += m_WebView_OnWebViewShouldClose;
	}

	bool m_WebView_OnWebViewShouldClose (UniWebView webView)
	{
		if (OnWebViewDismissed != null) {
			OnWebViewDismissed();
		}
		// Returning true lets the web view close after listeners have been told.
		return true;
	}

	private bool loginSuccess;
	private int iosRecursiveBreak;
	void m_WebView_OnLoadBegin (UniWebView webView, string loadingUrl)
	{
		// To handle if it goes to the authentication dialog, and afterwards, reroute the request back to the actual url.
		if (!loginSuccess && loadingUrl.StartsWith("https://m.facebook.com/plugins/login_success.php?"))
		{
			// Once set, the flag stays set, so every later m.facebook.com load is also sent back
			// to m_UrlToUse.
			loginSuccess = true;

			m_WebView.Load(m_UrlToUse);
		}
		else if (loginSuccess && loadingUrl.StartsWith("https://m.facebook.com"))
		{
			m_WebView.Load(m_UrlToUse);
		}
	}

	private void m_WebView_OnLoadComplete (UniWebView webView, bool success, string errorMessage)
	{
		// The callback runs after every completed load, whether or not it succeeded.
		if (m_OnLoadComplete != null)
		{
			m_OnLoadComplete();
		}
	}
}
