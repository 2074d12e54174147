// Stand-in for the UniWebView plug-in: there is no browser, so the view keeps the loaded address,
// raises load begin and complete, and shows and hides.
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public delegate void LoadBeginDelegate(UniWebView webView, string loadingUrl);
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public delegate bool WebViewShouldCloseDelegate(UniWebView webView);
    public event LoadBeginDelegate OnLoadBegin;
    public event LoadCompleteDelegate OnLoadComplete;
    public event WebViewShouldCloseDelegate OnWebViewShouldClose;

    public string url { get; private set; }
    public bool IsShowing { get; private set; }
    public bool ShowSpinnerWhenLoading { get; private set; }

    public void SetShowSpinnerWhenLoading(bool show) { ShowSpinnerWhenLoading = show; }
    public void Load(string address)
    {
        url = address;
        if (OnLoadBegin != null) OnLoadBegin(this, address);
        PlayerLoop.DispatchToMainThread(() => { if (url == address && OnLoadComplete != null) OnLoadComplete(this, true, null); });
    }
    public void Show() { IsShowing = true; Debug.Log("[web view] showing " + url); }
    public void Hide() { IsShowing = false; }
    /// <summary>The player closes the view (the back key on the device).</summary>
    public void Close()
    {
        if (OnWebViewShouldClose == null || OnWebViewShouldClose(this)) Hide();
    }
}
