using UnityEngine;

/// <summary>
/// Eases the position of this object and the orthographic size of Camera.main toward a target
/// together.
/// </summary>
public class MenuCameraController : MonoBehaviour
{
    [Header("Targets")]
    public Transform rightTarget;        // posição da direita (mover para ela)

    [Header("Movement settings")]
    public float moveDuration = 1f;      // tempo de movimento em segundos
    public float zoomDuration = 1f;      // tempo de zoom em segundos

    public float targetOrthoSize = 3.5f; // zoom alvo
    public bool startCenteredLeft = true;

    private Vector3 startPos;
    private float startSize;
    private Camera cam;

    private Coroutine currentCoroutine = null;

    void Start()
    {
        cam = Camera.main;
        // ResetToStart returns to the position and size recorded here.
        startPos = transform.position;
        startSize = cam.orthographicSize;

        // aqui assumimos que startPos é a posição atual (ponto de origem)
    }

    public void MoveToRight()
    {
        if (rightTarget == null) return;
        // Stops the running move so two coroutines never pull the camera at once.
        if (currentCoroutine != null) StopCoroutine(currentCoroutine);

        // move + zoom relative to current position
        currentCoroutine = StartCoroutine(MoveAndZoomCoroutine(rightTarget.position, targetOrthoSize, Mathf.Max(moveDuration, zoomDuration)));
    }

    public void ResetToStart()
    {
        if (currentCoroutine != null) StopCoroutine(currentCoroutine);

        // volta para posição inicial
        currentCoroutine = StartCoroutine(MoveAndZoomCoroutine(startPos, startSize, Mathf.Max(moveDuration, zoomDuration)));
    }

    System.Collections.IEnumerator MoveAndZoomCoroutine(Vector3 targetPos, float targetSize, float duration)
    {
        Vector3 camStartPos = transform.position;
        // Keeps the camera's own z so it stays in front of the 2D scene.
        targetPos.z = camStartPos.z; // preserva o z da câmera

        float startSizeLocal = cam.orthographicSize;
        float elapsed = 0f;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            // SmoothStep clamps to 0..1 and eases in and out, so overshoot on the last frame does
            // no harm.
            float t = Mathf.SmoothStep(0f, 1f, elapsed / duration);

            transform.position = Vector3.Lerp(camStartPos, targetPos, t);
            cam.orthographicSize = Mathf.Lerp(startSizeLocal, targetSize, t);

            yield return null;
        }

        // Snaps to the exact target, and jumps straight there when duration is 0 or less.
        transform.position = targetPos;
        cam.orthographicSize = targetSize;

        currentCoroutine = null;
    }
}
