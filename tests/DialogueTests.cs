/*
 * Drives the NPC talk and the tutorials that follow it. Touching the NPC raises the cutscene
 * stripes and shows its line. Each Submit passes to the next speaker's box, and after the last
 * line the stripes hide. OnStripesHidden then gives the NPC's abilities and opens one tutorial
 * window per given ability that has an entry in the trigger's private database, which the tests
 * read by reflection.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class DialogueTests : GameTest
{
    [Fact]
    public void TalkToAnNPC()
    {
        Level();
        NPCDialogueManager npc = Get<NPCDialogueManager>("NPC");
        PlayerDialogue player = Get<PlayerDialogue>("Player");
        Animator stripes = Get<Animator>("Canvas_Cutscene");

        Run("touch NPC Player", "wait 40");
        Assert.True(stripes.GetBool("ActivateStripes"));
        Assert.True(npc.npcDialogueBox.activeSelf);
        Assert.Equal("Sábio", npc.npcNameText.text);
        Assert.Equal("Olá, viajante.", npc.npcDialogueText.text);

        Run("press Submit", "wait 40");
        Assert.False(npc.npcDialogueBox.activeSelf);
        Assert.True(player.dialogueBox.activeSelf);
        Assert.Equal("Quem é você?", player.dialogueText.text);

        Run("press Submit", "wait 50");
        Assert.True(stripes.GetBool("DeactivateStripes"));
        Run("send Canvas_Cutscene OnStripesHidden");
        Assert.Equal(new[] { "Spring1", "Spring2", "Summer1" }, AbilityUnlockManager.Instance.unlockedAbilities);
        Assert.True(Get<TutorialWindow>("TutorialWindow").window.activeSelf);

        // Leaving the NPC and touching it again after the talk does not restart it.
        Run("untouch NPC Player", "touch NPC Player", "wait 40");
        Assert.False(npc.npcDialogueBox.activeSelf);
    }

    [Fact]
    public void LastLineIsTypedOutWholeBeforeItsBubbleCloses()
    {
        Level();
        NPCDialogueManager npc = Get<NPCDialogueManager>("NPC");
        Run("touch NPC Player", "wait 40", "press Submit", "wait 40", "press Submit");

        string seen = "";
        // Samples the text each frame, for at most 100 frames, until the bubble closes, so seen
        // ends as the last text shown; it must be the whole final line.
        for (int i = 0; i < 100 && npc.npcDialogueBox.activeSelf; i++)
        {
            seen = npc.npcDialogueText.text;
            Run("wait 1");
        }
        Assert.Equal("Leve estes dons.", seen);
        Assert.False(npc.npcDialogueBox.activeSelf);
    }

    [Fact]
    public void OneTutorialOpensPerGivenAbilityWithAnEntry()
    {
        Level();
        TutorialWindow window = Get<TutorialWindow>("TutorialWindow");
        PlayerMovement movement = Get<PlayerMovement>("Player");
        var database = (AbilityTutorialDatabase)typeof(DialogueTrigger).GetField("tutorialDatabase", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Get<DialogueTrigger>("NPC"));

        Run("send Canvas_Cutscene OnStripesHidden");
        // Summer1 is given too but has no entry, so only these two windows open.
        foreach (var (id, title, description) in new[] { ("Spring1", "Cura", "Recupera vida."), ("Spring2", "Agilidade", "Corre mais rápido.") })
        {
            Assert.True(window.window.activeSelf);
            Assert.Equal(title, window.titleText.text);
            Assert.Equal(description, window.descriptionText.text);
            Assert.Same(database.GetTutorial(id).tutorialClip, window.videoPlayer.clip);
            Assert.True(window.videoPlayer.isPlaying);
            Assert.True(movement.lockedByTutorial);

            // A close press at 140 frames is ignored, one 10 frames later closes the window, and
            // the next window is open a frame after.
            Run("wait 140", "press CloseTutorial");
            Assert.True(window.window.activeSelf);
            Run("wait 10", "press CloseTutorial", "wait 1");
        }
        Assert.False(window.window.activeSelf);
        Assert.True(window.IsClosed);
        Assert.False(movement.lockedByTutorial);
        // With every window closed, movement is free again and a push right gives full moveSpeed.
        Run("press Move 1 0");
        Assert.Equal(movement.moveSpeed, Player.GetComponent<Rigidbody2D>().velocity.x);

        // a window that starts before the player is active waits for it
        Player.SetActive(false);
        TutorialWindow late = Object.Instantiate(window.gameObject).GetComponent<TutorialWindow>();
        Run("wait 1");
        Player.SetActive(true);
        AbilityTutorialEntry entry = database.GetTutorial("Spring1");
        late.ShowTutorial(entry.localizedTitle, entry.localizedDescription, entry.tutorialClip);
        Run("wait 160", "press CloseTutorial");
        Assert.True(late.IsClosed);
    }
}
