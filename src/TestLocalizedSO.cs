/*
 * An asset, creatable from the Create menu, that holds one localized string.
 */
using UnityEngine;
using UnityEngine.Localization;

[CreateAssetMenu]
public class TestLocalizedSO : ScriptableObject
{
    public LocalizedString testString;
}
