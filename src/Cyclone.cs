/*
 * A storm that moves across the planet surface. It fades in over 2 s, then each frame drifts along
 * a Perlin-noise heading at a fixed surface speed and sends bounce damage to every CountryBall
 * within attackRadius. Hits reduce its RepulsiveObject hp. At zero it unregisters as a crisis,
 * fades out over 4 s and destroys itself.
 */
using UnityEngine;
using DG.Tweening;

public class Cyclone : MonoBehaviour, IHittable {
	public float attackRadius = 25;
	public float blowStrength = 2.0f;

	public float speed = 20;
	public float rotate = 10;
	public float randomMultiply = 0.1f;

	public float bounce = 4.0f;

	public Renderer centerArea;
	public Renderer edgeArea;
	private Material centerAreaMaterial;
	private Material edgeAreaMaterial;
	private float angle = 0;

	private bool dead = false;

	public ShadowObject shadow;
	private float shadowCache;

	public DamageData damageData;

	private void Start() {
		GameController.instance.setHealthUI(transform, 30);
		GameController.registerCrisis(this);
		shadowCache = shadow.size;
		shadow.size = 0;
		// Per-instance material copies are set back as sharedMaterial, so the fade and scrolling
		// change only this cyclone.
		centerAreaMaterial = centerArea.material;
		edgeAreaMaterial = edgeArea.material;
		centerArea.sharedMaterial = centerAreaMaterial;
		edgeArea.sharedMaterial = edgeAreaMaterial;


		// Points local up along the radial direction and places the cyclone on the surface.
		transform.rotation = Quaternion.LookRotation(transform.position) * Quaternion.Euler(90, 0, 0);
		transform.position = transform.position.normalized * GameController.instance.planet.radius;



		centerAreaMaterial.SetFloat("_Cutoff", 0);
		edgeAreaMaterial.SetFloat("_Cutoff", 0);
		float t = 1.0f;
		// Fade-in: t tweens from 1 to 0 over 2 s, growing the shadow as the cutoff drops. The
		// tween targets this cyclone so damage can kill it.
		DOTween.To(() => t, val => {
			t = val;
			shadow.size = shadowCache * (1.0f - t);
			centerAreaMaterial.SetFloat("_Cutoff", t);
			edgeAreaMaterial.SetFloat("_Cutoff", t);
		}, 0, 2).SetTarget(this);
	}

	private void Update() {
		centerAreaMaterial.mainTextureOffset = new Vector2(
			centerAreaMaterial.mainTextureOffset.x - Time.deltaTime * 0.3f,
			0
		);

		edgeAreaMaterial.mainTextureOffset = new Vector2(
			edgeAreaMaterial.mainTextureOffset.x - Time.deltaTime * 0.2f,
			0
		);
		if (!dead) {
			// Turns linear speed into degrees of arc per second. With radius 50 and speed 20 that
			// is 20/314.16*360, about 22.9 degrees.
			float degreesPerSecond = speed / (GameController.instance.planet.radius * Mathf.PI * 2) * 360.0f;

			// Sampling noise at the instance ID gives each cyclone its own slowly wandering
			// heading.
			float perlin = Mathf.PerlinNoise(gameObject.GetInstanceID(), Time.time * randomMultiply) * Mathf.PI * 2;
			Vector2 rot = new Vector2(Mathf.Sin(perlin), Mathf.Cos(perlin)) * degreesPerSecond * Time.deltaTime;
			transform.rotation = transform.rotation * Quaternion.Euler(rot.x, 0, rot.y);
			transform.position = transform.up * GameController.instance.planet.radius;

			foreach (var ball in CountryBall.list) {
				if (Vector3.Distance(ball.transform.position, transform.position) < attackRadius) {
					Vector3 diff = ball.transform.position - transform.position;
					var dmg = damageData.clone();
					dmg.sender = this;
					// Each ball gets its own clone, pushed away from the center with magnitude
					// bounce.
					dmg.direction = (ball.transform.position - transform.position).normalized * bounce;
					ball.damage(dmg);
				}
			}
		}
	}
	/// <summary>
	/// Requires a RepulsiveObject in the hierarchy. On the killing hit the fade-in is killed and t
	/// runs from 0 to 1 over 4 s before destruction.
	/// </summary>
	public virtual void damage(DamageData damageData) {
		if (dead) {
			return;
		}
		RepulsiveObject repulsive = GetComponentInChildren<RepulsiveObject>();
		repulsive.damage(damageData.damage);

		FlashEffect.create(centerArea.gameObject, 0.5f);

		if (repulsive.hp <= 0) {
			GameController.unregisterCrisis(this);
			dead = true;

			float t = 0;
			DOTween.Kill(this);
			DOTween.To(() => t, val => {
				t = val;
				shadow.size = shadowCache * (1.0f - t);
				centerAreaMaterial.SetFloat("_Cutoff", t);
				edgeAreaMaterial.SetFloat("_Cutoff", t);
			}, 1, 4).SetTarget(this).OnComplete(() => {
				Destroy(gameObject);
			});
		}
	}

	/// <summary>
	/// Ratio of remaining to maximum repulsive hp, or 0 when no RepulsiveObject is found.
	/// </summary>
	public float getHealthRate() {
		RepulsiveObject repulsive = GetComponentInChildren<RepulsiveObject>();
		if (repulsive == null) {
			return 0;
		} else {
			return repulsive.hp / repulsive.data.hp;
		}
	}

	/// <summary>
	/// Unregisters again on destruction, which covers removal without a killing hit.
	/// </summary>
	private void OnDestroy() {
		GameController.unregisterCrisis(this);
	}
}
