/*
 * Writes a 0–1 slider value into the attached Text as a rounded percentage, so 0.456 becomes
 * "46%". Both methods do exactly the same thing.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ShowSliderValue : MonoBehaviour
{
    public void UpdateLabel(float value)
    {
        Text visualText = GetComponent<Text>();
        if (visualText != null)
        {
            visualText.text = Mathf.RoundToInt(value * 100) + "%";
        }
    }
    public void UpdateTodo(float value)
    {
        Text visualText = GetComponent<Text>();
        if (visualText != null)
        {
            visualText.text = Mathf.RoundToInt(value * 100) + "%";
        }
    }
}
