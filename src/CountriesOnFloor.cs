/*
 * Scatters num country balls over a rectangle in this object's local XZ plane, keeping them radius
 * apart where it can, and gives each a random country from the main and extra lists. After the
 * balls are placed, Start runs a coroutine. It snaps every entry in items to its start position
 * and, one second later, tweens each one to its end position. OnDrawGizmos outlines the placement
 * rectangle.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class CountriesOnFloor : MonoBehaviour
{
    [System.Serializable]
    public class TransformItem
    {
        public Transform target;
        public Vector3 startPosition;
        public Vector3 endPosition;
    }
    public CountryBallBackground countrySource;
    public TransformItem[] items;
    public Vector2 area = new Vector2(5, 5);
    public int num = 100;
    public float radius = 12;
    public float duration = 2;

    private void Start()
    {
        // Holds the balls placed so far; each new candidate is tested against every one of them.
        List<CountryBallBackground> countrys = new List<CountryBallBackground>();
        List<CountryData> countryList = new List<CountryData>();
        // Countries are picked with replacement from the joined lists, so the same country can
        // appear many times.
        countryList.AddRange(MainData.countryList);
        countryList.AddRange(MainData.countryExtraList);
        for (int i = 0; i < num; i++)
        {
            Vector3 target = new Vector3();

            // Rejection sampling, given up after 100 tries, so when num balls with spacing radius
            // cannot fit in the area the last ones keep their last candidate.
            for (int tries = 0; tries < 100; tries++)
            {
                target.x = Mathf.Lerp(-area.x / 2, area.x / 2, Random.value);
                target.z = Mathf.Lerp(-area.y / 2, area.y / 2, Random.value);
                var hit = false;
                foreach (var e in countrys)
                {
                    // The candidate is in local coordinates. Each placed ball was positioned with
                    // TransformPoint and then parented with its world position kept, so its
                    // localPosition is in the same space.
                    if (Vector3.Distance(target, e.transform.localPosition) < radius)
                    {
                        hit = true;
                        break;
                    }
                }

                if (!hit)
                    break;
            }

            var g = Instantiate(countrySource);
            g.transform.position = transform.TransformPoint(target);
            // Gives a random yaw between -20 and 20 degrees.
            g.transform.localEulerAngles = new Vector3(0,Random.Range(-20f,20f),0);
            g.transform.SetParent(transform);
            g.setCountry(countryList[Random.Range(0, countryList.Count)]);
            countrys.Add(g);
        }

        // The coroutine is started by its string name, so renaming startAnimation without changing
        // this string stops it from running.
        StartCoroutine("startAnimation");
    }

    private IEnumerator startAnimation()
    {
        foreach (var e in items)
        {
            // startPosition and endPosition are world positions, since they are applied through
            // position and DOMove.
            e.target.position = e.startPosition;
        }

        yield return new WaitForSeconds(1);
        foreach (var e in items)
        {
            // Every item moves at once over duration seconds, easing out so it slows near the end.
            e.target.DOMove(e.endPosition, duration).SetEase(Ease.OutCirc);
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawLine(transform.TransformPoint(new Vector3(-area.x, 0, area.y) / 2),
            transform.TransformPoint(new Vector3(area.x, 0, area.y) / 2));
            
        Gizmos.DrawLine(transform.TransformPoint(new Vector3(area.x, 0, area.y) / 2),
            transform.TransformPoint(new Vector3(area.x, 0, -area.y) / 2));
            
        Gizmos.DrawLine(transform.TransformPoint(new Vector3(area.x, 0, -area.y) / 2),
            transform.TransformPoint(new Vector3(-area.x, 0, -area.y) / 2));
            
        Gizmos.DrawLine(transform.TransformPoint(new Vector3(-area.x, 0, -area.y) / 2),
            transform.TransformPoint(new Vector3(-area.x, 0, area.y) / 2));
    }
}
