/*
 * Turret-like country ball that shoots the nearest immigrant without money and slowly regains
 * health. Update picks a target by angle, starts the shoot clip and stores the target. Animation
 * events then apply gunDamage on "shoot" and eject a shell on "reload". Once damage drives hp to
 * zero, isDead stops updates and events, and nothing here clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class WalledUSABall : CountryBallBase, IHittable {
	[System.Serializable]
	public class AnimationSetting {
		public Animation animation;
		public AnimationClip[] idle;
		public AnimationClip shoot;
	}
	public CountryData country;
	public ObjectData outfit;

	float hp;
	public float hpMax = 20;
	public float hpRecoverTime = 10;

	public WalledUSABall.AnimationSetting animationSetting;
	public WallGameController main;
	public bool enemyTest;

	public float attackRange = 30;

	public Transform shotShellSource;
	public Transform shotShellPoint;

	public AudioClip shootSound;
	public AudioClip reloadSound;

	public ParticleSystem shotgunSmoke;

	public float bulletLifespan = 5;

	public float shootBounce = 5;

	public DamageData gunDamage;

	bool isDead;

	IHittable attackTarget;

	void Start () {
		setCountry(country);
		setObject(outfit);
		hp = hpMax;
	}

	IEnumerator gunReload () {
		Transform shot = Instantiate<Transform>(shotShellSource);
		shot.position = shotShellPoint.position;
		shot.rotation = shotShellPoint.rotation;
		Vector3 speed = (Quaternion.Euler(Random.Range(-15f, 15f), Random.Range(-25f, 25f), 0) * shotShellPoint.right) * Random.Range(90, 125);
		Quaternion rotation = Quaternion.Euler(Random.Range(-900f, 900f), Random.Range(-900f, 900f), Random.Range(-900f, 900f));
		// The shell moves only while outside the planet radius, pulled toward the origin at 250
		// units/s² and damped by 0.98 each frame. Once it reaches the surface it stays there until
		// bulletLifespan ends.
		for(float timer = 0;timer < bulletLifespan; timer+=Time.deltaTime) {
			if (shot.position.magnitude > main.planet.radius) {
				shot.rotation = Quaternion.Lerp(Quaternion.identity, rotation, Time.deltaTime) * shot.rotation;
				shot.position += speed * Time.deltaTime;
				speed += -shot.position.normalized * Time.deltaTime * 250;
				speed *= 0.98f;
			}
			yield return null;
		}
		Destroy(shot.gameObject);
	}
	void Update () {

		if (isDead)
			return;
		// Health returns one unit per hpRecoverTime seconds. With the defaults, 1/10 per second
		// means 200 s from 0 to 20.
		hp = Mathf.Min(hpMax, hp + Time.deltaTime / hpRecoverTime);


		Transform target = null;
		// Large starting value, so any angle under attackRange can become the first candidate.
		float angleMin = 99999;
		foreach (ImmigrantBehaviour c in ImmigrantBehaviour.list) {

			if (c.money)
				continue;

			// Angle between the two position vectors, measured about the world origin. With
			// attackRange 30, only immigrants within 30 degrees of arc qualify.
			float angle = Vector3.Angle(c.transform.position, transform.position);
			if (angle < angleMin && angle < attackRange) {
				target = c.transform;
				angleMin = angle;
			}
		}

		if (target) {
			// Restarts the shoot clip only when it isn't already playing, so a shot isn't
			// restarted every frame while the target stays.
			if (!animationSetting.animation.isPlaying || !animationSetting.animation.IsPlaying(animationSetting.shoot.name)) {
				animationSetting.animation.Play(animationSetting.shoot.name);
				// Vector3 is a value type, so zeroing facing.y only levels the rotation, while
				// gunDamage.direction keeps the full vector scaled by shootBounce.
				Vector3 facing = gunDamage.direction = (target.position - transform.position).normalized * shootBounce;
				facing.y = 0;
				transform.DORotateQuaternion(Quaternion.LookRotation(facing), 0.1f);
				// The hit is applied later, when the clip sends its "shoot" event.
				attackTarget = target.GetComponentInParent<IHittable>();
			}
		} else if (!animationSetting.animation.isPlaying) {
			resetPose();
			animationSetting.animation.Play(animationSetting.idle[Random.Range(0, animationSetting.idle.Length)].name);
		}
	}

	public void damage(DamageData damageData) {
		if (isDead)
			return;
		FlashEffect.create(gameObject, 0.5f);
		hp -= damageData.damage;
		if (hp <= 0) {
			isDead = true;
		}
	}

	public float getHealthRate() {
		return hp / hpMax;
	}

	public void OnAnimationMessage (string message) {
		if (isDead)
			return;
		if (message == "shoot") {
			shotgunSmoke.Play();
			MusicSoundController.playSound(shootSound, 1);
			if (attackTarget != null) {
				attackTarget.damage(gunDamage);
			}
		} else if (message == "reload") {
			MusicSoundController.playSound(reloadSound, 1);
			// Shell casings are skipped when downgradeGraphic is set.
			if (!MainData.settingData.downgradeGraphic)
				StartCoroutine(nameof(gunReload));
		}

	}

	private void OnDrawGizmosSelected () {
		for (int i = 0; i < 24; i++) {
			// The 24 segments trace a circle attackRange degrees from world up at the planet
			// radius, centered on world up rather than on this ball.
			Vector3 a = Quaternion.Euler(attackRange, 360 * i / 24, 0) * Vector3.up * GameController.instance.planet.radius;
			Vector3 b = Quaternion.Euler(attackRange, 360 * (i + 1) / 24, 0) * Vector3.up * GameController.instance.planet.radius;
			Gizmos.DrawLine(a, b);

		}
	}
}
