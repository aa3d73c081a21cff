/*
 * Controls music and effects volume separately. Start loads both levels from PlayerPrefs, puts
 * them into the sliders, applies them to each listed AudioSource and updates the mute icons.
 * MudarVolumeMusica and MudarVolumeEfeitos do the same for a new value and also save it. Each
 * channel shows either its muted or its unmuted icon, depending on whether its volume is exactly
 * zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VolumeManager : MonoBehaviour
{
    [Header("Sliders")]
    public Slider sliderMusica;
    public Slider sliderEfeitos;

    [Header("Áudios")]
    public List<AudioSource> musicasSources;
    public List<AudioSource> efeitosSources;

    [Header("Ícones de Música")]
    public Image imagemMusicaMutado;
    public Image imagemMusicaNaoMutado;

    [Header("Ícones de Efeitos")]
    public Image imagemEfeitoMutado;
    public Image imagemEfeitoNaoMutado;

    private float volumeMusica;
    private float volumeEfeitos;

    void Start()
    {
        // Both levels default to 0.5 when nothing has been saved under these keys yet.
        volumeMusica = PlayerPrefs.GetFloat("volumeMusica", 0.5f);
        volumeEfeitos = PlayerPrefs.GetFloat("volumeEfeitos", 0.5f);

        sliderMusica.value = volumeMusica;
        sliderEfeitos.value = volumeEfeitos;

        AplicarVolumeMusicas(volumeMusica);
        AplicarVolumeEfeitos(volumeEfeitos);

        AtualizarIconesMusica();
        AtualizarIconesEfeitos();
    }

    public void MudarVolumeMusica(float valor)
    {
        volumeMusica = valor;
        AplicarVolumeMusicas(valor);
        // The value is saved right away, so the next Start loads it.
        PlayerPrefs.SetFloat("volumeMusica", valor);

        AtualizarIconesMusica();
    }

    public void MudarVolumeEfeitos(float valor)
    {
        volumeEfeitos = valor;
        AplicarVolumeEfeitos(valor);
        PlayerPrefs.SetFloat("volumeEfeitos", valor);

        AtualizarIconesEfeitos();
    }

    private void AplicarVolumeMusicas(float valor)
    {
        foreach (var source in musicasSources)
        {
            // Null entries are skipped, so an unassigned or destroyed source does not break the
            // loop.
            if (source != null)
                source.volume = valor;
        }
    }

    private void AplicarVolumeEfeitos(float valor)
    {
        foreach (var source in efeitosSources)
        {
            if (source != null)
                source.volume = valor;
        }
    }

    private void AtualizarIconesMusica()
    {
        // Only an exact 0 counts as muted. A value of 0.01 still shows the unmuted icon.
        bool mudo = volumeMusica == 0;

        imagemMusicaMutado.enabled = mudo;
        imagemMusicaNaoMutado.enabled = !mudo;
    }

    private void AtualizarIconesEfeitos()
    {
        bool mudo = volumeEfeitos == 0;

        imagemEfeitoMutado.enabled = mudo;
        imagemEfeitoNaoMutado.enabled = !mudo;
    }
}
