/*
 * Waits one frame, renames forceName to "usa", waits another frame, and then plays the assigned
 * animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Opening : MonoBehaviour
{
    new public Animation animation;
    public GameObject forceName;

    private IEnumerator Start()
    {
        yield return null;
        forceName.name = "usa";
        yield return null;
        animation.Play();
    }
}
