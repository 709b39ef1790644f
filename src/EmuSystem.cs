/*
 * Holds the emitter singleton, set by whichever instance was enabled last, and spawns birds as its
 * children over time.
 */
using UnityEngine;
using System.Collections;

public class EmuSystem : MonoBehaviour
{
    public EmuEntity emuSource;

    public ParticleSystem feather;

    public static EmuSystem instance;

    void OnEnable()
    {
        instance = this;
    }

    public void emit(Vector3 position,Vector3 direction,int number=1,float period = .5f){
        StartCoroutine(doEmit(position,direction,number,period));
    }

    /// <summary>
    /// Spawns number birds at position facing direction, each scattered up to 5 units. It waits
    /// period seconds after every bird, including the last. Deactivating this GameObject ends the
    /// coroutine early.
    /// </summary>
    IEnumerator doEmit(Vector3 position,Vector3 direction,int number=1,float period = .5f){
        for(int i=0;i<number;i++){
            var emu = Instantiate(emuSource);
            emu.transform.parent = this.transform;
            emu.transform.position = position;
            emu.transform.rotation = Quaternion.LookRotation(direction,emu.transform.position);
            var rnd = Random.insideUnitCircle*5;
            emu.transform.position += emu.transform.rotation * new Vector3(rnd.x,0,rnd.y);

            yield return new WaitForSeconds(period);
        }
        yield return null;
    }

}
