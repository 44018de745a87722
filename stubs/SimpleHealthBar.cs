// A stand-in for the health bar UI asset: it keeps the fraction that it would draw.
using UnityEngine;

public class SimpleHealthBar : MonoBehaviour
{
    public float GetCurrentFraction { get; private set; }

    public void UpdateBar(float currentValue, float maxValue)
    {
        GetCurrentFraction = currentValue / maxValue;
    }
}
