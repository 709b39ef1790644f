/*
 * Holds the planet radius that character crises use to sit on the surface.
 */
using UnityEngine;
using System.Xml.Serialization;

public class Planet : MonoBehaviour {

    public float radius;

}
