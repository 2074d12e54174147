/*
 * Shows a number in a label and animates it from its current value toward a target over time.
 * OnAwake parses the label's text as the start value. StartIncrement sets the target and a
 * per-second rate, and Update advances the value each frame. The label is rewritten through the
 * Value setter only when the shown value changes. When the target is reached, the final value is
 * written and StopIncrement raises the finished event. Disabling the component mid-run snaps the
 * label straight to the target.
 */
using UnityEngine;
using ACE.Extensions.CSharp;

/// <summary>
/// ACEUILabelIncrementer is used to increment text in a label. 
/// </summary>

[RequireComponent(typeof (UILabel))]
public class ACEUILabelIncrementer : ACEMonoBehaviour
{
    /// <summary>
    /// Raised from the Value setter each time the stored value changes, with the previous shown
    /// value and the direction of the current run.
    /// </summary>
    public delegate void OnValueChanged(ACEUILabelIncrementer incrementer, float newValue, float previousValue, bool increased);

    /// <summary>
    /// Raised from StopIncrement, whether the run finished in Update or was applied instantly, with
    /// the run's start value.
    /// </summary>
    public delegate void OnIncementFinished(ACEUILabelIncrementer incrementer, float newValue, float startValue, bool increased);

    public event OnValueChanged onValueChangedDelegate;

    public event OnIncementFinished onIncrementFinishedDelegate;

    /// <summary>
    /// Upper bound that StartIncrement clamps nrOfDecimals to, so rounding and zero padding stay
    /// within six places.
    /// </summary>
    private const int MAX_NR_OF_DECIMALS = 6;

    /// <summary>
    /// Filled lazily by the Label getter, which OnAwake calls, so the Value setter can write
    /// m_Label directly afterwards.
    /// </summary>
    [SerializeField]
    private UILabel m_Label;

    // Used to count in label in update.
    private float m_Increment;

    // Used to limit count-to value.
    private float m_IncrementTo;

    // Starting value of increment.
    private float m_StartValue;

    // Current value of increment.
    private float m_Value;

    // Used to enable/disable count in update.
    private bool m_WasIncrementing;

    // is the counter increasing value?
    private bool m_IsIncreasingValue;

    [SerializeField]
    private string m_PrefixString = string.Empty;

    [SerializeField]
    private string m_PostfixString = string.Empty;

    /// <summary>
    /// Last value written to the label during a run. Update compares against it so the label is
    /// only rewritten on a visible change, and it is passed as previousValue to
    /// onValueChangedDelegate.
    /// </summary>
    private float m_PreviousValue = float.MaxValue;

    /// <summary>
    /// -1 means no decimals. Any value up to MAX_NR_OF_DECIMALS is the rounding precision used by
    /// Update and the setter.
    /// </summary>
    private int m_NrOfDecimals = -1;

    /// <summary>
    /// True only when StartIncrement got showDecimals with a positive count. When false, values are
    /// handled as whole numbers.
    /// </summary>
    private bool m_ShowDecimals;


    public UILabel Label
    {
        get
        {
            if (m_Label == null)
                m_Label = CachedGameObject.GetComponent<UILabel>();
            return m_Label;
        }
    }

    /// <summary>
    /// Reads return the whole-number part unless decimals are shown, so 7.9 reads as 7.
    /// </summary>
    public float Value
    {
        get
        {
            float v = m_Value;
            if (!m_ShowDecimals)
                v = (int)v;
            return v;
        }

        // Writing stores the value, rounds it when decimals are shown, formats it between the
        // prefix and postfix, and raises onValueChangedDelegate. Assigning the same value does
        // nothing and raises no event.
        set
        {
            if (m_Value != value)
            {
                m_Value = value;

                bool showDecimals = m_ShowDecimals && m_NrOfDecimals > 0;
                if (showDecimals)
                    m_Value = m_Value.Round(m_NrOfDecimals);

                string text = m_Value.ToString();
                // Pads whole numbers to the fixed decimal width. With 2 decimals, 5 gives "5",
                // which is shorter than 4 characters and has no ".", so it becomes "5.00".
                if (showDecimals && text.Length < m_NrOfDecimals + 2 && !text.Contains("."))
                {
                    text += ".";
                    for (int i = 0; i < m_NrOfDecimals; ++i)
                        text += "0";
                }
                m_Label.text = m_PrefixString + text + m_PostfixString;

                if (onValueChangedDelegate != null)
                    onValueChangedDelegate(this, m_Value, m_PreviousValue, m_IsIncreasingValue);
            }

        }
    }

    public bool IsIncrementing { get; private set; }

    /// <summary>
    /// Starts the count to or count from depending on the value of 'amount'.
    /// </summary>

