/*
 * Checks persisted settings and menu behaviour: mixer volumes and PlayerPrefs, the effects volume
 * manager, menu music fades, both localization paths, the menu camera, the video carousel, the
 * custom cursor and the fullscreen toggle. Tests run from the menu scene and write PlayerPrefs
 * before the first wait, and the scene picks those values up on its first wait.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : GameTest
{
    [Fact]
    public void SoundSettings()
    {
        PlayerPrefs.SetFloat("Master", 0.1f);
        Run("wait 1");
        AudioSettings settings = Get<AudioSettings>("AudioSettings");
        Assert.True(settings.mixer.GetFloat("Master", out float master));
        // The mixer holds decibels, matching 20 × log10 of the linear value: the 0.1 Master pref
        // reads -20 dB and Music reads 0 dB, the value for 1.
        Assert.Equal(-20f, master, 3);
        Assert.True(settings.mixer.GetFloat("Music", out float music));
        Assert.Equal(0f, music, 3);
        settings.sfxSlider.value = 0.01f;
        settings.mixer.GetFloat("SFX", out float sfx);
        // A slider change applies at once: 0.01 gives -40 dB and is saved under SFX.
        Assert.Equal(-40f, sfx, 3);
        Assert.Equal(0.01f, PlayerPrefs.GetFloat("SFX"));

        VolumeManager volume = Get<VolumeManager>("VolumeManager");
        AudioSource effects = Get<AudioSource>("Cursor");
        Assert.Equal(0.5f, effects.volume);
        Assert.True(volume.imagemEfeitoNaoMutado.enabled);
        volume.sliderEfeitos.value = 0f;
        // The effects slider sets the AudioSource volume directly, swaps to the muted icon at 0
        // and saves the value under volumeEfeitos.
        Assert.Equal(0f, effects.volume);
        Assert.True(volume.imagemEfeitoMutado.enabled);
        Assert.False(volume.imagemEfeitoNaoMutado.enabled);
        Assert.Equal(0f, PlayerPrefs.GetFloat("volumeEfeitos", 1f));

        AudioSource musicSource = Get<AudioSource>("Music");
        Assert.True(musicSource.isPlaying && musicSource.loop);
        Run("wait 75");
        // The looping menu music is about half volume at 75 waits, full by 175, below 0.1 by 1505
        // and full again by 1665.
        Assert.InRange(musicSource.volume, 0.4f, 0.6f);
        Run("wait 100");
        Assert.Equal(1f, musicSource.volume);
        Run("wait 1330");
        Assert.True(musicSource.volume < 0.1f);
        Run("wait 160");
        Assert.Equal(1f, musicSource.volume);

        Level();
        Run("press Jump");
        // Jump plays the jump clip as a one-shot, which the engine host records.
        Assert.Contains(Player.GetComponent<PlayerSound>().jumpSound, EngineHost.OneShots);
    }

    [Fact]
    public void Language()
    {
        PlayerPrefs.SetInt("LocaleKey", 1);
        Run("wait 2");
        TextMeshProUGUI play = Get<TextMeshProUGUI>("PlayLabel");
        // LocaleKey 1 gives the Portuguese label; SetLanguage("en") relabels at once, and a key
        // with no entry shows the key itself.
        Assert.Equal("Jogar", play.text);
        Get<LanguageSelector>("LanguageSelector").SetLanguage("en");
        Assert.Equal("Play", play.text);
        Assert.Equal("Options", Get<TextMeshProUGUI>("OptionsLabel").text);
        Get<LocalizedText>("OptionsLabel").key = "menu_missing";
        Run("wait 1");
        Assert.Equal("menu_missing", Get<TextMeshProUGUI>("OptionsLabel").text);

        Assert.Equal("en", LocalizationSettings.SelectedLocale.Identifier.Code);
        TestLocalizedSO asset = ScriptableObject.CreateInstance<TestLocalizedSO>();
        asset.testString = new LocalizedString("UI", "Test");
        Assert.Equal("Test", asset.testString.GetLocalizedString());
        // Unity Localization strings follow LocaleSelector: ChangeLocale(0) selects pt-BR,
        // relocalizes the string and saves LocaleKey 0.
        Get<LocaleSelector>("LocaleSelector").ChangeLocale(0);
        Run("wait 1");
        Assert.Equal("pt-BR", LocalizationSettings.SelectedLocale.Identifier.Code);
        Assert.Equal("Teste", asset.testString.GetLocalizedString());
        Assert.Equal(0, PlayerPrefs.GetInt("LocaleKey"));

        Game.Boot();
        Run("wait 2");
        // After a reboot the label is still English although LocaleKey is now 0, so the label's
        // language is held apart from that pref.
        Assert.Equal("Play", Get<TextMeshProUGUI>("PlayLabel").text);
    }

    [Fact]
    public void LocalizedTextFallsBackToTheKey()
    {
        Run("wait 1");
        DialogueLocalizationManager manager = DialogueLocalizationManager.Instance;
        // An unknown key comes back unchanged and a null key gives null; an unknown language code
        // leaves labels showing their keys.
        Assert.Equal("no_such_key", manager.GetLocalizedText("no_such_key"));
        Assert.Null(manager.GetLocalizedText(null));
        Get<LanguageSelector>("LanguageSelector").SetLanguage("fr");
        Assert.Equal("menu_play", Get<TextMeshProUGUI>("PlayLabel").text);
    }

    [Fact]
    public void MenuScreen()
    {
        Run("wait 1");
        MenuCameraController cameraController = Get<MenuCameraController>("Main Camera");
        Camera camera = Get<Camera>("Main Camera");
        // MoveToRight moves the camera to x 8 and zooms to size 3.5 within 51 waits; ResetToStart
        // returns it to the origin and size 5 in the same time.
        cameraController.MoveToRight();
        Run("wait 25");
        Assert.InRange(camera.transform.position.x, 1f, 7f);
        Run("wait 26");
        Assert.Equal(new Vector3(8f, 0f, 0f), camera.transform.position);
        Assert.Equal(3.5f, camera.orthographicSize);
        cameraController.ResetToStart();
        Run("wait 51");
        Assert.Equal(Vector3.zero, camera.transform.position);
        Assert.Equal(5f, camera.orthographicSize);

        CarouselController carousel = Get<CarouselController>("Carousel");
        Assert.True(carousel.videos[0].isPlaying);
        Assert.False(carousel.videos[1].gameObject.activeSelf);
        // Only the current video plays and its dot is white; the other videos' objects are
        // inactive and their dots gray.
        carousel.Next();
        Assert.True(carousel.videos[1].isPlaying);
        Assert.False(carousel.videos[0].gameObject.activeSelf);
        Assert.Equal(new[] { Color.gray, Color.white, Color.gray }, System.Array.ConvertAll(carousel.dots, dot => dot.color));

        Assert.Equal("simples", EngineHost.CurrentCursor.name);
        // Hovering swaps the cursor to emCima and plays the hover sound; leaving restores simples.
        Run("send Cursor OnMouseEnter");
        Assert.Equal("emCima", EngineHost.CurrentCursor.name);
        Assert.True(Get<AudioSource>("Cursor").isPlaying);
        Run("send Cursor OnMouseExit");
        Assert.Equal("simples", EngineHost.CurrentCursor.name);

        // The toggle writes Screen.fullScreen in both directions.
        Get<Toggle>("FullScreenToggle").isOn = true;
        Assert.True(Screen.fullScreen);
        Get<Toggle>("FullScreenToggle").isOn = false;
        Assert.False(Screen.fullScreen);
    }

    [Fact]
    public void CarouselWrapsBothWays()
    {
        Run("wait 1");
        CarouselController carousel = Get<CarouselController>("Carousel");
        // With three videos, Previous from 0 wraps to 2 and Next from 2 wraps back to 0.
        carousel.Previous();
        Assert.True(carousel.videos[2].isPlaying);
        Assert.Equal(new[] { Color.gray, Color.gray, Color.white }, System.Array.ConvertAll(carousel.dots, dot => dot.color));
        carousel.Next();
        Assert.True(carousel.videos[0].isPlaying);
        Assert.Equal(new[] { Color.white, Color.gray, Color.gray }, System.Array.ConvertAll(carousel.dots, dot => dot.color));
    }
}
