/*
 * Deactivates its own GameObject once the first Animation found on it or its children, inactive
 * ones included, has played its clip length, counted from each enable.
 */
using UnityEngine;
using System.Collections;

public class AniDeactive : MonoBehaviour 
{
    void OnEnable()
    {
        Animation ani = transform.GetComponentInChildren<Animation>(true);
        StartCoroutine(CoWaitAndDeactive(ani));
    }

    IEnumerator CoWaitAndDeactive(Animation ani)
    {
        yield return new WaitForSeconds(ani.clip.length);
        gameObject.SetActive(false);
    }
}
