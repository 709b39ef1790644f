/*
 * Drives a grazing bird on a spherical planet centred at the world origin. Every enabled instance
 * is held in the static list and is registered as a crisis while enabled. updateAI sums steering
 * forces into targetDirection and picks Walk or Eat, feeding any farm the bird stands on. Update
 * then either moves the bird along the sphere or plays the eating wobble, depending on that state.
 * damage lowers hp; on death it adds score, records the position with the game controller and
 * bursts feathers.
 */
using UnityEngine;
using System.Collections.Generic;

public class EmuEntity : MonoBehaviour ,IHittable
{
    /// <summary>
    /// Shared by all instances; updateAI reads it for spacing, and EmuNest limits spawning by its
    /// Count.
    /// </summary>
    public static List<EmuEntity> list = new List<EmuEntity>();

    public enum Action{
        Walk,
        Eat
    }

    public Transform entity;

    public float hpMax = 3;
    /// <summary>
    /// Stays zero until Start copies hpMax, so getHealthRate returns 0 before then.
    /// </summary>
    float hp ;

    public float speed = 10;
    public float rotateSpeed = 180;

    [System.NonSerialized] public Action action;

    [System.NonSerialized] public Vector3 targetDirection;

    public float eatSpeed = .01f;

    public int score = 10;

    /// <summary>
    /// Resting local position of the body, used as the base of the walking hop.
    /// </summary>
    Vector3 cachePos;

    void OnEnable()
    {
        list.Add(this);
        GameController.registerCrisis(this);
    }

    void OnDisable()
    {
        list.Remove(this);
        GameController.unregisterCrisis(this);
    }

    void Start()
    {
        hp = hpMax;
        cachePos = entity.localPosition;
    }

    public void updateAI(){
        var targets = list;

        var hasEnemy = false;
        // Degrees of arc per metre of surface, 360 / (2πR). With R = 100 the circumference is
        // about 628.3, so one metre is about 0.573° and the 40 m flee range below is about 22.9°.
        var degreePerMeter = 1/(GameController.instance.planet.radius*2*Mathf.PI)*360;
        var walkDirection = transform.forward;

        var memories = (GameController.instance as EmuGameController).kills;

        for(int i=0;i<memories.Count;i++){
            var kill = memories[i];
            // Vector3.Angle between two positions measured from the centre gives their arc
            // distance in degrees.
            var dist = Vector3.Angle(transform.position,kill.position);
            // Gives how far inside the 40 m range the kill lies. The weight is that depth over 50
            // m, so a kill right underfoot pushes with weight 0.8 and one 20 m away with 0.4.
            dist =  40 * degreePerMeter - dist;
            if(dist>0){
                // The push is the raw chord toward the kill, not normalized, so its length grows
                // with distance while the weight falls.
                walkDirection -=  (kill.position - transform.position)*Mathf.Clamp01(dist / (50 * degreePerMeter));
                hasEnemy = true;
            }
        }

        FarmArea target = null;
        var d = float.MaxValue;
        // Finds the nearest farm that still has crop; farms with hp at or below zero are skipped.
        for(int i=0;i<FarmArea.list.Count;i++){
            var _farmArea = FarmArea.list[i];
            if(_farmArea.hp <=0)continue;
            var dist = Vector3.Angle(_farmArea.transform.position,transform.position);
            if(dist < d){
                target = _farmArea;
                d = dist;
            }
        }
        if(target){
            Debug.DrawLine(transform.position,target.transform.position);
            // Rotating the position 0.01 rad toward the farm and subtracting gives a short step
            // along the great circle. Normalized, it adds a unit pull whatever the distance.
            walkDirection += (Vector3.RotateTowards(transform.position,target.transform.position,.01f,0) - transform.position).normalized;
        }


        for(int i=0;i<targets.Count;i++){
            var t = targets[i];
            if(this == t)continue;
            var dist = Vector3.Angle(transform.position,t.transform.position);
            // Keeps birds apart inside 10 m. The weight runs from 1 at contact down to 0 at the
            // edge, for example 0.5 at 5 m.
            dist =  10 * degreePerMeter - dist;
            if(dist>0){
                walkDirection -=  (t.transform.position - transform.position)*Mathf.Clamp01(dist / (10 * degreePerMeter));
            }
        }
        for(int i=0;i<Emulk.list.Count;i++){
            var t = Emulk.list[i] as IHittable;
            if(this == t)continue;
            var _t = t as Component;
            var dist = Vector3.Angle(transform.position,_t.transform.position);
            // Birds keep a wider 20 m distance from Emulk instances, with the same falloff.
            dist =  20 * degreePerMeter - dist;
            if(dist>0){
                walkDirection -=  (_t.transform.position - transform.position)*Mathf.Clamp01(dist / (20 * degreePerMeter));
            }
        }
        

        
        // Projects the summed force onto the surface tangent at the bird's position before
        // normalizing.
        walkDirection = MathUtil.direction2Tangent(walkDirection,transform.position);

        targetDirection = walkDirection.normalized;

        // Stays true unless a farm is being eaten, so true here means Walk.
        var hasFarm = true;
        
        // Eating is skipped while any recorded kill lies within 40 m.
        if(!hasEnemy){
            for(int i=0;i<FarmArea.list.Count;i++){
                var _farmArea = FarmArea.list[i];
                if(_farmArea.hp <=0)continue;
                // Eating reach is 1.2 times the farm radius, converted to degrees like the ranges
                // above.
                var dist = _farmArea.radius * 1.2f / (GameController.instance.planet.radius*2*Mathf.PI)*360;
                if(Vector3.Angle(_farmArea.transform.position,transform.position) < dist){
                    _farmArea.eat(eatSpeed * Time.deltaTime);
                    hasFarm = false;

                    var _deltaDire = Vector3.RotateTowards(transform.position,_farmArea.transform.position,.01f,0) - transform.position;
                    _deltaDire.Normalize();
                    transform.rotation = Quaternion.RotateTowards(transform.rotation,Quaternion.LookRotation(_deltaDire,transform.position),rotateSpeed*Time.deltaTime);

                    // Only the first farm in range is eaten per call.
                    break;
                }
            }
        }

        action = hasFarm ?Action.Walk:Action.Eat;
    }

