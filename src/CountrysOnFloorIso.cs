/*
 * Lays out country balls in a staggered grid across a rectangle in this object's local XZ plane.
 * Even rows hold cols balls at cell centres, and odd rows hold cols+1 balls on the cell edges.
 * Countries are drawn from MainData.countryList without repeats until the list is used up, and
 * then the list is refilled. OnDrawGizmos draws the rectangle and a wire sphere at each slot using
 * the same layout math as Start.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class CountrysOnFloorIso : MonoBehaviour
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
    public int rows = 3;
    public int cols = 3;

    private void Start()
    {
        List<CountryData> countryList = new List<CountryData>();
        countryList.AddRange(MainData.countryList);
        for (int i = 0; i < rows; i++)
        {
            // Odd rows add one ball, so with cols = 3 the rows hold 3, 4, 3 balls.
            for (int j = 0; j < cols + i % 2; j++)
            {
                Vector3 target = new Vector3();
                // Rows are spread from -area.y/2 to area.y/2; with rows = 3 the fractions are 0,
                // 0.5 and 1.
                target.z = Mathf.Lerp(-area.y / 2, area.y / 2, i / (rows - 1f));
                if (i % 2 == 0)
                {
                    // Even rows use cell centres; with cols = 3 the fractions are 1/6, 1/2 and
                    // 5/6.
                    target.x = Mathf.Lerp(-area.x / 2, area.x / 2, (j + .5f) / (cols));
                }
                else
                {
                    // Odd rows use cell edges including both ends; with cols = 3 the fractions are
                    // 0, 1/3, 2/3 and 1.
                    target.x = Mathf.Lerp(-area.x / 2, area.x / 2, j/(cols*1f));
                }
                var g = Instantiate(countrySource);
                g.transform.position = transform.TransformPoint(target);
                g.transform.SetParent(transform);
                // Removing the picked country stops it from repeating. Refilling once the list is
                // empty starts a new round, so a country appears again only after all the others
                // have been used.
                int n = Random.Range(0, countryList.Count);
                g.setCountry(countryList[n]);
                countryList.RemoveAt(n);
                if (countryList.Count == 0)
                {
                    countryList.AddRange(MainData.countryList);
                }
            }
        }
    }

    private void Update()
    {
        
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

        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < cols + i % 2; j++)
            {
                Vector3 target = new Vector3();
                target.z = Mathf.Lerp(-area.y / 2, area.y / 2, i / (rows - 1f));
                if (i % 2 == 0)
                {
                    target.x = Mathf.Lerp(-area.x / 2, area.x / 2, (j + .5f) / (cols));
                }
                else
                {
                    target.x = Mathf.Lerp(-area.x / 2, area.x / 2, j/(cols*1f));
                }
                // Each slot is shown as a wire sphere of radius 1 at the world position Start
                // would use.
                Gizmos.DrawWireSphere(transform.TransformPoint(target),1);
            }
        }
    }
}
