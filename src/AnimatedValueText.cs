using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A number on the table (the total bet, the bank) that shows the last value it was given.
/// </summary>
public class AnimatedValueText : MonoBehaviour
{
    public Text text;
    public int value;

    public void AnimateValue(int newValue)
    {
        value = newValue;
        if (text != null)
        {
            text.text = newValue.ToString();
        }
    }
}
