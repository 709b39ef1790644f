using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The top speech bubble. A line stays for its duration, defaultDuration when none is given, or
/// until the next line when the duration is negative.
/// </summary>
public class UpperPanelTextBubble : MonoBehaviour
{
    public Text text;
    public float defaultDuration = 4f;
    private float timer;

    public void showText(string text, bool english = false, float duration = 0)
    {
        this.text.text = text;
        timer = duration > 0 ? duration : duration < 0 ? float.PositiveInfinity : defaultDuration;
        gameObject.SetActive(true);
    }

    public bool isShowingText()
    {
        return timer > 0;
    }

    void Update()
    {
        timer -= Time.deltaTime;
        if (timer <= 0)
        {
            gameObject.SetActive(false);
        }
    }
}
