/*
 * Scatters a cluster of random rubbish pieces around a random point on the planet and registers
 * the cluster as a crisis. The piece count and the spread both come from the learning lerp between
 * their min and max. Update destroys the cluster once every piece is gone, and OnDestroy then
 * unregisters it and adds the crisis score.
 */
using System.Collections.Generic;
using UnityEngine;

public class Littering : MonoBehaviour
{
    public CrisisData data;
    public LitteringRubbish[] rubbishSources;
    public List<LitteringRubbish> rubbishList;
    public float minNumber = 4f;
    public float maxNumber = 8f;
    public float minRadius = 15f;
    public float maxRadius = 25f;
    
    void Start()
    {
        rubbishList = new List<LitteringRubbish>();
        float number = GameController.instance.getLearningLerp(minNumber, maxNumber);
        float radius = GameController.instance.getLearningLerp(minRadius, maxRadius);
        float angle = radius / (GameController.instance.planet.radius * Mathf.PI * 2f) * 360f;

        Vector3 dir = Random.onUnitSphere;
        transform.up = dir;
        transform.position = dir * GameController.instance.planet.radius;

        // number is a float, so a value of 5.3 spawns 6 pieces, for i from 0 to 5.
        for (int i=0; i < number; i++)
        {
            LitteringRubbish rubbish = Instantiate(rubbishSources[Random.Range(0,rubbishSources.Length)]);
            // The radius value is used directly as a tilt in degrees away from dir, with a random
            // turn around it.
            Quaternion q = Quaternion.FromToRotation(Vector3.up, dir) * Quaternion.Euler(Random.Range(-radius, radius), Random.Range(0, 360), 0f);
            rubbish.transform.parent = transform;
            rubbish.transform.rotation = q;
            // Only the direction matters here, because LitteringRubbish.Start re-projects each
            // piece to planet radius plus 2.
            rubbish.transform.position = q * Vector3.up * (GameController.instance.planet.radius * Mathf.PI * 2f - 2f);
            rubbishList.Add(rubbish);
        }
        GameController.registerCrisis(this);
    }

    void OnDestroy()
    {
        GameController.unregisterCrisis(this);
        GameController.instance.score += data.score;
    }

    void Update()
    {
        bool clear = true;

        foreach (LitteringRubbish rubbish in rubbishList)
        {
            // Destroyed pieces test false under Unity's object comparison, so the cluster counts
            // as clear only when every entry is destroyed or null.
            if (rubbish)
            {
                clear = false;
                break;
            }
        }

        if (clear)
        {
            Destroy(gameObject);
        }
    }
}
