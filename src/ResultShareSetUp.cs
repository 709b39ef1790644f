/*
 * Renders a shareable result image. A dedicated camera draws the avatar and score into its target
 * texture. That texture is then overdrawn with a material pass and copied into a Texture2D, which
 * is passed to a callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
 
public class ResultShareSetUp : MonoBehaviour {
 
    public CountryBallBase avatar;
    public Text text;
    public Camera camera;
    public Canvas canvas;
    public Texture2D white;
    public Material alphaErase;
    public LayerMask layer;

    // Use this for initialization
    void Start () {
        camera.gameObject.SetActive(false);
        foreach (var t in GetComponentsInChildren<Transform>())
        {
            if (t.gameObject != gameObject)
            {
                t.gameObject.layer = gameObject.layer;
            }
        }
    }

    public void Render (int score, Action<Texture2D> feedback) {
        StartCoroutine(doRender(score, feedback));
    }

    IEnumerator doRender(int score, Action<Texture2D> feedback)
    {
        text.text = score.ToString();
        camera.gameObject.SetActive(true);
        avatar.setCountry(MainData.avatarCountry);
        
        if (MainData.avatarDecoration)
        {
            avatar.setObject(MainData.avatarDecoration);
        }

        // The canvas is rebuilt and two frames pass so the camera draws the new text and avatar
        // before it is switched off.
        Canvas.ForceUpdateCanvases();
        yield return null;
        yield return null;
        camera.gameObject.SetActive(false);
        RenderTexture renderTex = camera.targetTexture;
        RenderTexture.active = renderTex;
        GL.PushMatrix();
        GL.LoadOrtho();
        // LoadOrtho maps 0..1 onto the whole target, so this draws the alphaErase material over
        // the full render texture.
        Graphics.DrawTexture(new Rect(0, 0, 1, 1), white, alphaErase);
        GL.PopMatrix();
        Texture2D texture = new Texture2D(camera.targetTexture.width, camera.targetTexture.height);
        // ReadPixels copies from RenderTexture.active, which is set to the camera's target above.
        texture.ReadPixels(new Rect(0, 0, camera.targetTexture.width, camera.targetTexture.height), 0, 0);
        texture.Apply();
        RenderTexture.active = null;
        feedback.Invoke(texture);
        yield return null;
        // The texture lasts only one frame after the callback, so the callback must use or copy it
        // at once.
        Destroy(texture);
    }
}
