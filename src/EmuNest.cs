/*
 * Spawns walkers from a nest on the planet surface until its lifespan runs out. On enable it
 * registers as a crisis, gets a health bar and scales up from nothing with an overshooting tween.
 * Update spawns one creature per period, and the period shortens as the learning curve rises. On
 * expiry the nest spawns a final batch and destroys itself. Each creature is placed on a ring
 * around the nest facing outward, and an Emulk is chosen while the controller has emulkReady
 * stock.
 */
using UnityEngine;
using DG.Tweening;

public class EmuNest : MonoBehaviour,IHittable
{

    public EmuEntity emuSource;
    public Emulk emulkSource;

    public float hpMax = 100;
    float hp ;

    /// <summary>
    /// Seconds since the last spawn; reset to zero on each spawn.
    /// </summary>
    float timer;

    /// <summary>
    /// Arc distance in metres from the nest to the spawn ring.
    /// </summary>
    public float radius = 20f;

    public int score = 10;

    public float spawnPeriodStart = 5;
    public float spawnPeriodEnd = 2.5f;

    public float lifespan = 60;

    public int spawnWhenEnd = 3;


    void OnEnable()
    {
        GameController.registerCrisis(this);

        GameController.instance.setHealthUI(transform,16,false);

        transform.localScale = Vector3.zero;
        transform.DOScale(1,1).SetEase(Ease.OutBack);
    }

    void OnDisable()
    {
        GameController.unregisterCrisis(this);
    }

    void Start()
    {
        hp = hpMax;
    }

    void Update()
    {

        timer += Time.deltaTime;
        var game = GameController.instance as EmuGameController;
        
        // Mathf.Lerp clamps the curve value to 0..1. With start 5, end 2.5 and curve 0.5, the
        // period is 3.75 s.
        if(timer > Mathf.Lerp(spawnPeriodStart,spawnPeriodEnd,EmuGameController.getLearningCurve())){
            timer = 0;

            // An Emulk spawn needs both spare emulkReady stock and a won coin flip; otherwise a
            // bird spawns.
            if(game.emulkReady>0 && Random.value > .5f){
                game.emulkReady--;
                spawnEmu(true);
            }else{
                spawnEmu(false);
            }


        }

        lifespan -= Time.deltaTime;

        // On expiry the nest spends its remaining emulkReady stock first, with no coin flip,
        // before falling back to birds.
        if(lifespan<0){
            for(int i=0;i<spawnWhenEnd;i++){
                if(game.emulkReady>0){
                    game.emulkReady--;
                    spawnEmu(true);
                }else{
                    spawnEmu(false);
                }
            }
            Destroy(this.gameObject);
        }

    }

    public void spawnEmu(bool isEmulk = false){
        // Counts only EmuEntity instances but also blocks Emulk spawns. A count of 128 still
        // passes, so up to 129 birds can exist.
        if(EmuEntity.list.Count > 128){
            return;
        }
        // Maps the up axis onto the nest's surface normal, so points built around up are carried
        // to the nest.
        var normalRotation = Quaternion.FromToRotation(Vector3.up,transform.position);
        // Tilt equal to radius metres of arc: with planet radius 100 and radius 20, it is about
        // 11.46°.
        var axisRotation = Quaternion.Euler(360f*radius / (GameController.instance.planet.radius*2*Mathf.PI),0,0);

        var surfaceDeg = Random.Range(0f,360f) ;
        
        var targetPos = normalRotation * Quaternion.Euler(0,surfaceDeg,0) * axisRotation * new Vector3(0,GameController.instance.planet.radius,0);
        // Builds the same point at 99% of the tilt, just inside the ring, so target below points
        // outward from the nest along the surface.
        var sourcePos = normalRotation * Quaternion.Euler(0,surfaceDeg,0) * Quaternion.Lerp(Quaternion.identity , axisRotation , .99f) * new Vector3(0,GameController.instance.planet.radius,0);

        var target = (targetPos - sourcePos).normalized ;

        GameObject targetObject;

        if(isEmulk){
            var e = Instantiate(emulkSource);
            targetObject = e.gameObject;
        }else{
            var e = Instantiate(emuSource);
            targetObject = e.gameObject;
        }
        targetObject.transform.position = targetPos;
        targetObject.transform.rotation = Quaternion.LookRotation(target,targetObject.transform.position);
        var rnd = Random.insideUnitCircle*5;
        // Scatters the creature by up to 5 units in its local horizontal plane.
        targetObject.transform.position += targetObject.transform.rotation * new Vector3(rnd.x,0,rnd.y);
    }

    void OnDrawGizmos(){
        Gizmos.color = Color.red;
        var normalRotation = Quaternion.FromToRotation(Vector3.up,transform.position);

        // The ring is drawn as 12 straight segments.
        int separatePoint =12;

        var axisRotation = Quaternion.Euler(360f*radius / (GameController.instance.planet.radius*2*Mathf.PI),0,0);

        for(int i=0;i<separatePoint;i++){
            var p1 = normalRotation * Quaternion.Euler(0,360f*i / separatePoint,0) * axisRotation * new Vector3(0,GameController.instance.planet.radius,0);
            var p2 = normalRotation * Quaternion.Euler(0,360f*(i+1) / separatePoint,0) * axisRotation * new Vector3(0,GameController.instance.planet.radius,0);
            Gizmos.DrawLine(p1,p2);
        }
    }
    
    public void damage(DamageData damageData){
        // Destroy is deferred, so a destroyed nest can still be hit in the same frame.
        if (hp <= 0) return;
        // Each hit sheds 2 feathers and the destroying hit sheds 10; unlike birds, no kill record
        // is logged.
        var feathorNum = 2;

        hp -= damageData.damage;
        
        if(hp <= 0){
            TempData.current.crisisFixedRecord ++;

            feathorNum +=8;
            
            Destroy(this.gameObject);
            GameController.instance.score += score;
        }

        var e = (GameController.instance as EmuGameController).feather;

        for(int i=0;i<feathorNum;i++){
            var emitParam = new ParticleSystem.EmitParams();
            var d = Random.insideUnitSphere;
            d.y = Mathf.Abs(d.y);
            d = transform.rotation * d;
            emitParam.position = transform.position + transform.up * 4 + d * (hp<=0?12:8);
            emitParam.rotation3D = Random.rotation.eulerAngles;

            emitParam.velocity = d * e.main.startSpeed.Evaluate(Random.value);
            e.Emit(emitParam,1);
        }
    }

    public float getHealthRate()
    {
        return hp / hpMax;
    }
}
