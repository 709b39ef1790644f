/*
 * Emits one gun-fire particle at a hit point, with a randomly tilted direction.
 */
using UnityEngine;

public class SingletonGunFire : PrefabSingleton<SingletonGunFire>
{
    new public ParticleSystem particle;
    public void Emit(Vector3 position, Vector3 normal, float randomAngle)
    {
        var emitParams = new ParticleSystem.EmitParams();
        emitParams.position = position;
        // Faces the particle into the surface, then jitters each Euler axis by up to randomAngle
        // degrees either way.
        Quaternion target = Quaternion.Euler(Random.Range(-randomAngle, randomAngle), Random.Range(-randomAngle, randomAngle), Random.Range(-randomAngle, randomAngle)) * Quaternion.LookRotation(-normal);
        emitParams.rotation3D = target.eulerAngles;
        // target*-forward points roughly along the normal, out of the surface. The speed is 8 to
        // 16 divided by 0.4, which is 20 to 40 units per second.
        emitParams.velocity = target * -Vector3.forward * Random.Range(8f, 16f)/.4f;
        particle.Emit(emitParams, 1);
    }
}
