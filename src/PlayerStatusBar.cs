/*
 * Shows health, mana and stamina as slider values of current divided by maximum, e.g. 3 of 5
 * health gives 0.6, so a slider with a 0 to 1 range fills in proportion.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerStatusBar : MonoBehaviour
{
    public Slider healthSlider;

    public Slider manaSlider;

    public Slider staminaSlider;

    //Calcula a largura da barra para ser proporcional com a vida atual
    public void UpdateHealthBar(float currenHealth, float maxHealth)
    {
        healthSlider.value = currenHealth / maxHealth;
    }

    public void UpdateManaBar(float currentMana, float maxMana)
    {
        manaSlider.value = currentMana / maxMana;
    }

    public void UpdateStaminaBar(float currentStamina, float maxStamina)
    {
        staminaSlider.value = currentStamina / maxStamina;
    }
}
