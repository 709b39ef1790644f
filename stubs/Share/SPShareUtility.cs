// Stand-in for the native share plugin (SPShareUtility), not the plugin itself: a plain stand-in
// that lets the game's code run; it logs the share.
using UnityEngine;

public static class SPShareUtility
{
    public static void ShareMedia(string caption, string hashtag, Texture2D image)
    {
        Debug.Log("Share: " + caption + " " + hashtag + " (image " + image.width + "x" + image.height + ")");
    }
}
