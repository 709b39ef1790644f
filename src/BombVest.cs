/*
 * Runs a timed crisis on the country ball it is attached under. A timer, slowed or sped by the
 * learning lerp, first makes the NPC speak as a warning. When it expires, the code shows a failure
 * line, damages every other country ball within radius, spawns the explosion effect at the
 * carrier, kills the carrier and lowers happiness. The component registers itself as a crisis on
 * Start and unregisters on destroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class BombVest : MonoBehaviour
{
    public CrisisData data;
    public float waitTime = 15f;
    public float happiness = 0.08f;
    public float damage = 5f;
    public float radius = 18f;
    public GameObject explosionVF;
    float timer;
    bool spoken;
    public float depress;

    void Start()
    {
        // With no controller instance Update never runs, but registration below still happens.
        if (GameController.instance == null) enabled = false;
        GameController.registerCrisis(this);
    }

    void OnDestroy()
    {
        GameController.unregisterCrisis(this);
    }

    void Update()
    {
        // Time advances at real speed multiplied by getLearningLerp(0.1f,1f); with a factor of 0.5
        // the default 15 second wait takes 30 real seconds.
        timer += Time.deltaTime * GameController.instance.getLearningLerp(0.1f,1f);

        // The warning fires 2 scaled seconds before detonation, and only once because spoken
        // latches.
        if (timer > waitTime - 2f && !spoken)
        {
            CountryBall ball = GetComponentInParent<CountryBall>();

            List<string> objList = new List<string>();
            
            GameController.instance.npcSpeak.talk(GetComponentInParent<CountryBall>(), data, "enemy");
            spoken = true;
        }

        if (timer > waitTime)
        {

            List<string> textList = TextManager.GetList(data.name,"player_fail", "common");
            GameController.instance.commonLibrary.upperTextBubble.showText(textList[Random.Range(0, textList.Count)], false);

            CountryBall sender = GetComponentInParent<CountryBall>();

            foreach (CountryBall cB in CountryBall.list)
            {
                // The carrier is excluded by reference, so it takes no blast damage and is removed
                // by die() instead.
                if (sender != cB && Vector3.Distance(sender.transform.position,cB.transform.position) < radius)
                {
                    cB.damage(new DamageData() { damage = damage, sender = sender, depress = depress});
                }
            }
            Instantiate(explosionVF, sender.transform.position, sender.transform.rotation);
            sender.die();
            GameController.instance.changeHappiness(-happiness);
            Destroy(GetComponentInParent<RepulsiveObject>());
            // Disabling stops Update, so the detonation branch runs a single time.
            enabled = false;
        }
    }
}
