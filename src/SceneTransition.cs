/*
 * Loads a scene behind a full-screen effect. The static entry starts the load with activation held
 * back and spawns this persistent prefab. Its coroutine plays rings for ringLifespan, lets the new
 * scene activate and unloads the old one, then destroys the object once the last ring has left.
 * Update draws the rings into a 512 by 32 texture, and all timing uses unscaled time, so the
 * effect also runs while the game is paused.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
 
public class SceneTransition : MonoBehaviour
{
 
    public float ringLifespan = 1f;
    public int ringNumber = 4;
    public RenderTexture colorTexture;
    public RawImage colorBackground;
    public Material colorMaterial;
    public Texture2D white;
    List<Pass> passList;
    float timer;
    float loadingTime;
    public Color[] colorList;
    int colorIndex;
    AsyncOperation loading;
    bool ringSpawning;
    bool loadDone;
    public Transform bomb;
    public GameObject text;
 
    void OnEnable()
    {
        colorTexture = new RenderTexture(512, 32, 0);
        RenderTexture.active = colorTexture;
        GL.Clear(true, true, Color.clear);
        RenderTexture.active = null;
        // Copied so that per-ring colour changes leave the shared material asset unchanged.
        colorMaterial = new Material(colorMaterial);
        colorBackground.texture = colorTexture;
        passList = new List<Pass>();
        // Kept across the scene switch so it can cover the switch.
        DontDestroyOnLoad(gameObject);
        bomb.localScale = Vector3.zero;
        bomb.transform.DOScale(1,1).SetUpdate(true);
    }

 
    public static void LoadSceneWithTransition(string scene)
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync(scene);
        // Held back so the new scene does not appear before the rings have played.
        operation.allowSceneActivation = false;
        SceneTransition transition = Instantiate<SceneTransition>(Resources.Load<SceneTransition>("Prefabs/Transition"));
        transition.SetLoading(operation);
    }

    IEnumerator loadProcess()
    {
        Scene current = SceneManager.GetActiveScene();
        // This local timer shadows the field that Update uses for spawning rings.
        ringSpawning = true;
        float timer = ringLifespan;
        while (timer > 0)
        {
            yield return null;
            timer -= Time.unscaledDeltaTime;
        }
        loading.allowSceneActivation = true;
        SceneManager.UnloadSceneAsync(current);
        while (!loading.isDone)
        {
            yield return null;
        }
        yield return null;
        Resources.UnloadUnusedAssets();
        ringSpawning = false;
        text.SetActive(false);
        bomb.transform.DOScale(0,1).SetUpdate(true);
        // Waits until every ring has swept off before destroying the object.
        while (passList.Count > 0)
        {
            yield return null;
        }
        Destroy(gameObject);
    }
    public void SetLoading(AsyncOperation loading)
    {
        this.loading = loading;
        StartCoroutine("loadProcess");
    }

    void Update()
    {
        float deltaTime = Time.unscaledDeltaTime;
        // With the defaults of 1 and 4, a ring starts every 0.2 s.
        float interval = ringLifespan / (ringNumber + 1);
        colorIndex = (colorIndex + 1) % colorList.Length;
        if (ringSpawning)
        {
            timer += deltaTime;
            while (timer > interval)
            {
                timer -= interval;
                passList.Add(new Pass()
                {
                    color = colorList[colorIndex],
                    life = timer / ringLifespan
                });
                colorIndex = (colorIndex+1) % colorList.Length;
            }
        }
        RenderTexture.active = colorTexture;
        GL.Clear(true, true, Color.clear);
        GL.PushMatrix();
        GL.LoadPixelMatrix(0, 512, 0, 32);
        // The defaults give 128 px. A ring's x runs from -128 at life 0 to 512 at life 1, so it
        // enters and leaves fully off the texture.
        float ringSize = 512 * ringLifespan / (ringNumber);
        for (int i=0;i<passList.Count;i++)
        {
            var pass = passList[i];
            // Pass is a class, so this change stays in the list.
            pass.life += 1f / ringLifespan * deltaTime;
            if (pass.life>1)
            {
                passList.RemoveAt(i);
                // Steps back so the pass that moved into this slot is not skipped.
                i--;
            }
            else
            {
                colorMaterial.color = pass.color;
                Graphics.DrawTexture(new Rect(pass.life * (512 + ringSize) - ringSize, 0, ringSize, 32), white, colorMaterial);
            }

        }
        GL.PopMatrix();
        RenderTexture.active = null;
    }
    void OnDisable()
    {
        colorTexture.Release();
        Destroy(colorTexture);
    }

    private class Pass
    {
        public float life;
        public Color color;
    }
}
