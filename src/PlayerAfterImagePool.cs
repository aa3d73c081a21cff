using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of the dash after-images, all made from one prefab; a hidden image waits in the queue to
/// be shown again.
/// </summary>
public class PlayerAfterImagePool : MonoBehaviour
{
    public static PlayerAfterImagePool Instance;

    public GameObject afterImagePrefab;

    private Queue<GameObject> availableImages = new Queue<GameObject>();

    private void Awake()
    {
        // A pool that comes with a later scene's GameManager copy goes with it, so the live one stays.
        if (Instance == null)
            Instance = this;
    }

    /// <summary>
    /// Shows a hidden image (a new one when none is free) at the player's position and facing, with
    /// the player's current sprite.
    /// </summary>
    public GameObject GetFromPool()
    {
        if (availableImages.Count == 0)
        {
            GameObject newImage = Instantiate(afterImagePrefab);
            newImage.transform.SetParent(transform);
            AddToPool(newImage);
        }

        GameObject afterImage = availableImages.Dequeue();
        Transform player = PlayerManager.Instance.CurrentPlayer.transform;

        afterImage.transform.position = player.position;
        afterImage.transform.localScale = player.localScale;
        afterImage.GetComponent<SpriteRenderer>().sprite = player.GetComponent<SpriteRenderer>().sprite;
        afterImage.SetActive(true);
        return afterImage;
    }

    public void AddToPool(GameObject afterImage)
    {
        afterImage.SetActive(false);
        availableImages.Enqueue(afterImage);
    }
}
