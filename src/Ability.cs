/*
 * Serializable data for one ability: its identifier, localized name, icon, mana cost and seasonal
 * type, plus an optional crystal requirement that requiresCrystals switches on.
 */
using UnityEngine;
using UnityEngine.Localization;

[System.Serializable]
public class Ability
{
    public enum AbilityType { Spring1, Spring2, Summer1, Summer2, Autumn1, Autumn2, Winter1, Winter2 }

    public string abilityID;
    public LocalizedString abilityName;
    public Sprite icon;
    public int manaCost;
    public AbilityType type;

    [Header("Requisitos de Cristais")]
    public bool requiresCrystals;
    public CrystalType crystalType; // Tipo de cristal necessário
    public int crystalCost; // Quantidade de cristais necessária
}
