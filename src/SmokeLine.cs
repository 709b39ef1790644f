/*
 * Draws a smoke trail with a LineRenderer. Each frame it adds a point at the current position,
 * ages out expired points, and drifts the rest by velocity plus Perlin turbulence.
 */
using System.Collections.Generic;
using UnityEngine;
 
public class SmokeLine : MonoBehaviour {
 
    public List<ParticleSystem.Particle> points = new List<ParticleSystem.Particle>();
    public int duration = 1;
    public float turbulence = 0;
    public Vector3 velocity = new Vector3();
 
    void Update()
    {
        var lr = GetComponent<LineRenderer>();
        points.Add(new ParticleSystem.Particle()
        {
            position = transform.position,
            velocity = velocity,
            remainingLifetime = duration,
            startLifetime = duration
        });
 
        for (int i = 0; i < points.Count; i++)
        {
            var p = points[i];
            p.remainingLifetime -= Time.deltaTime;
            if (p.remainingLifetime < 0)
            {
                // With a constant duration, points expire in the order they were added, so expired
                // ones sit at the front and index 0 is removed.
                points.RemoveAt(0);
                i--;
            }
            else
            {
                // Particle is a struct, so the changed copy is written back.
                points[i] = p;
            }
        }
        lr.SetVertexCount(points.Count);
 
        for (int i=0;i<points.Count;i++)
        {
            var p = points[i];
            p.position = p.position + p.velocity * Time.deltaTime;
            // PerlinNoise returns roughly 0 to 1, so turbulence pushes points mostly toward the
            // positive axes.
            p.position += new Vector3(Mathf.PerlinNoise(p.position.x,Time.time), Mathf.PerlinNoise(p.position.y, Time.time), Mathf.PerlinNoise(p.position.z, Time.time)) * turbulence * Time.deltaTime;
            // Reversed so that the newest point becomes vertex 0.
            lr.SetPosition(points.Count - i - 1, p.position);
            points[i] = p;
        }
    }
}
