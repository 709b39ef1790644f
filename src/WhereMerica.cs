/*
 * Builds a crowded field of total country balls with one america ball hidden among them, renders
 * it to a 2048 by 2048 texture, and writes the result to a PNG file. Start scatters random points,
 * spreads apart any that are closer than radius over 30 frames, and spawns a ball at each point.
 * Only the ball at usIndex gets america and waldoHat; the others get random countries and may get
 * hats. After three seconds, iconLayer is blitted over the render, read back and saved.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WhereMerica : MonoBehaviour
{
    private RenderTexture texture;
    public Camera cam;
    public CountryBallBackground countrySource;
    public CountryData america;
    public ObjectData waldoHat;
    public RawImage testDisplay;
    public int total = 1000;
    public int perFrame = 1000;
    public Vector2 area = new Vector2(5, 5);
    public float radius = 12;
    public List<CountryData> randomCountrys;
    public Texture2D iconLayer;
    public Shader alphaShader;
    public ObjectData specialHat;
    List<Vector3> pointList = new List<Vector3>();
    private IEnumerator Start()
    {
        // generate index with area
        for (int i = 0; i < total; i++)
        {
            // Points lie in the local XZ plane at y = 0.
            Vector3 target = new Vector3();

            target.x = Mathf.Lerp(-area.x / 2, area.x / 2, Random.value);
            target.z = Mathf.Lerp(-area.y / 2, area.y / 2, Random.value);
            pointList.Add(target);
        }

        // arrange position
        for (int i = 0; i < 30; i++)
        {
            // Every pair closer than radius is pushed apart by 20% of its offset at each end, so a
            // gap of 5 becomes 7. The points are not clamped, so they can drift past area. Each
            // pass checks total*(total-1)/2 pairs, about 500,000 for total = 1000.
            for (int a = 0; a < total; a++)
            {
                for (int b = a + 1; b < total; b++)
                {
                    var dir = pointList[a] - pointList[b];
                    if (dir.magnitude < radius)
                    {
                        pointList[a] += dir * .2f;
                        pointList[b] -= dir * .2f;
                    }
                }
            }
            // One relaxation pass runs per frame, which spreads the cost over 30 frames.
            yield return null;
        }

        // The camera now renders into this texture, and testDisplay shows it.
        texture = new RenderTexture(2048, 2048, 8);
        cam.targetTexture = texture;
        testDisplay.texture = texture;
        List<CountryBallBackground> countrys = new List<CountryBallBackground>();
        List<CountryData> countryList = new List<CountryData>();
        List<CountryData> countryList2 = new List<CountryData>();

        // randomCountrys, when it is not empty, replaces the main list for the more common pick.
        if (randomCountrys.Count > 0)
        {
            countryList.AddRange(randomCountrys);
        }
        else
        {
            countryList.AddRange(MainData.countryList);
        }
        countryList2.AddRange(MainData.countryList);
        // america is removed from both pools, so only the ball at usIndex can show it.
        countryList.Remove(america);
        countryList2.Remove(america);
        yield return null;
        // Random.Range on ints excludes the upper bound, so usIndex always names one of the total
        // balls.
        int usIndex = Random.Range(0, total);
        for (int i = 0; i < total; i++)
        {
            var t = pointList[i];

            var g = Instantiate(countrySource);
            g.transform.position = transform.TransformPoint(t);
            g.transform.localEulerAngles = new Vector3(0, Random.Range(-20f, 20f), 0);
            g.transform.SetParent(transform);
            if (usIndex == i)
            {
                g.setCountry(america);
                g.setObject(waldoHat);
                g.gameObject.name = "usa";
            }
            else
            {
                CountryData target;
                // About 80% of balls draw from countryList and 20% from the full main list.
                if (Random.value < .8f)
                {
                    target = countryList[Random.Range(0, countryList.Count)];
                }
                else
                {
                    target = countryList2[Random.Range(0, countryList2.Count)];
                }

                g.setCountry(target);
                if(specialHat){
                    g.setObject(specialHat);
                }
                // Each of these extra calls happens independently, with a 28% chance.
                if (Random.value >= 0.72f)
                {
                    g.setObject(MainData.decorationList[Random.Range(0, MainData.decorationList.Count)]);
                }

                if (Random.value >= 0.72f)
                {
                    g.setObject(MainData.equipmentList[Random.Range(0, MainData.equipmentList.Count)]);
                }
            }
                
                
            countrys.Add(g);

        }

        // Waits three seconds before capturing the render.
        yield return new WaitForSeconds(3);

        Texture2D tex = new Texture2D(2048, 2048);

        RenderTexture.active = texture;
        // Renders iconLayer over the camera image through alphaShader. With texture active,
        // ReadPixels copies the combined result into tex.
        Graphics.Blit(iconLayer, texture, new Material(alphaShader));
        tex.ReadPixels(new Rect(0, 0, 2048, 2048), 0, 0);
        tex.Apply();
        RenderTexture.active = null; //added to avoid errors 
        // The relative path puts the PNG in the process's current working directory, and any
        // earlier file there is overwritten.
        System.IO.File.WriteAllBytes("./whereMerica.png", tex.EncodeToPNG());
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

        // pointList is filled only when Start runs, so these cubes appear only in play mode.
        foreach (var e in pointList)
        {
            Gizmos.DrawWireCube(e, Vector3.one);
        }
    }
}
