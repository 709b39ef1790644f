/*
 * Clicking any child Button present at Start plays the assigned clip at full volume.
 */
using UnityEngine;
using UnityEngine.UI;
 
public class AddButtonSound : MonoBehaviour {
    public AudioClip sound;
    void Start()
    {
        foreach (Button b in GetComponentsInChildren<Button>())
        {
            b.onClick.AddListener(onTap);
        }
    }
 
    void onTap()
    {
        MusicSoundController.playSound(sound, 1f);
    }

}
