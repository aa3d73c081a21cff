/*
 * Shows a tooltip box while the player stands inside this trigger. On exit it plays the FadeOut
 * animation and hides the box after a wait equal to the animator's current state length.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Tooltip : MonoBehaviour
{
    public GameObject tooltipBox;
    public Animator tooltipAnim;
    private TextMeshProUGUI tooltipText;

    void Awake()
    {
        tooltipText = tooltipBox.GetComponentInChildren<TextMeshProUGUI>();
        tooltipBox.SetActive(false);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {

        if (other.CompareTag("Player"))
        {
            tooltipBox.SetActive(true);
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            StartCoroutine(FadeOutTooltip());
        }
    }

    private IEnumerator FadeOutTooltip()
    {
        tooltipAnim.SetTrigger("FadeOut");

        // WaitForSeconds uses scaled time, so the hide comes later when time is slowed and never
        // comes while the time scale is zero.
        yield return new WaitForSeconds(tooltipAnim.GetCurrentAnimatorStateInfo(0).length);
        tooltipBox.SetActive(false);
    }
}
