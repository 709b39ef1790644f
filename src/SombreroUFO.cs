/*
 * A sombrero UFO that rises into view on spawn, then each frame while not locked drifts over the
 * planet toward its top, keeping apart from other UFOs through the static list, and beams the
 * nearest in-range ally. An attack is a one-second charge coroutine followed by the damage and a
 * fading ray; clearing attackingTarget afterward lets the next frame choose again. Electric hits
 * lock it for a shaking 10 seconds, and a lethal hit stops its coroutines and plays a two-second
 * sinking death before destruction.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SombreroUFO : MonoBehaviour, IHittable {
    public LineRenderer deathRay;
    public Transform entity;
    public Renderer ufoRenderer;
    public SimpleRotate simpleRotate;
    public AnimationCurve riseAnimation;
    private float hp;
    public float floatSpeed;

    public AudioClip chargeSound;
    public AudioClip shootSound;
    private AudioSource chargeAudio;
    public float shootDamage;

    public float hpMax = 5;
    public float hitRange = 16;

    public AudioClip dieSFX;
    public GameObject dieEffect;

    private Ally attackingTarget;

    /// <summary>
    /// Shared by all live UFOs for spacing; each adds itself in Start and removes itself in
    /// OnDestroy.
    /// </summary>
    public static List<SombreroUFO> list = new List<SombreroUFO>();

    #region MonoBehaviour Callbacks
    void Start() {
        this.hp = this.hpMax;
        // The entity's placed local height is the hover height: the health bar sits 12 above it,
        // and the entity starts at the local origin and rises to it over 2 seconds along
        // riseAnimation.
        float top = entity.transform.localPosition.y;
        GameController.instance.setHealthUI(transform,top + 12,false);
        entity.transform.localPosition = new Vector3(0,0,0);
        entity.transform.DOLocalMoveY(top,2).SetEase(riseAnimation);
        deathRay.enabled = false;
        list.Add(this);
    }

    private bool locked;

    void Update() {
        if (!locked) {
            UpdatePosition();
            UpdateAttack();
        }
    }

    private void UpdateAttack() {
        // While an attack runs this field is set, so no second doAttack starts; the ray ends just
        // follow the body and target.
        if (attackingTarget) {
            deathRay.SetPosition(0,entity.position);
            deathRay.SetPosition(1,attackingTarget.transform.position);
        }
        else {
            // Chooses the in-range ally at the smallest angle seen from the world origin, the
            // planet's center.
            float minAngle = float.MaxValue;
            for (int i = 0; i < Ally.list.Count; i++) {
                var ally = Ally.list[i];
                float angle = Vector3.Angle(ally.transform.position,transform.position);
                if (angle < minAngle && Vector3.Distance(ally.transform.position, transform.position) < hitRange) {
                    attackingTarget = ally;
                    minAngle = angle;
                }
            }
            if (attackingTarget) {
                StartCoroutine("doAttack", attackingTarget);
            }
        }
    }

    public IEnumerator doAttack(Ally target) {
        if (chargeSound) {
            chargeAudio = MusicSoundController.playSound(chargeSound,0.8f);
        }
        // The charge scrolls the emission offset from 0 to -1 over about a second; if the target
        // is destroyed mid-charge the offset resets and the attack ends, and attackingTarget,
        // holding that same destroyed object, then tests false so targeting resumes.
        for (float timer = 0; timer < 1; timer += Time.deltaTime) {
            ufoRenderer.material.SetTextureOffset("_EmmTex",new Vector2(0,-timer));
            if (target == null) {
                ufoRenderer.material.SetTextureOffset("_EmmTex",new Vector2(0,0));
                yield break;
            }
            yield return null;
        }
        WallGameController wallMain = GameController.getInstance<WallGameController>();
        // The wall player's own object takes shootDamage through changeHealth; any other ally must
        // carry an IHittable.
        if (wallMain && wallMain.us.gameObject == target.gameObject) {
            wallMain.changeHealth(-shootDamage);
        }
        else {
            IHittable receive = target.GetComponent<IHittable>();
            receive.damage(new DamageData {
                sender = this,
                damage = shootDamage,
                type = DamageData.DamageType.Normal,
                direction = (target.transform.position - transform.position).normalized
            });
        }
        ufoRenderer.material.SetTextureOffset("_EmmTex",new Vector2(0,0));
        deathRay.enabled = true;
        deathRay.endColor = deathRay.startColor = Color.white;
        // The ray fades from white to clear over 1 second while its ends keep tracking; after the
        // wait attackingTarget is cleared.
        deathRay.DOColor(new Color2(Color.white,Color.white),new Color2(Color.clear,Color.clear),1);
        if (shootSound) {
            MusicSoundController.playSound(shootSound,1);
        }
        yield return new WaitForSeconds(1);
        attackingTarget = null;
        yield return null;
    }

    public Vector3 targetDirection;

    void UpdatePosition() {
        WallGameController wallMain = GameController.getInstance<WallGameController>();
        // Degrees of arc per unit of surface distance: radius 50 gives a circumference near
        // 314.16, so about 1.146 degrees per unit.
        float anglePerMeter = 1 / (GameController.instance.planet.radius * 2 * Mathf.PI) * 360;
        Vector3 forward = transform.forward;

        Vector3 nearestPoint = GameController.instance.planet.radius * Vector3.up;
        // Far from the top the goal is the top itself; within 1.2 times invadeAngle it becomes a
        // point near the UFO, shifted by Perlin noise of up to 20 degrees per axis, so the UFO
        // loiters there.
        if (Vector3.Angle(Vector3.up,transform.position) < wallMain.invadeAngle * 1.2f) {
            Quaternion rotOneUp = Quaternion.FromToRotation(nearestPoint,transform.position);
            nearestPoint = rotOneUp * Quaternion.Euler((Mathf.PerlinNoise(0,Time.time) * 2 - 1) * 20,(Mathf.PerlinNoise(100,Time.time) * 2 - 1) * 20,(Mathf.PerlinNoise(100,Time.time) * 2 - 1) * 20) * transform.position;
        }
        Debug.DrawLine(transform.position,nearestPoint);

        // Adds a unit step toward the goal along the sphere.
        forward += (Vector3.RotateTowards(transform.position,nearestPoint,0.01f,0) - transform.position).normalized;
        for (int i = 0; i < SombreroUFO.list.Count; i++) {
            var ufo = SombreroUFO.list[i];
            if (this == ufo)
                continue;
            float angle = Vector3.Angle(transform.position,ufo.transform.position);
            // Other UFOs closer than 20 surface units push the heading away, weighted by how deep
            // inside that radius they are: 10 units apart gives weight 0.5.
            angle = 20 * anglePerMeter - angle;
            if (angle > 0) {
                forward -= (ufo.transform.position - transform.position) * Mathf.Clamp01(angle / (20 * anglePerMeter));
            }
        }
        forward = MathUtil.direction2Tangent(forward,transform.position);
        targetDirection = forward.normalized;

        if (targetDirection.magnitude != 0)
            transform.forward = Vector3.RotateTowards(transform.forward,targetDirection,Mathf.PI * Time.deltaTime,0);

        float degreesPerSecond = floatSpeed / (GameController.instance.planet.radius * 2 * Mathf.PI) * 360;
        // When the wanted direction is more than 90 degrees behind, speed is scaled by dot + 1, so
        // facing straight away (dot -1) it turns in place before moving.
        if (targetDirection.magnitude != 0 && Vector3.Dot(transform.forward,targetDirection) < 0)
            degreesPerSecond *= Vector3.Dot(transform.forward,targetDirection) + 1;
        // Rotating about the axis normal to position and forward moves along a great circle at
        // constant distance from the origin.
        Quaternion rotateX = Quaternion.AngleAxis(degreesPerSecond * Time.deltaTime,Vector3.Cross(transform.position,transform.forward));
        transform.position = rotateX * transform.position;

        // Two cross products strip the radial part of forward, and LookRotation with position as
        // up keeps the UFO upright on the sphere.
        Vector3 newForward = Vector3.Cross(transform.forward,transform.position);
        newForward = Vector3.Cross(newForward,-transform.position);
        transform.rotation = Quaternion.LookRotation(newForward,transform.position);
    }
    #endregion

    #region IHittable Impl
    public void damage(DamageData damageData) {
        // Hits after death are ignored so goDie starts only once.
        if (hp <= 0)
            return;

        FlashEffect.create(ufoRenderer.gameObject,0.5f);
        hp -= damageData.damage;

        if (hp <= 0) {

            // doShock and doAttack are started by name, so stopping them by name ends them.
            StopCoroutine("doShock");
            StopCoroutine("doGetClose");
            StopCoroutine("doAttack");

            // doShock is stopped first so it cannot clear locked partway through goDie, which sets
            // locked itself.
            StartCoroutine("goDie");
        }
        else if (damageData.type == DamageData.DamageType.Electric) {
            // Restarting gives a fresh 10 seconds instead of stacking shocks.
            StopCoroutine("doShock");
            StartCoroutine("doShock");
        }
    }

    public float getHealthRate() {
        return hp / hpMax;
    }
    #endregion

    IEnumerator doShock() {
        locked = true;
        float time = 10;
        var rotCache = transform.rotation;
        while (time > 0) {
            time -= Time.deltaTime;
            yield return null;
            transform.rotation = rotCache * Quaternion.Euler(Random.Range(-5f,5f),Random.Range(-10f,10f),Random.Range(-5f,5f));
        }
        locked = false;
        yield return null;
    }
    IEnumerator goDie() {
        TempData.current.crisisFixedRecord += 1;
        locked = true;
        // Destroying the charge AudioSource silences a charge cut short by death.
        if (chargeAudio) {
            Destroy(chargeAudio);
        }
        ufoRenderer.material.SetTextureOffset("_EmmTex",new Vector2(0,0));
        Vector3 rootOriPos = entity.localPosition;
        MusicSoundController.playSound(dieSFX,1);
        for (float timer = 0; timer < 1;) {
            // Halving the step stretches the death to about 2 seconds: the entity sinks to the
            // local origin while its up axis, tilted 30 degrees, circles three full turns.
            timer += Time.deltaTime / 2;
            yield return null;
            entity.localPosition = Vector3.Lerp(rootOriPos,new Vector3(0,0,0),timer);
            entity.localRotation = Quaternion.FromToRotation(Vector3.up,Quaternion.Euler(0,timer * 360 * 3,0) * Quaternion.Euler(0,0,30) * Vector3.up);
        }
        GameObject vfx = Instantiate(dieEffect);
        vfx.transform.position = transform.position;
        vfx.transform.rotation = transform.rotation;
        Destroy(gameObject);
    }

    private void OnDestroy() {
        list.Remove(this);
    }
}
