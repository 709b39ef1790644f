/*
 * Renders a circular crop field on the planet surface whose visible plant count follows hp. Start
 * snaps the field onto the surface and scatters max plants over a spherical cap. The plants are
 * stored either as instancing matrices or as fixed particles. Grazers call eat to lower hp, and
 * LateUpdate redraws only the first round(hp * max) plants each frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class FarmArea : MonoBehaviour
{
    /// <summary>
    /// Holds all enabled fields; grazers search it for the nearest one with hp above zero.
    /// </summary>
    public static List<FarmArea> list = new List<FarmArea>();
    
    public Mesh mesh;
    public Material material;

    public float radius = 5;
    public int max = 100;

    Matrix4x4[] matrixList;
    [Header("DEV")]
    [Range(0,1)]
    public float hp =1f;

    public bool tryInstancing;

    public ParticleSystem particleSystem;
    ParticleSystem.Particle[] particleList;

    void OnEnable()
    {
        list.Add(this);
    }
    void OnDisable()
    {
        list.Remove(this);
    }

    void Start()
    {
        // Projects the field onto the planet surface, with the planet taken as centred at the
        // world origin.
        transform.position = transform.position.normalized * GameController.instance.planet.radius;
        var normalRotation = Quaternion.FromToRotation(Vector3.up,transform.position);


        // Arc angle of the field radius: 360 · radius / (2πR).
        var pointDegree = 360f * radius / (transform.position.magnitude*2*Mathf.PI);

        var calcPos = new Vector3(0,transform.position.magnitude,0);

        // Instancing is used only when it is requested and supported; otherwise the plants become
        // particles.
        if(tryInstancing && SystemInfo.supportsInstancing){
            matrixList = new Matrix4x4[max];
            for(int i=0;i<max;i++){
                // Plant i sits at polar angle sqrt(sin(i/max · π/2)) of the cap, so the angle
                // grows with i. With max 100, plant 50 lies at about 0.84 of the radius.
                var p = Mathf.Sin((float)i / max * Mathf.PI/2);

                var _farmRotation = Quaternion.Euler(Mathf.Sqrt(p)* pointDegree,Random.value * 360,0);
                _farmRotation = normalRotation*_farmRotation;

                matrixList[i] = Matrix4x4.TRS(_farmRotation*calcPos,_farmRotation,Vector3.one * Random.Range(.5f,1f));
            }
            // LateUpdate reads an inactive particle object as the instancing path.
            particleSystem.gameObject.SetActive(false);
            return;
        }else{
            particleList = new ParticleSystem.Particle[max];
            particleSystem.maxParticles = max;
            for(int i=0;i<max;i++){
                var p = Mathf.Sin((float)i / max * Mathf.PI/2);

                var _farmRotation = Quaternion.Euler(Mathf.Sqrt(p)* pointDegree,Random.value * 360,0);
                _farmRotation = normalRotation*_farmRotation;

                var ts = new ParticleSystem.Particle();
                ts.startLifetime = ts.remainingLifetime = -1;
                ts.startColor = Color.white;
                ts.startSize = Random.Range(.5f,1f);
                ts.position = _farmRotation * calcPos;
                ts.rotation3D = _farmRotation.eulerAngles;
                particleList[i] = ts;
            }

            particleSystem.SetParticles(particleList,max);
        }
    }

    public void eat(float value){
        hp -= value;
    }

    void LateUpdate()
    {
        if(particleSystem.gameObject.activeSelf){
            // Plants are ordered from the centre outward, so lowering hp hides the outer ones
            // first: hp 0.5 with max 100 keeps the inner 50.
            particleSystem.SetParticles(particleList,Mathf.RoundToInt(hp*max));
        }else{
            var bounds = new Bounds(transform.position,Vector3.one * radius);
            var count = Mathf.RoundToInt(hp*max);
            // A count of zero or less draws nothing.
            if(count > 0)Graphics.DrawMeshInstanced(mesh,0,material,matrixList,count,null,UnityEngine.Rendering.ShadowCastingMode.Off,false,gameObject.layer);
        }
    }

    void OnDrawGizmos(){
        var normalRotation = Quaternion.FromToRotation(Vector3.up,transform.position);

        int separatePoint =12;

        // A field at the origin has no normal and would divide by zero, so nothing is drawn.
        if(transform.position.magnitude == 0)return;

        var axisRotation = Quaternion.Euler(360f*radius / (transform.position.magnitude*2*Mathf.PI),0,0);

        for(int i=0;i<separatePoint;i++){
            var p1 = normalRotation * Quaternion.Euler(0,360f*i / separatePoint,0) * axisRotation * new Vector3(0,transform.position.magnitude,0);
            var p2 = normalRotation * Quaternion.Euler(0,360f*(i+1) / separatePoint,0) * axisRotation * new Vector3(0,transform.position.magnitude,0);
            Gizmos.DrawLine(p1,p2);
        }
    }
}
