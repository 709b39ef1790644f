/*
 * A hittable rubbish piece. On Start it sits 2 units above the planet surface, with a random spin
 * chosen by its rotation mode. Any hit destroys it and leaves smoke, and its health rate always
 * reads 1.
 */
using UnityEngine;

public class LitteringRubbish : MonoBehaviour, IHittable
{
    public enum Rotation
    {
        Y,
        XY,
        XYZ
    }

    public Rotation rotation;
    public SphereCollider sphere;

    void Start()
    {
        // The current position only supplies a direction; the distance from the center becomes
        // planet radius plus 2.
        transform.position = (GameController.instance.planet.radius+2f) * transform.position.normalized;
        Quaternion q = Quaternion.identity;
        if (rotation == Rotation.Y)
        {
            q = Quaternion.Euler(0f, Random.Range(0f, 360f), 0f);
        }
        else if (rotation == Rotation.XY)
        {
            q = Quaternion.Euler(Random.Range(0f, 360f), Random.Range(0f, 360f), 0f);
        }
        else if (rotation == Rotation.XYZ)
        {
            q = Quaternion.Euler(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f));
        }
        // The piece's up axis is turned to the surface normal, and the random spin is applied in
        // that local frame.
        transform.transform.rotation = Quaternion.FromToRotation(Vector3.up, transform.position) * q;
    }

    public void damage(DamageData damageData)
    {
        Destroy(gameObject);
        // The smoke still spawns at the right spot, since Destroy is deferred to the end of the
        // frame.
        Instantiate(Resources.Load("Prefabs/Smoke"), transform.position, Quaternion.identity);
    }

    public float getHealthRate()
    {
        return 1f;
    }
}