    void Update()
    {
        if(action == Action.Walk){
            // Turns forward toward targetDirection at up to π rad (180°) per second; a zero
            // direction leaves the heading unchanged.
            if(targetDirection.magnitude != 0)transform.forward = Vector3.RotateTowards(transform.forward,targetDirection,Mathf.PI*Time.deltaTime,0);

            // Converts walking speed from metres per second to degrees of arc per second.
            var degree = speed/(GameController.instance.planet.radius*2*Mathf.PI)*360;

            // When facing more than 90° away, speed is scaled by dot + 1. A bird half turned back
            // (dot -0.5) moves at half speed, and one facing the opposite way stands still.
            if(targetDirection.magnitude != 0 && Vector3.Dot(transform.forward,targetDirection) < 0)degree *= (Vector3.Dot(transform.forward,targetDirection)+1);

            // Rotating the position about the axis perpendicular to both it and forward slides the
            // bird along its great circle.
            var rotationAngleedAxis = Quaternion.AngleAxis(degree*Time.deltaTime,Vector3.Cross(transform.position,transform.forward));
            transform.position = rotationAngleedAxis * transform.position;
            // The two cross products project forward onto the tangent plane, so the rotation can
            // be rebuilt with up pointing away from the centre.
            var dir = Vector3.Cross(transform.forward,transform.position);
            dir = Vector3.Cross(dir,-transform.position);
            transform.rotation = Quaternion.LookRotation(dir,transform.position);

            // Time.time * 5 % 1 ramps over each 0.2 s. Rounding turns it into a 4-unit hop held
            // for the second half of each cycle.
            entity.localPosition = cachePos + new Vector3(0,Mathf.Round(Time.time*5%1)*4,0);
        }else{
            // Eating tilts the body from 0 to 20° over each 0.2 s cycle.
            entity.localEulerAngles = new Vector3( (Time.time*5 %1) * 20 , 0,0);
        }
    }

    public void damage(DamageData damageData){
        // Destroy is deferred, so a dead bird can still be hit in the same frame.
        if (hp <= 0) return;
        // Every hit sheds 2 feathers, and a killing hit sheds 7.
        var feathorNum = 2;

        hp -= damageData.damage;
        
        if(hp <= 0){
            TempData.current.crisisFixedRecord ++;

            feathorNum +=5;
            
            // Destroy takes effect at frame end, so the score, death record and feather burst
            // below still run with this transform.
            Destroy(this.gameObject);
            GameController.instance.score += score;
            (GameController.instance as EmuGameController).recordDie(transform.position);
            TempData.current.emuKillRecord++;
        }

        var e = (GameController.instance as EmuGameController).feather;

        for(int i=0;i<feathorNum;i++){
            var emitParam = new ParticleSystem.EmitParams();
            var d = Random.insideUnitSphere;
            d.y = Mathf.Abs(d.y);
            d = transform.rotation * d;
            // Feathers start 4 units above the bird, scattered over the upper half of a sphere of
            // radius 8, or 12 on death. d is not normalized, so velocity is a sampled start speed
            // scaled by at most 1.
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
    void OnDrawGizmos(){
        Gizmos.color = Color.blue;
        // Editor line showing the current steering direction, 10 units long.
        Gizmos.DrawLine(transform.position,transform.position + targetDirection*10);
    }
}
