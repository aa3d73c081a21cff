/*
 * Removes its whole GameObject from the scene when FinishAnim is called.
 */
using UnityEngine;

public class ParticleController : MonoBehaviour
{

    void FinishAnim()
    {
        Destroy(this.gameObject);
    }
}
