/*
 * Shows the boss's health as a fraction on a child Slider and hides or reveals the whole bar
 * through a CanvasGroup's alpha, starting hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossHealthBar : MonoBehaviour
{
    public Slider healthSlider;
    private CanvasGroup canvasGroup;

    void Awake()
    {
        // Overwrites any slider set in the Inspector with the first one on this object or its
        // children.
        healthSlider = GetComponentInChildren<Slider>();
        canvasGroup = GetComponent<CanvasGroup>();

        if (canvasGroup != null)
            canvasGroup.alpha = 0; // Começa invisível
    }

    public void UpdateHealthBar(float currentHealth, float maxHealth)
    {
        if (healthSlider == null)
        {
            return;
        }

        // Expects a 0–1 slider range, so 2.5 of 5 health gives 0.5.
        float healthPercent = currentHealth / maxHealth;
        healthSlider.value = healthPercent;
    }

    public void ShowBar(bool show)
    {
        if (canvasGroup != null)
            canvasGroup.alpha = show ? 1 : 0;
    }
}
