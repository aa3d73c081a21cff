using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Video;

/// <summary>
/// Tutorial of one ability, shown in the TutorialWindow once an NPC gives the ability.
/// </summary>
[System.Serializable]
public class AbilityTutorialEntry
{
    public string abilityID;
    public LocalizedString localizedTitle;
    public LocalizedString localizedDescription;
    public VideoClip tutorialClip;
}

[CreateAssetMenu(menuName = "Tutorial/AbilityTutorialDatabase")]
public class AbilityTutorialDatabase : ScriptableObject
{
    public List<AbilityTutorialEntry> entries = new();

    /// <summary>
    /// Null when the ability has no tutorial.
    /// </summary>
    public AbilityTutorialEntry GetTutorial(string abilityID)
    {
        return entries.Find(entry => entry.abilityID == abilityID);
    }
}
