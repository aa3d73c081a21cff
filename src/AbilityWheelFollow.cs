/*
 * Keeps this object at the assigned player's position plus a fixed offset every frame.
 */
using UnityEngine;

public class AbilityWheelFollow : MonoBehaviour
{
    public Transform player;
    public Vector3 offset;

    private void Update()
    {
        if (player != null)
        {
            transform.position = player.position + offset;
        }
    }
}
