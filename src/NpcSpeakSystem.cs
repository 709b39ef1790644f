using UnityEngine;

/// <summary>
/// Shows the lines of balls and bosses in bubbles cloned from bubbleSource under this object; each
/// bubble fades by itself.
/// </summary>
public class NpcSpeakSystem : MonoBehaviour
{
    public CountryOnEarthTextBubble bubbleSource;

    public void talk(Texture icon, string text)
    {
        createBubble().speak(icon, text);
    }

    /// <summary>
    /// A random line of the crisis text pack's key list, said by the ball; nothing when the list is
    /// empty.
    /// </summary>
    public void talk(CountryBall ball, CrisisData data, string key)
    {
        var textList = TextManager.GetList(data.name, key);
        if (textList.Count > 0)
        {
            createBubble().speak(ball, textList[Random.Range(0, textList.Count)]);
        }
    }

    public void countrySpeak(Texture profile, string text)
    {
        createBubble().speak(profile, text);
    }

    CountryOnEarthTextBubble createBubble()
    {
        var bubble = Instantiate(bubbleSource);
        bubble.transform.SetParent(transform);
        bubble.transform.localScale = Vector3.one;
        return bubble;
    }
}
