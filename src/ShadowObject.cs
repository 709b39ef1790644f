/*
 * Keeps a static list of enabled instances, adding on enable and removing on disable;
 * ShadowManager reads the list every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShadowObject : MonoBehaviour
{
    public float size = 1;

    private void OnEnable()
    {
        list.Add(this);
    }

    private void OnDisable()
    {
        list.Remove(this);
    }

    public static List<ShadowObject> list = new List<ShadowObject>();
}
