/*
 * While the mouse is over this object's collider, it shows a hover cursor texture and plays a
 * sound. When the mouse leaves, it goes back to the plain texture.
 */
using UnityEngine;

public class CursorMouse : MonoBehaviour
{
    [SerializeField] private Texture2D simples;
    [SerializeField] private Texture2D emCima;

    AudioSource myAudioSource;

    void Start()
    {
        // The hover sound comes from an AudioSource on this same GameObject.
        myAudioSource = GetComponent<AudioSource>();
        Cursor.SetCursor(simples, Vector2.zero, CursorMode.ForceSoftware);
    }

    private void OnMouseEnter()
    {
        Cursor.SetCursor(emCima, Vector2.zero, CursorMode.ForceSoftware);
        myAudioSource.Play(); // Reproduz o som quando o cursor entra em cima
    }

    private void OnMouseExit()
    {
        Cursor.SetCursor(simples, Vector2.zero, CursorMode.ForceSoftware);
    }
}
