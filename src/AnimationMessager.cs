/*
 * Passes the string given to trigger on to every listener of onTriggered, a serializable
 * UnityEvent that can be wired up in the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

public class AnimationMessager : MonoBehaviour
{
    public MessageEvent onTriggered;
    [System.Serializable]
    public class MessageEvent : UnityEvent<string>{}
    public void trigger(string message){
        onTriggered.Invoke(message);
    }
}
