/*
 * Moves a background sprite along x at a parallaxEffect fraction of the camera's x, and shifts its
 * anchor by one sprite width whenever the camera's unfollowed offset passes it.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UIElements;

public class BackgroundController : MonoBehaviour
{
    private float startPos;
    private float length;
    public GameObject camera;
    public float parallaxEffect;
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        startPos = transform.position.x;
        length = GetComponent<SpriteRenderer>().bounds.size.x;
    }

    private void FixedUpdate()
    {
        float distToMove = (camera.transform.position.x * parallaxEffect);
        // Camera offset the layer does not follow, e.g. parallaxEffect 0.3 at camera x 100 gives
        // 70; once past startPos ± length, the anchor jumps one width.
        float distToCounter = (camera.transform.position.x * (1 - parallaxEffect));

        transform.position = new Vector3(startPos + distToMove, transform.position.y, transform.position.z);

        if (distToCounter > startPos + length) startPos += length;
        else if (distToCounter < startPos - length) startPos -= length;
    }
}
