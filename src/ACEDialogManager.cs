/*
 * Singleton that shows ACEUIDialog instances one at a time inside a lazily built "Dialogs" NGUI
 * panel under the ACEApp object. ShowDialog either tweens a dialog in or queues it. Unless
 * AlwaysQueue is set, a showing dismissable dialog is dismissed to make room. TweenIn and TweenOut
 * set the tweening flags and call the OnDialog steps, which toggle the UI camera, input-block
 * collider and fade texture. Dismissal then shows the next queued dialog. A dismiss request made
 * while the current dialog tweens in is held in m_DismissASAP until it has appeared.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ACE.Extensions.Unity;
using ACE.Extensions.NGUI;

public class ACEDialogManager : ACEMonoSingleton<ACEDialogManager> {
	#region Constants

	private const string m_DefaultShader = "Mobile/Particles/Alpha Blended";
	#endregion
	#region Serialized Fields

	[HideInInspector, SerializeField]
	private Shader m_Shader;

	[SerializeField]
	private bool m_AlwaysQueue = false;
	public bool AlwaysQueue {
		get { return m_AlwaysQueue; }
		set {
			var wasAlwaysQueue = m_AlwaysQueue;
			m_AlwaysQueue = value;

			/* If we didn't use to always queue, and now do, and we have dialogs queued but none showing, display first one. */
			if(wasAlwaysQueue == false && m_AlwaysQueue) {
				if(m_DialogQueue.Count > 0 && !IsShowing) {
					ShowDialog(m_DialogQueue.Dequeue());
				}
			}
			/* If we used to always queue, and now don't, and we are showing one, dismiss it. */
			else if(wasAlwaysQueue && !m_AlwaysQueue && IsShowing) {
				DismissDialog(CurrentDialog);
			}
		}
	}

	[SerializeField]
	private float m_TweenDuration = 0.4f;
	public float FadeDuration {
		get { return m_TweenDuration; }
	}

	[SerializeField]
	private bool m_AlwaysFade = true;

	[SerializeField]
	private List<ACEUIDialog> m_Dialogs = new List<ACEUIDialog>();

	[Range(0f, 1f), SerializeField]
	private float m_FadeAlpha = 0.5f;

	[SerializeField]
	private ACELocalizedString m_NoInternetTitle;

	[SerializeField]
	private ACELocalizedString m_NoInternetDescription;
	#endregion
	#region Fields

	private BoxCollider m_BoxCollider;
	/**
	 * SHOULD NOT BE MANUALLY DESTROYED, AS IT IS USED IN THE DIALOGS' CONSTRUCTION
	 * PROCESS.
	 */
	private BoxCollider InputBlockCollider {
		get {
			if(m_BoxCollider == null) {
				// Depth -101 keeps this full-screen blocker behind the fade texture (-10) and the
				// dialogs. autoResizeBoxCollider lets the collider follow the widget as the fill
				// constraint resizes it.
				UIWidget widget = Dialogs.AddChild("Widget - Input Block").GetOrAddComponent<UIWidget>();
				widget.cachedGameObject.AddComponent<ACEUIConstraintHandler>().AddConstraintFillContainer();
				widget.depth = -101;
				widget.autoResizeBoxCollider = true;
				m_BoxCollider = NGUITools.AddWidgetCollider(widget.cachedGameObject);
			}

			return m_BoxCollider;
		}
		// The setter ignores assignments, so the lazy getter is the only way the collider gets
		// created.
		set { }
	}

	private Queue<ACEUIDialog> m_DialogQueue = new Queue<ACEUIDialog>();

	private UITexture m_FadeTexture;
	/**
	 * SHOULD NOT BE MANUALLY DESTROYED, AS IT IS USED IN THE DIALOGS' CONSTRUCTION
	 * PROCESS.
	 */
	private UITexture FadeTexture {
		get {
			if(m_FadeTexture == null) {
				m_FadeTexture = Dialogs.AddChild("Texture - Fade").AddComponent<UITexture>();
				m_FadeTexture.shader = m_Shader;
				m_FadeTexture.color = Color.black;
				m_FadeTexture.alpha = m_FadeAlpha;
				m_FadeTexture.depth = -10;
				var constraintHandler = m_FadeTexture.cachedGameObject.AddComponent<ACEUIConstraintHandler>();
				constraintHandler.AddConstraintFillContainer();
			}
			return m_FadeTexture;
		}
		set { }
	}

	private UIPanel m_Panel;
	public UIPanel Panel {
		get {
			if(m_Panel == null) {
				m_Panel = Dialogs.GetComponent<UIPanel>();
			}
			return m_Panel;
		}
	}
	/**
	 * SHOULD NOT BE MANUALLY DESTROYED, IT IS REQUIRED FOR THE
	 * APPLICATION TO WORK!
	 */
	protected GameObject Dialogs {
		get {
			// Reads and writes the singleton instance's field, and Unity's object truthiness also
			// treats a destroyed GameObject as missing, so the panel is rebuilt.
			if(!ACEMonoSingleton<ACEDialogManager>.Instance.m_DialogsGameObject) {
				m_DialogsGameObject = ACEMonoSingleton<ACEApp>.Instance.CachedGameObject.AddChild("Dialogs");
				UIPanel panel = Dialogs.AddComponent<UIPanel>();
				panel.depth = 100;
				panel.clipping = UIDrawCall.Clipping.ConstrainButDontClip;
				panel.pivot = UIRect.Pivot.Center;
				panel.cachedGameObject.AddComponent<ACEUIConstraintHandler>().AddConstraintFillContainer();
			}
			return ACEMonoSingleton<ACEDialogManager>.Instance.m_DialogsGameObject;
		}
		private set { }
	}

	private GameObject m_DialogsGameObject;

	private GameObject m_DialogGameObject;
	/**
	 * SHOULD NOT BE MANUALLY DESTROYED, IT IS USED FOR ANIMATIONS!
	 */
	protected GameObject Dialog {
		get {
			if(!m_DialogGameObject) {
				m_DialogGameObject = Dialogs.AddChild("Dialog");
			}

			return m_DialogGameObject;
		}
		private set { }
	}

	public ACEUIDialog CurrentDialog {
		get;
		private set;
	}

	/// <summary>
	/// A dialog counts as showing from OnDialogWillShow until OnDialogDismissed, including both
	/// tweens.
	/// </summary>
	public bool IsShowing {
		get { return CurrentDialog != null ? true : false;}
	}

	public bool IsTweening {
		get { return IsTweeningIn || IsTweeningOut; }
	}

	public bool IsTweeningIn {
		get;
		private set;
	}

	public bool IsTweeningOut {
		get;
		private set;
	}
	private bool m_DismissASAP = false;

	public bool IsQueueEmpty {
		get { return m_DialogQueue.Count == 0; }
	}
	#endregion
	#region Methods
	public T GetDialog<T> () where T : ACEUIDialog {
		foreach(ACEUIDialog dialog in m_Dialogs) {
			// Needs an exact type match, so a subclass of T is not returned. Reusable entries are
			// the shared instances made in OnAwake, while each other call gets a fresh copy.
			if(dialog.GetType() == typeof(T)) {
				if(dialog.IsReusable) {
					return (T)dialog;
				} else {
					return Duplicate((T)dialog);
				}
			}
		}

		var typeName = typeof(T).Name;
		// Throws instead of returning null when the prefab list has no dialog of that type.
		throw new UnityException(string.Format("Could not find dialog of type '{0}'! Make sure to add the {1}-prefab to your ACEDialogManager.", typeName, typeName));
	}

	public void ShowDialog (ACEUIDialog dialog) {
		if(dialog == null) {
			Debug.LogError("Can't show passed dialog, it is null!", CachedGameObject);
			return;
		}

		// Without a connection the requested dialog is dropped, not queued, and a
		// MessageDialogLight is shown in its place.
		if(dialog.RequiresInternet && Application.internetReachability == NetworkReachability.NotReachable) {
			Debug.LogWarning(string.Format("This dialog ({0}) requires internet but none is available!", dialog.ClassName), this);

			var noInternetDialog = GetDialog<MessageDialogLight>();
			if(noInternetDialog != null) {
				noInternetDialog.Show(m_NoInternetTitle.Text, m_NoInternetDescription.Text);
			}
		    return;
		}

		if(AlwaysQueue && IsShowing) {
			QueueDialog(dialog);
			return;
		}

		// The new dialog waits in the queue. If the current one can be dismissed now, its
		// tween-out ends in OnDialogDismissed, which dequeues and shows the waiting dialog.
		if(IsShowing) {
			QueueDialog(dialog);

			if(!IsTweening && CurrentDialog.IsDismissable) {
			    DismissDialog(CurrentDialog);
			}
		} else {
			ACEMonoSingleton<ACEDialogManager>.Instance.TweenIn(dialog);
		}
	}

	public void DismissCurrentDialog	() {
		if(IsShowing) {
			CurrentDialog.Dismiss();
		}
	}

	public delegate void OnDismissed ();

	public void DismissDialog (ACEUIDialog dialog, OnDismissed onDismissed = null) {
		if(dialog == null) {
			Debug.LogError("Can't dismiss passed dialog, it is null!", CachedGameObject);
			return;
		}

		if(IsTweeningOut) {
			return;
		}

		// Deferred: OnDialogShowed sees m_DismissASAP once the tween-in ends and dismisses the
		// dialog then.
		if(IsTweeningIn && CurrentDialog == dialog) {
			m_DismissASAP = true;
			return;
		}

		/* Dissmiss the current dialog. */
		if(CurrentDialog == dialog && !IsTweeningOut) {
			if(IsTweeningIn) {
				IsTweeningIn = false;
			}

			TweenOut(CurrentDialog, onDismissed);
		}
		/* Dissmiss one of the queued dialogs. */
		else if(m_DialogQueue.Contains(dialog)) {
			// Queue has no remove-by-value, so it is rebuilt without the dialog, keeping the
			// others in order.
			var dialogs = m_DialogQueue.ToArray();
			m_DialogQueue.Clear();

			foreach(var d in dialogs) {
				if(d == dialog) continue;
				m_DialogQueue.Enqueue(d);
			}
		}
		/* We can't dismiss a dialog that hasn't been showed. */
		else {
			Debug.LogWarning("Tried to dismiss dialog '" +  dialog.name + "', but it has not been showed!", CachedGameObject);
			return;
		}
	}

	protected T Duplicate<T> (T prefab) where T : ACEUIDialog {
		var copy = Dialogs.InstantiateChild<T>(prefab.CachedGameObject);

		/** If it's not reusable - remove it when it is dismissed. */
		if(!prefab.IsReusable) {
			// Only non-reusable copies are destroyed, right after their dismissal finishes.
			copy.onDidDismiss += (ACEUIDialog dialog) => {
				ACETools.Destroy(copy.CachedGameObject);
			};
		}

		return copy;
	}

	private void QueueDialog (ACEUIDialog dialog) {
		// Hidden at alpha 0 until TweenIn fades it up.
		dialog.Widget.alpha = 0f;
		m_DialogQueue.Enqueue(dialog);
	}

	private void TweenIn (ACEUIDialog dialog) {
		if(IsTweening) {
			Debug.LogError("Can't tween dialog '" + dialog.name + "' in, '" + ((CurrentDialog != null) ? CurrentDialog.name : "other dialog") + "' is already being tweened in!", CachedGameObject);
			return;
		}

		IsTweeningIn = true;
		OnDialogWillShow(dialog);

		/* 
		 * This sequence of calls lets the Unity Editor generate a RenderTexture.
		 * If not all the calls are being made, the first time a dialog pops up 
		 * in the Unity Editor it will look off.
		 */
		Loom.StartSingleThread(() => {
			// With a 0.4 s duration the alpha fades to 1 in 0.08 s, the container scales from 0.8
			// to 1 over 0.4 s, and then the flag clears and OnDialogShowed runs.
			Loom.WaitForNextFrame(4);
			Loom.DispatchToMainThread(() => {
				var fadeTween = TweenAlpha.Begin(dialog.CachedGameObject, m_TweenDuration*0.2f, 1f);
				fadeTween.method = UITweener.Method.EaseOut;

				var tween = TweenScale.Begin(Dialog, m_TweenDuration, Vector3.one);
				tween.method = UITweener.Method.EaseOut;
				tween.from = Vector3.one * 0.8f;
				ACETools.RunAfterDelay(delegate () {
					IsTweeningIn = false;
					OnDialogShowed(CurrentDialog);
				}, m_TweenDuration);
			});
		});
	}

	private void TweenOut (ACEUIDialog dialog, OnDismissed onDismissed = null) {
		if(IsTweening) {
			Debug.LogError("Can't tween dialog '" + dialog.name + "' out, '" + CurrentDialog.name + "' is already being tweened out!", CachedGameObject);
			return;
		}

		OnDialogWillDismiss(dialog);

		IsTweeningOut = true;

		// With a 0.4 s duration the scale drops to 0.8 over 0.2 s. The fade starts at 0.1 s and
		// lasts 0.1 s, so both end at 0.2 s, when the dismissal callback runs.
		var halfDuration = m_TweenDuration*0.5f;
		var tween = TweenScale.Begin(Dialog, halfDuration, Vector3.one * 0.8f);
		tween.method = UITweener.Method.EaseIn;

		ACETools.RunAfterDelay(delegate {
			var fadeTween = TweenAlpha.Begin(dialog.CachedGameObject, halfDuration*0.5f, 0f);
			fadeTween.method = UITweener.Method.EaseIn;
		}, halfDuration*0.5f);

		ACETools.RunAfterDelay(delegate () {
			IsTweeningOut = false;
			// Passes CurrentDialog, the dialog still set from OnDialogWillShow, to the dismissal
			// step.
			OnDialogDismissed(CurrentDialog);
			if(onDismissed != null) {
				onDismissed();
			}
		}, halfDuration);
	}
	#endregion

	#region Events

	private void OnDialogWillShow (ACEUIDialog dialog) {
		// The UI camera stays off during the tween so no input reaches the UI. OnDialogShowed or
		// OnDialogDismissed turns it back on.
		ACEApp.UICamera.enabled = false;

		Dialogs.SetActive(true);
		dialog.CachedGameObject.SetActive(true);
		CurrentDialog = dialog;
		
		InputBlockCollider.enabled = dialog.BlocksInput;
		// The fade is drawn whenever m_AlwaysFade is set, whatever the dialog asks.
		FadeTexture.enabled = dialog.FadesBackground || m_AlwaysFade;
		Dialog.transform.localScale = Vector3.one;
		dialog.Widget.alpha = 0f;
		dialog.CachedTransform.parent = Dialog.transform;
		dialog.CachedTransform.localPosition = Vector3.zero;
		dialog.CachedGameObject.SetActive(true);

		dialog.OnWillAppear();
	}

	private void OnDialogShowed (ACEUIDialog dialog) {
		ACEApp.UICamera.enabled = true;

		dialog.OnDidAppear();

		// && binds tighter than ||, so a pending m_DismissASAP always dismisses. Otherwise the
		// dialog is dismissed only when it is dismissable and another dialog is waiting.
		if(!IsQueueEmpty && dialog.IsDismissable || m_DismissASAP) {
			m_DismissASAP = false;
			DismissDialog(dialog);
		}
	}

	private void OnDialogWillDismiss (ACEUIDialog dialog) {
		ACEApp.UICamera.enabled = false;
		dialog.OnWillDismiss();
	}

	private void OnDialogDismissed (ACEUIDialog dialog) {
		ACEApp.UICamera.enabled = true;

		CurrentDialog = null;
		// Stays enabled while dialogs are queued, so input remains blocked in the gap before the
		// next one appears.
		InputBlockCollider.enabled = m_DialogQueue.Count > 0;
		dialog.CachedGameObject.SetActive(false);
		dialog.OnDidDismiss();

		if(!IsQueueEmpty) {
			ShowDialog(m_DialogQueue.Dequeue());
		} else {
			Dialogs.SetActive(false);
			FadeTexture.enabled = false;
		}
	}
	#endregion
	#region Unity Lifecycle

	protected override void OnAwake () {
		base.OnAwake();

		IsTweeningIn = false;
		IsTweeningOut = false;
		
		// Reading the property builds the "Dialog" container now; the assignment itself is ignored
		// by the empty setter.
		Dialog = Dialog;
		FadeTexture.enabled = false;
		InputBlockCollider.enabled = false;

		for(int i = 0; i < m_Dialogs.Count; i++) {
			var dialog = m_Dialogs[i];
			if(dialog.IsReusable) {
				// Reusable prefabs are swapped for instances under Dialogs, so GetDialog hands out
				// these shared instances from then on.
				dialog = ACEMonoSingleton<ACEDialogManager>.Instance.Duplicate(dialog);
				dialog.Widget.alpha = 0f;
				m_Dialogs[i] = dialog;
			}
		}
	}

	private void Start () {
		Loom.StartSingleThread(() => {
			// After 20 frames the reusable instances are deactivated, and the panel is hidden
			// unless a dialog is already showing.
			Loom.WaitForNextFrame(20);
			Loom.DispatchToMainThread(() => {
				foreach(var dialog in m_Dialogs) {
					if(dialog.IsReusable) {
						dialog.CachedGameObject.SetActive(false);
					}
				}

				if(CurrentDialog == null) {
					Dialogs.SetActive(false);
				}
			});
		});
	}
	#endregion
}
