/*
 * Tags a game object as an active threat, and enabled instances sit in the static list the
 * controllers scan every frame. Start takes hit points from the attached CrisisData and adds an
 * icon under the crisis icon panel. damage drains hp and, at zero, awards score and happiness,
 * spawns smoke and destroys this component, whose OnDestroy removes the icon and any country-ball
 * object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RepulsiveObject : MonoBehaviour {
    public static List<RepulsiveObject> list = new List<RepulsiveObject>();
    public CrisisData data;
    public Object relative;
    /// <summary>
    /// Used as is when no CrisisData is set; otherwise Start replaces it.
    /// </summary>
    public float hp = 1;
    private Image icon;
    void Start() {
        if (data) {
            hp = data.hp;
            icon = new GameObject(data.name).AddComponent<Image>();
            icon.gameObject.AddComponent<CrisisIcon>();
            icon.sprite = data.icon;
            icon.transform.SetParent(GameController.instance.commonLibrary.crisisIcons.transform);
            icon.transform.localScale = Vector3.one;
        }
    }
    void OnEnable() {
        list.Add(this);
    }

    void OnDisable() {
        list.Remove(this);
    }
    public void damage(float value) {
        // Destroy is deferred, so a later hit in the same frame finds hp already spent.
        if (hp <= 0) return;
        hp -= value;
        if (hp <= 0) {
            if (data) {
                GameController.instance.score += data.score;
                GameController.instance.changeHappiness(data.happinessEarn);
            }
            Instantiate(Resources.Load("Prefabs/Smoke"), transform.position + transform.up * 4, Quaternion.identity);
            // Only this component is destroyed; the GameObject remains.
            Destroy(this);
        }
    }
    void OnDestroy() {
        if (icon) {
            Destroy(icon.gameObject);
        }
        if (relative && relative is ObjectData) {
            GetComponent<CountryBall>().removeObject((relative as ObjectData).objectType);
        }
    }
}
