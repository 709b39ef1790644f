/*
 * Controls an attacking walker on the spherical planet that hunts troopers and otherwise grazes
 * farms. Every enabled instance is held in the static list and the crisis registry; enabling also
 * shows a health bar, plays the default animation and has the NPC speak its line. Each Update
 * picks the nearest trooper, or else the nearest living farm, and sums steering forces into
 * targetDirection. It then chooses Walk, Eat or Attack, and moves only when walking. damage
 * switches to Die and leaves the body in place; onDie adds score and destroys it, while onAttack
 * hits the current trooper.
 */
using UnityEngine;
using System.Collections.Generic;

public class Emulk : MonoBehaviour,IHittable
{
    /// <summary>
    /// Read here for spacing between Emulk and by EmuEntity to keep its distance.
    /// </summary>
    public static List<Emulk> list = new List<Emulk>();
    public enum Action{
        Walk,
        Attack,
        Eat,
        Die
    }

    /// <summary>
    /// Current state; Update switches animation clips only when its chosen state differs from this.
    /// </summary>
    public Action action;

    public Animation entity;

    public float hpMax = 3;
    float hp ;

    public float speed = 10;
    public float rotateSpeed = 180;

    [System.NonSerialized] public Vector3 targetDirection;

    public new Animation animation;
    public Texture profile;
    public string speak;

    /// <summary>
    /// Scales the attack direction passed to the trooper.
    /// </summary>
    public float bounce = 1f;

    /// <summary>
    /// Locked target. It is kept until the trooper is destroyed, when Unity's null check lets a new
    /// nearest one be chosen.
    /// </summary>
    TrooperCountryBall targetTrooper;


    public float eatSpeed = .01f;

    public float damagePerHit = .1f;

    public float hitRange = 16;

    public int score = 10;

    void OnEnable()
    {
        list.Add(this);
        GameController.registerCrisis(this);

        GameController.instance.setHealthUI(transform,16,false);

        action = Action.Walk;
        animation.Play();
        GameController.instance.npcSpeak.countrySpeak(profile,speak);
    }

    void OnDisable()
    {
        list.Remove(this);
        GameController.unregisterCrisis(this);

    }

    void Start()
    {
        hp = hpMax;
    }

    void Update()
    {
        // A dying creature stops steering and moving; only onDie removes it.
        if(action == Action.Die)return;

        var degreePerMeter = 1/(GameController.instance.planet.radius*2*Mathf.PI)*360;
        var walkDirection = transform.forward;

        var nextAction = Action.Walk;
		
		// Picks the nearest trooper by arc angle from the centre; an empty list leaves it null.
		if(!targetTrooper){
			var arr = Ally.GetSpecific<TrooperCountryBall>();
			var d = float.MaxValue;
			for(int i=0;i<arr.Count;i++){
				var t = arr[i];
				var dist = Vector3.Angle(transform.position,t.transform.position);
				if(dist<d){
					targetTrooper = t;
					d = dist;
				}
			}
		}

        // Without a trooper, the pull goes to the nearest farm that still has crop.
        if(!targetTrooper){
            FarmArea target = null;
            var d = float.MaxValue;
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
                walkDirection += (Vector3.RotateTowards(transform.position,target.transform.position,.01f,0) - transform.position).normalized;
            }
        }else{
            Debug.DrawLine(transform.position,targetTrooper.transform.position);
            // Adds a unit pull along the great circle toward the trooper, with the same weight at
            // any distance.
            walkDirection += (Vector3.RotateTowards(transform.position,targetTrooper.transform.position,.01f,0) - transform.position).normalized;
		}


        for(int i=0;i<list.Count;i++){
            var t = list[i];
            if(this == t)continue;
            var dist = Vector3.Angle(transform.position,t.transform.position);
            // Keeps creatures apart inside 20 m. The weight is 1 at contact and falls to 0 at the
            // edge, for example 0.25 at 15 m.
            dist =  20 * degreePerMeter - dist;
            if(dist>0){
                walkDirection -=  (t.transform.position - transform.position)*Mathf.Clamp01(dist / (20 * degreePerMeter));
            }
        }

        

        
        // Projects the summed force onto the surface tangent before normalizing.
        walkDirection = MathUtil.direction2Tangent(walkDirection,transform.position);

        targetDirection = walkDirection.normalized;

