/*
 * Hands an audio clip to MusicSoundController.playSound, so that an animation event on this object
 * can play a sound.
 */
using UnityEngine;

public class AnimationAudio : MonoBehaviour
{
    public void playAudio(AudioClip clip)
    {
        MusicSoundController.playSound(clip);
    }    
}
