using UnityEngine;

/// <summary>
/// Muzzle smoke of a gun model; sound and recoil are up to the shooter.
/// </summary>
public class GunFire : MonoBehaviour {
	public ParticleSystem smoke;

	public void shoot() {
		smoke.Play();
	}
}
