/*
 * Text label that rolls its shown integer toward the last value passed to SetValue, formatted by
 * an optional Formatter between fixed prefix and suffix.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class NumberText : MonoBehaviour
{
    public Func<int, string> Formatter { get; set; }
    public string PreTxt = string.Empty;
    public string PostTxt = string.Empty;
    private Text textField;

    public void Awake()
    {
        textField = GetComponent<Text>(); 
    }

    private int currentValue;
    private int targetValue;

    public void SetValue(int v)
    {
        targetValue = v;
    }

    void Update ()
    {
        if (currentValue == targetValue)
            return;
        // Each frame closes a quarter of the gap and snaps once under 4, so 0 to 100 shows 25, 43,
        // 57 and onward.
        currentValue += (targetValue - currentValue) / 4;
        if (Mathf.Abs(targetValue - currentValue) < 4)
            currentValue = targetValue;

        var t = Formatter!=null ? Formatter(currentValue) : currentValue.ToString();
        textField.text = PreTxt + t + PostTxt;
    }
}
