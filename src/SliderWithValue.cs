/*
 * Mirrors a slider's current value into a text label when called.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderWithValue : MonoBehaviour {
    public Slider slider;
    public Text textValue;

    public void OnValueChanged()
    {
        textValue.text=slider.value+"";
    }
}
