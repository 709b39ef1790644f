/*
 * Oil-spill crisis registered with GameController for its lifetime. It spawns drip and puddle
 * particle copies on the parent country ball and keeps the puddle particles aligned with the
 * ball's rotation. On destroy the drips are removed at once, while the puddle stops emitting and
 * lingers until its particles have died.
 */
using UnityEngine;

public class OilPollution : MonoBehaviour
{
    public ParticleSystem dropParticles;
    public ParticleSystem puddleParticles;

    ParticleSystem dropP;
    ParticleSystem puddleP;
    Transform countryBall;

    public Vector3 angleAdjust;

    // Use this for initialization
    void Start ()
    {
        GameController.registerCrisis (this);

        CountryBallBase country = GetComponentInParent<CountryBallBase>();

        // Without a running GameController or a parent country ball, the crisis is still
        // registered but no particles are spawned.
        if (GameController.instance && country)
        {
            if (dropParticles)
            {
                dropP = Instantiate (dropParticles);
                countryBall = country.transform;

                dropP.transform.parent = countryBall;

                // The prefabs' world position and rotation are reused as offsets local to the
                // ball, so the particles follow it.
                dropP.transform.localPosition = dropParticles.transform.position;
                dropP.transform.localRotation = dropParticles.transform.rotation;
            }
            
            if (puddleParticles)
            {
                puddleP = Instantiate (puddleParticles);
                countryBall = country.transform;

                puddleP.transform.parent = countryBall;

                puddleP.transform.localPosition = puddleParticles.transform.position;

                puddleP.transform.localRotation = puddleParticles.transform.rotation;
            }
        }
    }
    
    void LateUpdate ()
    {
        if (puddleP)
        {
            // startRotation takes radians, hence the conversion; angleAdjust is applied in the
            // ball's frame.
            Vector3 euler = (countryBall.rotation * Quaternion.Euler (angleAdjust)).eulerAngles * Mathf.Deg2Rad;

            var main = puddleP.main;

            main.startRotationX = euler.x;
            main.startRotationY = euler.y;
            main.startRotationZ = euler.z;
        }
    }

    void OnDestroy ()
    {
        GameController.unregisterCrisis (this);

        if (dropP)
            Destroy (dropP.gameObject);

        if (puddleP)
        {
            // The puddle is detached so it outlives the ball, then destroyed one second after the
            // longest particle lifetime.
            puddleP.transform.parent = null;
            puddleP.Stop();

            Destroy (puddleP.gameObject, puddleP.main.startLifetime.constantMax + 1);
        }
    }
}
