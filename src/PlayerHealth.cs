using UnityEngine;

/// <summary>
/// The player's health, on the GameController object. Every change is reported through
/// HealthChangedCallback with the new current health.
/// </summary>
public class PlayerHealth : MonoBehaviour
{
    public delegate void HealthChangedDelegate(int InCurrentHealth);
    public HealthChangedDelegate HealthChangedCallback;

    [SerializeField] private int MaxHealth = 100;
    private int CurrentHealth;

    public void SetMaxHealth(int InMaxHealth)
    {
        MaxHealth = InMaxHealth;
    }

    public int GetMaxHealth()
    {
        return MaxHealth;
    }

    public int GetCurrentHealth()
    {
        return CurrentHealth;
    }

    public bool IsAlive()
    {
        return CurrentHealth > 0;
    }

    /// <summary>
    /// Back to full health.
    /// </summary>
    public void Reset()
    {
        SetCurrentHealth(MaxHealth);
    }

    /// <summary>
    /// Negative amounts are damage. The result is clamped to 0..MaxHealth.
    /// </summary>
    public void Change(int InAmount)
    {
        SetCurrentHealth(Mathf.Clamp(CurrentHealth + InAmount, 0, MaxHealth));
    }

    private void SetCurrentHealth(int InHealth)
    {
        CurrentHealth = InHealth;
        if (HealthChangedCallback != null)
        {
            HealthChangedCallback(CurrentHealth);
        }
    }
}
