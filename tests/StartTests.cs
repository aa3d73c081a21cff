/*
 * Boots into the menu, skips the transition and the intro with two P presses, and checks that the
 * player spawns at the first level's spawn point with full health and all three status bars at 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void Start()
    {
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);

        Run("wait 1", "send Transicao StartTransition", "key P", "wait 2", "key P", "wait 3");

        Assert.Equal("Fase 1", SceneManager.GetActiveScene().name);
        // Only x and y are compared, so the spawn point's z doesn't matter.
        Assert.Equal((Vector2)GameObject.Find("[Spring]_SpawnPoint").transform.position, (Vector2)Player.transform.position);
        Assert.Equal(Status.maxHealth, Status.currentHealth);
        PlayerStatusBar bar = Status.statusBar;
        Assert.Equal(1f, bar.healthSlider.value);
        Assert.Equal(1f, bar.manaSlider.value);
        Assert.Equal(1f, bar.staminaSlider.value);
    }
}
