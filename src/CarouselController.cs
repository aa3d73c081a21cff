/*
 * Cycles through a set of videos one at a time and highlights the matching dot in white. Next and
 * Previous wrap around both ends, and both go through ShowVideo.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class CarouselController : MonoBehaviour
{
    public VideoPlayer[] videos;
    public Image[] dots;
    private int currentIndex = 0;

    void Start()
    {
        ShowVideo(currentIndex);
    }

    public void Next()
    {
        currentIndex = (currentIndex + 1) % videos.Length;
        ShowVideo(currentIndex);
    }

    public void Previous()
    {
        // Adding videos.Length before the modulo keeps the index from going negative. With 3
        // videos at index 0, (0 - 1 + 3) % 3 = 2.
        currentIndex = (currentIndex - 1 + videos.Length) % videos.Length;
        ShowVideo(currentIndex);
    }

    void ShowVideo(int index)
    {
        for (int i = 0; i < videos.Length; i++)
        {
            videos[i].gameObject.SetActive(i == index);
            // dots is read with the same index as videos, so it needs at least as many entries.
            dots[i].color = (i == index) ? Color.white : Color.gray;
        }

        videos[index].Play();
    }
}
