/*
 * Zombie outbreak crisis. At start it turns one random living country ball that has no
 * RepulsiveObject into a zombie, and createZombie adds more as bites land. Each ZombieBehaviour it
 * adds is tracked. Every tracked zombie that is destroyed scores data.score, and once none remain
 * the crisis grants its own RepulsiveObject's happiness and destroys itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class ZombieApocalypse : MonoBehaviour {

    public CrisisData data;

    public Texture2D zombieLook;

    public AnimationClip transformAnimation;
    public AnimationClip idleAnimation;
    public AnimationClip walkAnimation;
    public AnimationClip biteAnimation;

    public List<ZombieBehaviour> patientList;

    public GameObject particleEffect;

    public AudioSource moaningSFX;

    public AudioClip attackSFX;

    void Start()
    {
        patientList = new List<ZombieBehaviour>();

        CountryBall first = null;
        List<CountryBall> list = new List<CountryBall>();

        foreach (var item in CountryBall.list)
        {
            if (item.hp > 0 
                && item.GetComponent<RepulsiveObject>() == null)
            {
                list.Add(item);
            }
        }

        if (list.Count > 0)
            first = list[UnityEngine.Random.Range(0, list.Count)];

        // With no candidate, no zombie is made, and the next Update ends the crisis at once.
        if (first != null)
            createZombie(first);

        moaningSFX.volume = MusicSoundController.soundVolume;

        if (moaningSFX.volume > 0)
            moaningSFX.Play();
    }

    public void createZombie(CountryBall ball)
    {
        // The behaviour sits on the ball itself and refers back here for clips, the zombie look
        // and createZombie; apocalypse is set before updateAnimation is called.
        ZombieBehaviour ai = ball.gameObject.AddComponent<ZombieBehaviour>();
        ai.apocalypse = this;

        ball.updateAnimation();

        patientList.Add(ai);

        GameObject effect = Instantiate(particleEffect);

        effect.transform.position = ai.transform.position;
        effect.transform.rotation = ai.transform.rotation;   
    }

    void Update()
    {
        for (int i = 0; i < patientList.Count; i++)
        {
            // A destroyed component compares equal to null in Unity. Stepping i back keeps the
            // next entry from being skipped.
            if (patientList[i] == null)
            {
                patientList.RemoveAt(i);
                GameController.instance.score += data.score;
                i--;
            }
        }

        if (patientList.Count == 0)
        {
            RepulsiveObject repulsive = GetComponent<RepulsiveObject>();
            GameController.instance.changeHappiness(repulsive.data.happinessEarn);
            Destroy(gameObject);
        }
    }
}