    public void StartIncrement(float amount, float duration, bool showDecimals = false, int nrOfDecimals = -1)
    {
        // Snaps a running count to its old target first, so the new amount is added on top of
        // where the previous run would have ended.
        if (IsIncrementing)
            Value = m_IncrementTo;

        // Instant if duration is zero or not enabled/active
        if (duration <= 0 || amount == 0 || !enabled || !gameObject.activeInHierarchy)
        {
            // The instant path applies the whole amount at once, rounding to an integer unless
            // decimals were requested. It then still raises the finished event.
            Value = showDecimals && nrOfDecimals > 0 ? m_Value + amount : Mathf.RoundToInt(m_Value + amount);
            StopIncrement();
            return;
        }

        m_StartValue = m_Value;
        m_IncrementTo = m_Value + amount;
        // Rate per second that Update scales by Time.deltaTime. For example, an amount of 100 over
        // 2 seconds gives 50 per second, and negative amounts count down.
        m_Increment = amount / duration;

        m_ShowDecimals = showDecimals && nrOfDecimals > 0;
        m_PreviousValue = m_Value;
        m_NrOfDecimals = nrOfDecimals;
        if (m_NrOfDecimals > MAX_NR_OF_DECIMALS)
            m_NrOfDecimals = MAX_NR_OF_DECIMALS;

        // True for a positive amount. IsDone and Update's floor/ceil choice depend on it.
        m_IsIncreasingValue = m_IncrementTo > m_Value;

        // Whole-number runs round both ends. For example, starting at 2.6 with an amount of 5 runs
        // from 3 to 8.
        if (!m_ShowDecimals)
        {
            m_Value = Mathf.RoundToInt(m_Value);
            m_PreviousValue = m_Value;
            m_IncrementTo = Mathf.RoundToInt(m_IncrementTo);
        }

        IsIncrementing = true;
        // Remembers that a run is active so ResumeIncrement can restart it after PauseIncrement.
        // StopIncrement and OnDisable clear it.
        m_WasIncrementing = true;
    }

    public void StopIncrement()
    {
        IsIncrementing = false;
        m_WasIncrementing = false;

        if (onIncrementFinishedDelegate != null)
            onIncrementFinishedDelegate(this, Value, m_StartValue, m_IsIncreasingValue);
    }

    public void PauseIncrement()
    {
        IsIncrementing = false;
    }

    public void ResumeIncrement()
    {
        if (m_WasIncrementing)
            IsIncrementing = true;
    }

    /// <summary>
    /// Compares in the direction of travel, so a frame step that overshoots the target still ends
    /// the run.
    /// </summary>
    bool IsDone(float currentValue, float endValue)
    {
        if (m_IsIncreasingValue)
            return currentValue >= endValue;
        return currentValue <= endValue;
    }

    protected override void OnAwake()
    {
        string labelText = Label.text.Replace(" ", string.Empty);

        // Spaces are stripped before parsing, so "1 000" parses as 1000. Text that still fails to
        // parse starts the count at 0.
        if (!float.TryParse(labelText, out m_Value))
        {
            Debug.LogWarning("Tried to increment label which did not contain valid float-value (" + labelText + ")! Starting at zero...", CachedGameObject);
            m_Value = 0;
        }

        m_IncrementTo = m_Value;
    }

    /// <summary>
    /// Increments the label value every frame if IsIncrementing.
    /// </summary>

    void Update()
    {
        if (IsIncrementing)
        {
            m_Value += m_Increment * Time.deltaTime;

            if (IsDone(m_Value, m_IncrementTo))
            {
                // Writes the exact target rather than the overshot value before raising the
                // finished event.
                Value = m_IncrementTo;
                StopIncrement();
            }
            else
            {
                float v = m_Value;

                // only show decimals if showDecimals is true, and only the shown ones, so the setter sees a change
                if (!m_ShowDecimals)
                {
                    // Floors when counting up and ceils when counting down, so the target is never
                    // displayed before IsDone. For example, 9.8 on the way to 10 shows 9, and 3.2
                    // on the way down to 3 shows 4.
                    if (m_IsIncreasingValue)
                        v = Mathf.FloorToInt(v);
                    else
                        v = Mathf.CeilToInt(v);
                }
                else
                    v = v.Round(m_NrOfDecimals);

                if (v != m_PreviousValue)
                {
                    Value = v;
                    // Reads back through the getter, so whole-number runs store the truncated
                    // value.
                    m_PreviousValue = Value;
                }
            }
        }
    }

    void OnDisable()
    {
        if (IsIncrementing)
        {
            // UIWidgets/Labels reset text onEnable, so we just reset it to eval current incrementer-value onDisable
            Value = m_IncrementTo;
            IsIncrementing = false;
            m_WasIncrementing = false;
        }
    }
}
