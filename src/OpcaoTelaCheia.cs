/*
 * Keeps fullscreen in step with a toggle. Start sets the toggle from the current screen state, and
 * AtivarTelaCheia sets fullscreen from the bool it receives.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpcaoTelaCheia : MonoBehaviour
{
    public Toggle toggle;

    void Start()
    {
        if (Screen.fullScreen)
            toggle.isOn = true;
        else
            toggle.isOn = false;
    }

    void Update()
    {
    }

    public void AtivarTelaCheia(bool telaCheia)
    {
        Screen.fullScreen = telaCheia;
    }

}
