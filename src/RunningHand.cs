/*
 * Plays a hand animation forever, alternating sides: it waits a random 5 to 9 whole seconds, shows
 * the image unmirrored and triggers PlayAnim, waits again, then mirrors the image on x and
 * triggers PlayLeftAnim.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RunningHand : MonoBehaviour
{
    [SerializeField] private Animator runningHandAnim;
    [SerializeField] private GameObject image;
    private void Start()
    {
        StartCoroutine(waiter());
    }

    IEnumerator waiter()
    {
        while(true)
        {
            yield return new WaitForSeconds(Random.Range(5,10));
            image.transform.localScale = new Vector3(1, 1, 1);
            runningHandAnim.SetTrigger("PlayAnim");
            yield return new WaitForSeconds(Random.Range(5, 10));
            image.transform.localScale = new Vector3(-1, 1, 1);
            runningHandAnim.SetTrigger("PlayLeftAnim");
        }
    }
}
