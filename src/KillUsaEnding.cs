/*
 * Plays an ending where the player ball and other speakers talk on separate canvases in front of
 * two rings of country balls, which are armed when the view switches to an orbiting camera. Start
 * spawns the rings: a first ring of fixed and random countries, and an 18-ball second ring whose
 * first slot is franceData. Both rings draw from a shared pool, so a randomly drawn country is
 * never repeated. doAnimation walks the tagged script, Update keeps camera2 circling cameraTarget,
 * and OnDestroy removes the spawned balls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class KillUsaEnding : EndingBase {
    public Camera camera1, camera2;
    /// <summary>
    /// ユーザー
    /// </summary>
    public CountryBallBackground player;
    /// <summary>
    /// 生成ボール
    /// </summary>
    public CountryBallBackground ballSource;
    /// <summary>
    /// ユーザーの台詞
    /// </summary>
    public Canvas canvasPlayer;
    public Canvas canvasUK;
    public Canvas canvasJob;
    public AudioClip music;
    /// <summary>
    /// Radii of the two ball rings around the world origin; the gizmos draw both circles.
    /// </summary>
    public float firstRingRadius;
    public float secondRingRadius;
    /// <summary>
    /// x is the radius and y the height of camera2's circle around the Y axis.
    /// </summary>
    public Vector2 cameraRingPos;
    public CountryData[] firstRingCountrys;
    /// <summary>
    /// Countries removed from the random pool, so they are never drawn at random for either ring.
    /// </summary>
    public CountryData[] exceptionCountrys;
    public Transform cameraTarget;
    /// <summary>
    /// Every spawned ball except franceBall; each gets a random weapon on a [camera] line.
    /// </summary>
    private List<CountryBallBase> balls;
    public ObjectData[] weapons;
    public CountryData franceData;
    private CountryBallBase franceBall;
    public ObjectData franceWeapon;
    /// <summary>
    /// Seconds per full revolution of camera2.
    /// </summary>
    public float spinPeriod = 24f;
    public override void startAnimation(GameOverController controller) {
        //音消す
        MusicSoundController.playMusic(null, true);
        setAvatar(player);
        // Activates the object before StartCoroutine, which Unity refuses on an inactive
        // GameObject.
        base.startAnimation(controller);
        StartCoroutine("doAnimation");
    }
    private void Start() {
        List<CountryData> countries = new List<CountryData>();
        countries.AddRange(MainData.countryList);

        List<CountryData> pool = new List<CountryData>();
        pool.AddRange(MainData.countryList);
        // pool is the list for random picks; first-ring and excluded countries are removed
        // so they appear in no ring twice.
        foreach (CountryData c in firstRingCountrys) {
            pool.Remove(c);
        }
        foreach (CountryData c in exceptionCountrys) {
            pool.Remove(c);
        }
        List<CountryData> firstRing = new List<CountryData>();
        firstRing.AddRange(firstRingCountrys);
        // Four random countries join the fixed ones, and each pick is removed from pool so it
        // cannot recur; together with the 17 random picks of the second ring, pool must hold at
        // least 21 countries.
        for (int i = 0; i < 4; i++) {
            CountryData c = pool[Random.Range(0, pool.Count)];
            firstRing.Add(c);
            pool.Remove(c);
        }
        firstRing.RandomSort();
        balls = new List<CountryBallBase>();
        for (int i = 0; i < firstRing.Count; i++) {
            CountryBallBackground ball = Instantiate(ballSource);
            ball.setCountry(firstRing[i]);
            // Balls are spaced evenly by angle around the origin: with 6 first-ring countries they
            // sit 60 degrees apart, each then nudged up to 3 units on x and z.
            ball.transform.position = Quaternion.Euler(0f, i * 360f / firstRing.Count, 0f) * new Vector3(0f, 0f, firstRingRadius);
            ball.transform.position += new Vector3(Random.Range(-3f, 3f), 0f, Random.Range(-3f, 3f));
            // Pointing forward at minus the position makes each ball face the origin.
            ball.transform.forward = -ball.transform.position;
            balls.Add(ball);
        }
        int secondRingCount = 18;
        for (int i = 0; i < secondRingCount; i++) {
            CountryBallBackground ball = Instantiate(ballSource);
            // Slot 0 always gets franceData, which is removed from pool so it cannot be drawn
            // again; with 18 slots the balls sit 20 degrees apart, jittered up to 5 units.
            CountryData c = i == 0 ? franceData : pool[Random.Range(0, pool.Count)];
            ball.setCountry(c);
            pool.Remove(c);
            ball.transform.position = Quaternion.Euler(0f, i * 360f / secondRingCount, 0f) * new Vector3(0f, 0f, secondRingRadius);
            ball.transform.position += new Vector3(Random.Range(-5f, 5f), 0f, Random.Range(-5f, 5f));
            ball.transform.forward = -ball.transform.position;
            // franceBall is kept out of balls so it gets franceWeapon instead of a random weapon.
            if (i == 0) {
                franceBall = ball;
            } else {
                balls.Add(ball);
            }
        }
    }
    private void Update() {
        if (camera2.gameObject) {
            // Rotates (cameraRingPos.x, cameraRingPos.y, 0) about the Y axis by 360 degrees per
            // spinPeriod: with the default 24, camera2 has made a quarter turn after 6 seconds.
            camera2.transform.position = Quaternion.Euler(0f, Time.time / spinPeriod * 360f, 0f) * new Vector3(cameraRingPos.x, cameraRingPos.y, 0f);
            camera2.transform.forward = cameraTarget.position - camera2.transform.position;
        }
    }
    private IEnumerator doAnimation() {
        canvasPlayer.gameObject.SetActive(false);
        canvasUK.gameObject.SetActive(false);
        canvasJob.gameObject.SetActive(false);
        script = TextManager.endings.GetList(scriptKey).ToArray();
        yield return new WaitForSeconds(2f);
        foreach (string str in script) {
            // All canvases are hidden first, so at most one speaker shows per line.
            canvasPlayer.gameObject.SetActive(false);
            canvasUK.gameObject.SetActive(false);
            canvasJob.gameObject.SetActive(false);
            // Only speech and [job] lines wait up to 4 real-time seconds or a click; a [camera]
            // line or an untagged line passes after a single frame.
            bool speakWait = false;
            if (str.StartsWith("[av]")) {
                MusicSoundController.playSound(controller.soundLibrary.talk, 1f);
                string s = str.Replace("[av]", string.Empty);
                canvasPlayer.gameObject.SetActive(true);
                canvasPlayer.GetComponentInChildren<Text>().text = s;
                speakWait = true;
            } else if (str.StartsWith("[uk]")) {
                MusicSoundController.playSound(controller.soundLibrary.talk, 1f);
                string s = str.Replace("[uk]", string.Empty);
                canvasUK.gameObject.SetActive(true);
                canvasUK.GetComponentInChildren<Text>().text = s;
                speakWait = true;
            } else if (str.StartsWith("[job]")) {
                // [job] shows its canvas as it is, without setting any text.
                canvasJob.gameObject.SetActive(true);
                speakWait = true;
            } else if (str.StartsWith("[camera]")) {
                // Switches to the orbiting camera and arms every ring ball with a random weapon
                // and franceBall with franceWeapon.
                camera1.gameObject.SetActive(false);
                camera2.gameObject.SetActive(true);
                foreach (CountryBallBase b in balls) {
                    b.setObject(weapons[Random.Range(0, weapons.Length)]);
                }
                franceBall.setObject(franceWeapon);
            }
            float timer = Time.realtimeSinceStartup;
            while (speakWait && Time.realtimeSinceStartup - timer < 4f && !Input.GetMouseButtonDown(0)) {
                yield return null;
            }
            yield return null;
        }
        MusicSoundController.playMusic(music, true);
        controller.showResult();
        canvasPlayer.gameObject.SetActive(false);
        canvasUK.gameObject.SetActive(false);
    }
    private void OnDrawGizmos() {
        int segments = 24;
        for (int i = 0; i < segments; i++) {
            Vector3 pos = Quaternion.Euler(0f, 360f * i / segments, 0f) * new Vector3(0f, cameraRingPos.y, cameraRingPos.x);
            Vector3 pos2 = Quaternion.Euler(0f, 360f * (i + 1) / segments, 0f) * new Vector3(0f, cameraRingPos.y, cameraRingPos.x);
            Gizmos.DrawLine(pos, pos2);
        }
        for (int i = 0; i < segments; i++) {
            Vector3 pos = Quaternion.Euler(0f, 360f * i / segments, 0f) * new Vector3(0f, 0f, firstRingRadius);
            Vector3 pos2 = Quaternion.Euler(0f, 360f * (i + 1) / segments, 0f) * new Vector3(0f, 0f, firstRingRadius);
            Gizmos.DrawLine(pos, pos2);
        }
        for (int i = 0; i < segments; i++) {
            Vector3 pos = Quaternion.Euler(0f, 360f * i / segments, 0f) * new Vector3(0f, 0f, secondRingRadius);
            Vector3 pos2 = Quaternion.Euler(0f, 360f * (i + 1) / segments, 0f) * new Vector3(0f, 0f, secondRingRadius);
            Gizmos.DrawLine(pos, pos2);
        }
    }
    private void OnDestroy() {
        // The balls are instantiated without a parent, so they are destroyed here along with this
        // ending; franceBall is checked first because it may be null.
        foreach (CountryBallBase b in balls) {
            Destroy(b.gameObject);
        }
        if (franceBall) Destroy(franceBall.gameObject);
    }
}
