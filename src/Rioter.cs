/*
 * Marks a riot crisis by keeping it registered with GameController from Start until it is
 * destroyed.
 */
using UnityEngine;

public class Rioter : MonoBehaviour
{
    void Start ()
    {
        GameController.registerCrisis (this);
    }
    
    void OnDestroy ()
    {
        GameController.unregisterCrisis (this);
    }
}
