using System.Collections;
using UnityEngine;

/// <summary>
/// One dash after-image: shown by PlayerAfterImagePool, it goes back to the pool after activeTime.
/// </summary>
public class PlayerAfterImage : MonoBehaviour
{
    public float activeTime = 0.1f;

    private void OnEnable()
    {
        // The coroutine stops when the image is hidden, so each showing returns it only once.
        StartCoroutine(ReturnToPool());
    }

    private IEnumerator ReturnToPool()
    {
        yield return new WaitForSeconds(activeTime);
        PlayerAfterImagePool.Instance.AddToPool(gameObject);
    }
}
