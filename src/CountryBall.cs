/*
 * Drives a ball that stands on the planet surface. A chain of coroutines picks weighted random
 * actions (idle, wait, rotate, wander, play dead, or actions offered by AdditionalAI children),
 * and each action ends by calling doNextAction to start the next one. Damage breaks into that
 * chain with a shock, bounce or press reaction and lowers hp, which Update slowly restores toward
 * 1. Once hp falls below hpRealDeath, the ball spawns smoke and a corpse and destroys itself.
 * Faces are chosen from hp and global happiness, and their textures are cached in a static
 * dictionary.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


public class CountryBall : CountryBallBase, IHittable {
	/// <summary>
	/// Holds every enabled ball: OnEnable adds and OnDisable removes. doWander, getInnocentList and
	/// Cyclone iterate it.
	/// </summary>
	public static List<CountryBall> list = new List<CountryBall>();
	[System.Serializable]
	public class Animations {
		public AnimationClip[] idleAnimations;
		public AnimationClip walkAnimation;
		public AnimationClip jumpAnimation;
		public AnimationClip pressAnimation;
		public AnimationClip hitAnimation;
	}
	/// <summary>
	/// Its only constructor is private, so only code inside Action can create instances.
	/// </summary>
	public class Action {
		public bool skippable = false;
		public Dictionary<string, object> data = new Dictionary<string, object>();
		public string func;
		private Action() {
		}
	}
	public Animations animations;

	/// <summary>
	/// Handle of the coroutine now driving behaviour. doNextAction, damage and die stop it before
	/// starting another, so one action runs at a time.
	/// </summary>
	[System.NonSerialized]
	public Coroutine currentCoroutine = null;
	/// <summary>
	/// While true, damage still changes hp but starts no reaction. doBounceOut holds it for the
	/// whole throw.
	/// </summary>
	[System.NonSerialized]
	public bool actionLock = false;

	/// <summary>
	/// hp starts at 1. Above hpInjury the face is normal; between 0 and hpInjury it is injured; at
	/// 0 or below the face is dead and doNextAction offers only doPlayDead. Below hpRealDeath the
	/// ball dies.
	/// </summary>
	public float hpInjury = 0.4f;
	public float hpRealDeath = -0.4f;
	public float hp = 0;
	/// <summary>
	/// Update adds deltaTime/hpRecoverTime per frame, so at the default 10 a ball at -0.2 needs 12
	/// s to reach 1.
	/// </summary>
	public float hpRecoverTime = 10.0f;

	public Corpse corpseSource;

	/// <summary>
	/// When set, goDie spawns no corpse.
	/// </summary>
	public static bool avoidCorpse;

	private bool isDead = false;

	/// <summary>
	/// Set through setFace(texture, true). While set, it replaces every texture passed to later
	/// setFace calls.
	/// </summary>
	private Texture permanentFace;

	/// <summary>
	/// Shared by all balls and keyed by resource path. LoadFromResources fills it on first use.
	/// </summary>
	protected static Dictionary<string, Texture2D> faceCache = new Dictionary<string, Texture2D>();

	/// <summary>
	/// True during doBounceOut. Update then spins the "bottom" child, and damage returns early.
	/// </summary>
	private bool freeFalling = false;
	private Quaternion freeFallingRotation = Quaternion.identity;

	/// <summary>
	/// These hold the running coroutine's name and intermediate values for inspection in the
	/// Inspector.
	/// </summary>
	public string test;
	public Quaternion[] testRotation;
	public Vector3[] testVector3;


	/// <summary>
	/// Builds a new list of enabled balls whose hierarchy has neither a RepulsiveObject nor a
	/// ZombieBehaviour.
	/// </summary>
	static public List<CountryBall> getInnocentList() {
		List<CountryBall> innocent = new List<CountryBall>();
		foreach (CountryBall ball in list) {
			if (ball.isInnocent()) {
				innocent.Add(ball);
			}
		}
		return innocent;
	}

	public bool isInnocent() {
		if (GetComponentInChildren<RepulsiveObject>()) {
			return false;
		}
		if (GetComponentInChildren<ZombieBehaviour>()) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// hp is filled only after base.Awake, and the clip set is built once at startup.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		hp = 1.0f;
		updateAnimation();
	}

	private void Update() {
		hp = Mathf.MoveTowards(hp, 1.0f, Time.deltaTime / hpRecoverTime);
		if (freeFalling) {
			// Spins the "bottom" child about its "center" point, taken in this object's local
			// space. The rotation steps up to 360 degrees per second toward freeFallingRotation.
			// The step is applied to both the child's rotation and its offset from the center, so
			// that point stays put.
			Transform tr = transform.Find("bottom");
			Transform tr2 = tr.Find("center");
			Vector3 center = transform.InverseTransformPoint(tr2.position);
			Quaternion rot = Quaternion.RotateTowards(
				Quaternion.identity,
				freeFallingRotation,
				360.0f * Time.deltaTime
			);
			tr.localRotation = rot * tr.localRotation;
			tr.localPosition = rot * (tr.localPosition - center) + center;
		}
		// Treats the direction from the origin as the surface normal. If up points more than 90
		// degrees away from it, the ball is snapped upright, outside the editor only.
		if (Vector3.Dot(transform.up, transform.position) < 0.0f && !Application.isEditor) {
			transform.up = transform.position;
		}
	}

	private void OnEnable() {
		list.Add(this);

		// Each enable restarts the chain with a short wait, which then calls doNextAction.
		currentCoroutine = StartCoroutine("doWait");
	}
	private void OnDisable() {
		list.Remove(this);
	}

	/// <summary>
	/// Makes the Animation component hold exactly the clips needed: the configured clips plus any
	/// added by AdditionalAI children, including inactive ones. Needed clips that are missing are
	/// added under their own names, and clips present but not needed are removed.
	/// </summary>
	public void updateAnimation() {
		List<AnimationClip> required = new List<AnimationClip>();
		List<AnimationClip> unnecessary = new List<AnimationClip>();
		required.AddRange(animations.idleAnimations);
		if (animations.walkAnimation) required.Add(animations.walkAnimation);
		if (animations.jumpAnimation) required.Add(animations.jumpAnimation);
		if (animations.pressAnimation) required.Add(animations.pressAnimation);
		if (animations.hitAnimation) required.Add(animations.hitAnimation);

		foreach (var state in GetComponentsInChildren<AdditionalAI>(true)) {
			state.addAnimation(this, required);
		}
		Animation anim = GetComponent<Animation>();
		foreach (AnimationState state in anim) {
			if (required.Contains(state.clip)) {
				required.Remove(state.clip);
			}else {
				unnecessary.Add(state.clip);
			}
		}
		foreach (AnimationClip clip in required) {
			anim.AddClip(clip, clip.name);
		}
		foreach (AnimationClip clip in unnecessary) {
			anim.RemoveClip(clip);
		}
	}

	/// <summary>
	/// Before equipping, destroys RepulsiveObject components tied to an ObjectData of the same slot
	/// type, or all such components when the new object is Full. Clips are then refreshed for the
	/// new item.
	/// </summary>
	public override void setObject(ObjectData data) {
		foreach (var state in GetComponents<RepulsiveObject>()) {
			if (state.relative is ObjectData) {
				ObjectData target = state.relative as ObjectData;
				if (target.objectType == data.objectType || data.objectType == ObjectData.ObjectType.Full) {
					Destroy(state);
				}
			}
		}
		base.setObject(data);
		updateAnimation();
	}
	/// <summary>
	/// Chooses the equipped object the removal concerns. A Full decoration is the default, a
	/// Decoration request targets the decoration, and a Tool request targets the tool in hand.
	/// RepulsiveObject components tied to that object are destroyed before the base removes it.
	/// </summary>
	public override void removeObject(ObjectData.ObjectType objectType) {
		ObjectData removeTarget = null;
		if (decoration && decoration.objectType == ObjectData.ObjectType.Full) {
			removeTarget = decoration;
		}
		if (objectType == ObjectData.ObjectType.Decoration) {
			removeTarget = decoration;
		}else if (objectType == ObjectData.ObjectType.Tool) {
			removeTarget = toolInHand;
		}
		foreach (var state in GetComponents<RepulsiveObject>()) {
			if (state.relative is ObjectData && state.relative == removeTarget) {
				Destroy(state);
			}
		}
		base.removeObject(objectType);
	}

	/// <summary>
	/// Scheduler called at the end of every action coroutine. It stops the current coroutine,
	/// clears free fall and pose, builds weighted choices, and lets every AdditionalAI child adjust
	/// them. It keeps only the highest-permission choices and samples one by weight.
	/// </summary>
	public void doNextAction() {
		actionLock = false;
		if (currentCoroutine != null) {
			StopCoroutine(currentCoroutine);
		}
		freeFalling = false;
		resetPose();

		List<RandomChoice> list = new List<RandomChoice>();
		// Below zero hp only playing dead is offered, unless an AdditionalAI adds a choice with
		// higher permission.
		if (hp < 0) {
			list.Add(new RandomChoice {name = "doPlayDead", weight = 1});
		} else {
			list.Add(new RandomChoice { name = "doIdle", weight = 1 });
			list.Add(new RandomChoice { name = "doWait", weight = 0.5f });
			list.Add(new RandomChoice { name = "doRotate", weight = 0.8f });
			list.Add(new RandomChoice { name = "doWander", weight = 1 });
		}
		foreach (var state in GetComponentsInChildren<AdditionalAI>(true)) {
			state.decideAI(this, list);
		}


		// Permission works as a priority tier: if any choice has permission 2, every choice at 1
		// or 0 is dropped.
		float topPermission = 0.0f;
		foreach (RandomChoice choice in list) {
			if (choice.permission > topPermission) topPermission = choice.permission;
		}
		for (int i = 0; i < list.Count; i ++) {
			if (list[i].permission != topPermission) {
				list.RemoveAt(i);
				// Stepping back keeps the index on the element that shifted into the removed slot.
				i--;
			}
		}

		float total = 0.0f;
		foreach (RandomChoice choice in list) {
			total += choice.weight;
		}
		// Roulette selection. With weights 1, 0.5, 0.8 and 1 (total 3.3), a roll of 1.2 leaves 0.2
		// after doIdle and -0.3 after doWait, so doWait is chosen.
		float random = Random.Range(0, total);
		RandomChoice select = null;
		foreach (RandomChoice choice in list) {
			random -= choice.weight;
			if (random <= 0) {
				select = choice;
				break;
			}
		}
		// Built-in names start local coroutines by name. A choice whose data is an AdditionalAI
		// runs that component's action, and the returned Coroutine becomes currentCoroutine.
		// Anything else, including doWait, falls back to doWait.
		if (select.name == "doIdle") {
			currentCoroutine = StartCoroutine("doIdle");
		} else if (select.name == "doRotate") {
			currentCoroutine = StartCoroutine("doRotate");
		} else if (select.name == "doWander") {
			currentCoroutine = StartCoroutine("doWander");
		} else if (select.name == "doPlayDead") {
			currentCoroutine = StartCoroutine("doPlayDead");
		} else if (select.data is AdditionalAI) {
			currentCoroutine = (select.data as AdditionalAI).doAction(this);
		} else {
			currentCoroutine = StartCoroutine("doWait");
		}
	}

	/// <summary>
	/// Waits until Update's recovery lifts hp above zero, then restores the hp-based face and
	/// resumes scheduling.
	/// </summary>
	IEnumerator doPlayDead() {
		test = "doPlayDead";
		while (hp <= 0) {
			yield return null;
		}
		setFace();
		doNextAction();
	}

	IEnumerator doWait() {
		test = "doWait";
		yield return new WaitForSeconds(Random.Range(0.5f, 1.2f));

		doNextAction();
	}
	IEnumerator doIdle() {
		test = "doIdle";
		// Plays a random idle clip and waits until no clip is playing, plus one more frame.
		GetComponent<Animation>().Play(animations.idleAnimations[Random.Range(0, animations.idleAnimations.Length)].name);
		while (GetComponent<Animation>().isPlaying) {
			yield return null;
		}
		yield return null;
		doNextAction();
	}
	/// <summary>
	/// Turns about local Y by a random angle while the jump clip plays. Each frame allows
	/// speed/remaining time*deltaTime degrees, which spreads the arc over the clip length. For a 90
	/// degree turn and a 1 s clip the first step is about 90*dt. Max(time, 0.0001) avoids dividing
	/// by zero at the end.
	/// </summary>
	IEnumerator doRotate() {
		test = "doRotate";
		GetComponent<Animation>().Play(animations.jumpAnimation.name);
		float time = animations.jumpAnimation.length;
		Quaternion target = transform.rotation * Quaternion.Euler(0, Random.Range(0.0f, 360.0f), 0);
		float speed = Quaternion.Angle(target, transform.rotation);
		while (time > 0) {
			time -= Time.deltaTime;
			transform.rotation = Quaternion.RotateTowards(transform.rotation, target, speed / Mathf.Max(time, 0.0001f) * Time.deltaTime);
			yield return null;
		}
		while (GetComponent<Animation>().isPlaying) {
			yield return null;
		}
		doNextAction();
	}
	/// <summary>
	/// Walks across the sphere. globe maps world up to the current radial direction, and local is
	/// the heading relative to it. rnd tilts up to 90 degrees about X and Z to give the destination
	/// globe2, and local2 faces along rnd's horizontal part. The walk lasts tilt/10 seconds, so a
	/// 60 degree tilt takes 6 s.
	/// </summary>
	IEnumerator doWander() {
		test = "doWander";
		yield return null;
		GetComponent<Animation>().Play(animations.walkAnimation.name);
		float time = animations.walkAnimation.length;
		Quaternion globe = Quaternion.FromToRotation(Vector3.up, transform.position);
		Quaternion local = Quaternion.Inverse(globe) * transform.rotation;
		Vector3 rndAngle = new Vector3(
			Random.Range(-90.0f, 90.0f),
			0.0f,
			Random.Range(-90.0f, 90.0f)
		);
		Quaternion rnd = Quaternion.Euler(rndAngle);
		Quaternion globe2 = globe * rnd;
		Vector3 temp = rnd * Vector3.up;
		temp.y = 0;
		Quaternion local2 = Quaternion.FromToRotation(
			Vector3.forward,
			temp
		);
		float duration = Quaternion.Angle(Quaternion.identity, rnd) / 10.0f;
		float timer = 0.0f;
		bool goBreak = false;
		while (timer < duration) {
			test = "doWander " + (timer / duration);
			testRotation = new Quaternion[] { globe, local, rnd, local2 };
			testVector3 = new Vector3[] { rndAngle, temp };
			// Direction of a 1 degree step along the arc from globe toward globe2, used only to
			// test what lies ahead.
			Vector3 moveDir = Quaternion.RotateTowards(
			Quaternion.identity,
			Quaternion.FromToRotation(
				globe * Vector3.up,
				globe2 * Vector3.up
			),
				1.0f
			) * transform.position - transform.position;
			
			foreach (var ball in CountryBall.list) {
				if (ball == this) {
					continue;
				}
				// Ends the walk early when another ball within 12 units lies ahead, meaning the
				// dot product of the directions exceeds 0.2 (within about 78 degrees).
				if (Vector3.Distance(ball.transform.position, transform.position) < 12.0f) {
					if (
						Vector3.Dot(
							(ball.transform.position - transform.position).normalized,
							moveDir.normalized
						) > 0.2f
					) {
						goBreak = true;
						break;
					}
				}
			}
			if (goBreak) break;
			timer += Time.deltaTime;

			Quaternion globeCurrent = Quaternion.Lerp(globe, globe2, timer / duration);
			// The heading reaches local2 after 0.5 s while the position follows the slower globe
			// blend. Lerp clamps t above 1.
			Quaternion localCurrent = Quaternion.Lerp(local, local2, timer / 0.5f);

			transform.rotation = globeCurrent * localCurrent;
			// Keeps the ball on the surface along the blended up direction.
			transform.position = globeCurrent * Vector3.up * GameController.instance.planet.radius;

			yield return null;
		}
		doNextAction();
	}

	/// <summary>
	/// Shows the shocked face and jitters yaw by up to 10 degrees around the starting rotation for
	/// 10 s, then resumes scheduling.
	/// </summary>
	IEnumerator doShock() {
		test = "doShock";
		float time = 10.0f;
		resetPose();
		Quaternion rotCache = transform.rotation;
		setFace(LoadFromResources("eyes/shocked"));
		while (time > 0) {
			time -= Time.deltaTime;
			yield return null;
			transform.rotation = rotCache * Quaternion.Euler(0, Random.Range(-10.0f, 10.0f), 0);
		}
		yield return null;
		doNextAction();
	}

	/// <summary>
	/// Throws the ball along an arc. Distance is in degrees: a push of magnitude 4 (Cyclone's
	/// default bounce) gives 28.8 degrees over 1 s. The arc peaks at half that angle, rotated about
	/// the axis perpendicular to the radius and the push, 2 units above the surface, and lands the
	/// full angle away.
	/// </summary>
	IEnumerator doBounceOut(DamageData damage) {
		test = "doBounceOut";
		actionLock = true;
		freeFalling = true;
		freeFallingRotation = Quaternion.FromToRotation(
			Vector3.up,
			Quaternion.Euler(0, Random.Range(0.0f, 360.0f), 0) * Vector3.forward
		);
		setFace(LoadFromResources("eyes/shocked"));
		Quaternion globe = Quaternion.FromToRotation(Vector3.up, transform.position);

		Quaternion local = Quaternion.Inverse(globe) * transform.rotation;

		float throwDistance = damage.direction.magnitude * 7.2f;
		float throwDuration = damage.direction.magnitude / 4.0f;

		Vector3 right = Vector3.Cross(transform.position, damage.direction.normalized);
		Vector3 startPosition = transform.position;
		Vector3 movementCenter = Quaternion.AngleAxis(throwDistance / 2.0f, right) * transform.position;
		Vector3 endPosition = Quaternion.AngleAxis(throwDistance / 2.0f, right) * movementCenter;

		movementCenter = movementCenter.normalized * (GameController.instance.planet.radius + 2.0f);
		endPosition = endPosition.normalized * GameController.instance.planet.radius;

		Vector3 spinAxis = (Random.rotation * Vector3.forward);

		float timer = 0;
		while (timer < throwDuration) {
			timer += Time.deltaTime;
			// Rotates the start offset around movementCenter by a growing fraction of 360 minus
			// the angle between the start and end offsets. The last frame can overshoot, so the
			// position is then set to endPosition.
			float angle = 360.0f - Vector3.Angle(startPosition - movementCenter, endPosition - movementCenter);
			Vector3 normal = Vector3.Cross(endPosition - movementCenter, startPosition - movementCenter);
			transform.position = Quaternion.AngleAxis(angle * timer / throwDuration, normal) * (startPosition - movementCenter) + movementCenter;
			transform.rotation = Quaternion.FromToRotation(Vector3.up, transform.position) * local;
			yield return null;
		}
		transform.position = endPosition;

		// Free fall and the lock are cleared only after landing, so hits during flight are
		// ignored.
		freeFalling = false;
		resetPose();
		actionLock = false;

		doNextAction();
	}

	/// <summary>
	/// Waits while the given clip plays, then resumes scheduling. The press reaction uses it.
	/// </summary>
	IEnumerator waitAnimation(AnimationState animationState) {
		test = "waitAnimation";

		Animation animation = GetComponent<Animation>();
		while (animation.IsPlaying(animationState.clip.name)) {
			yield return null;
		}
		doNextAction();
	}

	/// <summary>
	/// Ignores hits once dead or while thrown. Hits without a sender get sin 0.02, then every
	/// IHitFilter in the hierarchy may rewrite the data in turn. Unless actionLock is set or the
	/// data is marked used, the ball reacts: Electric shocks it, Bounce throws it, and any other
	/// type replays the press clip from its start.
	/// </summary>
	public void damage(DamageData damageData) {
		if (isDead) {
			return;
		}
		if (freeFalling) return;
		if (damageData.sender == null) {
			damageData.sin = 0.02f;
		}
		foreach (var filter in GetComponentsInChildren(typeof(IHitFilter))) {
			damageData = (filter as IHitFilter).processDamage(damageData);
		}
		if (!actionLock && !damageData.used) {
			// Cancels DOTween tweens on the transform before the reaction takes over movement.
			transform.DOKill();
			if (damageData.type == DamageData.DamageType.Electric) {
				Animation anim = GetComponent<Animation>();
				anim.Stop();
				if (currentCoroutine != null) {
					StopCoroutine(currentCoroutine);
				}
				currentCoroutine = StartCoroutine(doShock());
			}else if (damageData.type == DamageData.DamageType.Bounce) {
				Animation anim = GetComponent<Animation>();
				anim.Stop();
				if (currentCoroutine != null) {
					StopCoroutine(currentCoroutine);
				}
				currentCoroutine = StartCoroutine(doBounceOut(damageData));
			}else { 
				Animation anim = GetComponent<Animation>();
				anim.Play(animations.pressAnimation.name);
				anim[animations.pressAnimation.name].time = 0;
				if (currentCoroutine != null) {
					StopCoroutine(currentCoroutine);
				}
				currentCoroutine = StartCoroutine(waitAnimation(
					GetComponent<Animation>()[animations.pressAnimation.name]
				));
			}
		}
		// A ball with a RepulsiveObject takes no hp loss; only sender-less damage is passed on to
		// that object.
		RepulsiveObject repulsive = GetComponentInChildren<RepulsiveObject>();
		if (repulsive) {
			if (damageData.sender == null) {
				repulsive.damage(damageData.damage);
			}
		} else {
			// Happiness and depression are charged only while hp is still above hpRealDeath.
			if (hp > hpRealDeath) {
				GameController.instance.changeHappiness(-damageData.depress);
				TempData.current.recordPlayerDepression(damageData.sin);
			}
			hp -= damageData.damage;
			if (hp < hpRealDeath) {
				GameController.instance.OnCountryKill(this,damageData);
				// Only sender-less hits count toward innocentKillRecord.
				if (damageData.sender == null) TempData.current.innocentKillRecord ++;
				die();
			}
		}
	}

	/// <summary>
	/// Stops the current action on every call, but isDead makes goDie start only once.
	/// </summary>
	public void die() {
		if (currentCoroutine != null) {
			StopCoroutine(currentCoroutine);
		}
		if (isDead) return;
		isDead = true;
		StartCoroutine("goDie");
	}

	/// <summary>
	/// Waits a frame, then spawns smoke 4 units along up and a corpse initialised from this ball,
	/// unless avoidCorpse or downgraded graphics skip them. The object is then destroyed.
	/// </summary>
	IEnumerator goDie() {
		yield return null;
		if (!MainData.settingData.downgradeGraphic) {
			Instantiate(Resources.Load("Prefabs/Smoke"), transform.position + transform.up * 4, Quaternion.identity);
		}
		if (!avoidCorpse && !MainData.settingData.downgradeGraphic) {
			Corpse corpse = Instantiate(corpseSource);
			corpse.initWithCountry(this);
		}
		Destroy(gameObject);
	}

	public void setFaceForAnimation(Texture texture = null) {
		setFace(texture);
	}

	public override void setFace(Texture texture = null) {
		setFace(texture, false);
	}

	/// <summary>
	/// A permanent call stores the texture, and null clears it; a stored face overrides any
	/// request. With no texture the face follows hp: normal above hpInjury, or a random pick of
	/// normal, angry or sad when happiness is below 0.5. Above 0 it is injured; otherwise dead.
	/// </summary>
	public void setFace(Texture texture, bool permanent) {
		if (permanent) {
			permanentFace = texture;
		}
		if (permanentFace) {
			texture = permanentFace;
		}
		if (texture == null) {
			if (hp > hpInjury) {
				if (GameController.instance.happiness < 0.5f) {
					string[] paths = { "eyes/normal", "eyes/angry", "eyes/sad" };
					texture = LoadFromResources(paths[Random.Range(0, paths.Length)]);
				} else {
					texture = LoadFromResources("eyes/normal");
				}
			} else if (hp > 0) {
				texture = LoadFromResources("eyes/injury");
			} else {
				texture = LoadFromResources("eyes/dead");
			}
		} else {
		}
		base.setFace(texture);
	}

	/// <summary>
	/// Forwards animation event strings to every AdditionalAI child, including inactive ones.
	/// </summary>
	public void animationMessage(string msg) {
		foreach (var state in GetComponentsInChildren<AdditionalAI>(true)) {
			state.SendMessage("animationMessage", msg);
		}
	}

	/// <summary>
	/// Gives a heading for target toward look. It expresses look's radial direction in target's
	/// surface frame, flattens it onto the tangent plane, and returns the rotation from forward to
	/// that direction.
	/// </summary>
	public static Quaternion faceTo(Transform target, Transform look) {
		Quaternion globe = Quaternion.FromToRotation(Vector3.up, target.position);
		Quaternion local = Quaternion.Inverse(globe) * target.rotation;
		Quaternion toTargetGlobe = Quaternion.FromToRotation(Vector3.up, look.position);
		Vector3 toTargetLocalForward = Quaternion.Inverse(globe) * toTargetGlobe * Vector3.up;
		toTargetLocalForward.y = 0;
		return (Quaternion.FromToRotation(Vector3.forward, toTargetLocalForward));
	}

	/// <summary>
	/// Returns hp itself, which can be below 0 while the ball plays dead.
	/// </summary>
	public float getHealthRate() {
		return hp;
	}

	/// <summary>
	/// A failed load is cached as null as well, so each path is loaded from Resources only once.
	/// </summary>
	protected static Texture2D LoadFromResources(string name) {
		if (!faceCache.ContainsKey(name)) {
			faceCache.Add(name, Resources.Load<Texture2D>(name));
		}
		return faceCache[name];
	}
}