        // Only creatures without a trooper graze; the first farm within 1.2 times its radius is
        // eaten and faced.
        if(!targetTrooper){
            for(int i=0;i<FarmArea.list.Count;i++){
                var _farmArea = FarmArea.list[i];
                if(_farmArea.hp <=0)continue;
                var dist = _farmArea.radius * 1.2f / (GameController.instance.planet.radius*2*Mathf.PI)*360;
                if(Vector3.Angle(_farmArea.transform.position,transform.position) < dist){
                    _farmArea.eat(eatSpeed * Time.deltaTime);
                    nextAction = Action.Eat;

                    var _deltaDire = Vector3.RotateTowards(transform.position,_farmArea.transform.position,.01f,0) - transform.position;
                    _deltaDire.Normalize();
                    transform.rotation = Quaternion.RotateTowards(transform.rotation,Quaternion.LookRotation(_deltaDire,transform.position),rotateSpeed*Time.deltaTime);

                    break;
                }
            }
        }else{
			// Converts hitRange metres to an arc angle: 16 m on a planet of radius 100 is about
			// 9.2°.
			var dist = hitRange / (GameController.instance.planet.radius*2*Mathf.PI)*360;
			// In range, the creature stops and turns toward the trooper at rotateSpeed degrees per
			// second; damage is dealt only through onAttack.
			if(Vector3.Angle(targetTrooper.transform.position,transform.position) < dist){
				nextAction = Action.Attack;

				var _deltaDire = Vector3.RotateTowards(transform.position,targetTrooper.transform.position,.01f,0) - transform.position;
				_deltaDire.Normalize();
				transform.rotation = Quaternion.RotateTowards(transform.rotation,Quaternion.LookRotation(_deltaDire,transform.position),rotateSpeed*Time.deltaTime);
			}
		}
		

        // Uses the same great-circle movement as EmuEntity. It turns at up to 180° per second,
        // slows to dot + 1 of speed when facing more than 90° away, then rebuilds the rotation
        // with up along the position.
        if(nextAction == Action.Walk){
            if(targetDirection.magnitude != 0)transform.forward = Vector3.RotateTowards(transform.forward,targetDirection,Mathf.PI*Time.deltaTime,0);

            var degree = speed/(GameController.instance.planet.radius*2*Mathf.PI)*360;

            if(targetDirection.magnitude != 0 && Vector3.Dot(transform.forward,targetDirection) < 0)degree *= (Vector3.Dot(transform.forward,targetDirection)+1);
			
			
            var rotationAngleedAxis = Quaternion.AngleAxis(degree*Time.deltaTime,Vector3.Cross(transform.position,transform.forward));
            transform.position = rotationAngleedAxis * transform.position;
            var dir = Vector3.Cross(transform.forward,transform.position);
            dir = Vector3.Cross(dir,-transform.position);
            transform.rotation = Quaternion.LookRotation(dir,transform.position);
        }

		// Clips change only on a state change, so the first Walk keeps the default clip started in
		// OnEnable.
		if(action != nextAction){
            if(nextAction == Action.Walk)animation.Play("running");
            else if(nextAction == Action.Attack)animation.Play("attacking");
            else if(nextAction == Action.Eat)animation.Play("eating");
            else if(nextAction == Action.Die)animation.Play("dying");
        }
        action = nextAction;
    }

    public void damage(DamageData damageData){
        // Hits after death are ignored, including those landing before onDie runs.
        if(action == Action.Die)return;
        hp -= damageData.damage;
        if(hp <= 0){

            TempData.current.crisisFixedRecord ++;
            action = Action.Die;
            animation.Play("dying");
            // Leaves the crisis registry at once, while membership in list lasts until the object
            // is disabled.
            GameController.unregisterCrisis(this);

            TempData.current.emuKillRecord++;
        }
        // Every hit sheds four feathers, including the killing one; score waits for onDie.
        emitFeather(4);
    }

    public void emitFeather(int num){
        var e = (GameController.instance as EmuGameController).feather;

        for(int i=0;i<num;i++){
            var emitParam = new ParticleSystem.EmitParams();
            var d = Random.insideUnitSphere;
            d.y = Mathf.Abs(d.y);
            d = transform.rotation * d;
            // Feathers spawn 4 units above the creature and up to 14 units out, over the upper
            // hemisphere of its frame.
            emitParam.position = transform.position + transform.up * 4 + d * 14;
            emitParam.rotation3D = Random.rotation.eulerAngles;

            emitParam.velocity = d * e.main.startSpeed.Evaluate(Random.value);
            e.Emit(emitParam,1);
        }
    }

    public float getHealthRate()
    {
        return hp / hpMax;
    }
	
	
	/// <summary>
	/// Does nothing once the trooper is gone; otherwise deals damagePerHit with this creature as
	/// sender.
	/// </summary>
	public void onAttack(){
		if(!targetTrooper)return;
		var damageData = new DamageData();
		damageData.damage = damagePerHit;
		damageData.direction = transform.forward * bounce;
		damageData.sender = this;
		targetTrooper.damage(damageData);
	}
	
	/// <summary>
	/// Final step of death: 20 feathers, score, then destruction, which also removes it from list
	/// through OnDisable.
	/// </summary>
	public void onDie(){
		emitFeather(20);
		GameController.instance.score += score;
		Destroy(this.gameObject);
	}
	
    void OnDrawGizmos(){
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(transform.position,transform.position + targetDirection*10);
    }
}
