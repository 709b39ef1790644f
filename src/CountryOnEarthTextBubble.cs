/*
 * Shows a left-side speech bubble with either a country's flag ball or a single portrait texture.
 * After Update has counted duration seconds, the bubble fades out over half a second and then
 * destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
 
public class CountryOnEarthTextBubble : MonoBehaviour {
    public float duration = 2;
    public GameObject leftRoot;
    public GameObject rightRoot;
    public Text leftText;
    public Text rightText;
    public CountryProfile leftProfile;
    public CountryProfile rightProfile;
    public CanvasGroup canvasGroup;
    /// <summary>
    /// Counts up from zero and is never reset, so a later speak call does not extend the bubble's
    /// life.
    /// </summary>
    float timer;

    [System.Serializable]
    public class CountryProfile
    {
        public GameObject ball;
        public GameObject line;
        public RawImage flag;
        public RawImage uniqueProfile;
    }

    public void speak(CountryBall ball, string message)
    {
        gameObject.SetActive(true);
        leftRoot.SetActive(true);
        rightRoot.SetActive(false);
        CountryData country = ball.getCountry();
        // A country with its own profile texture shows that image alone. Otherwise its flag is
        // shown on the ball, together with the line.
        if (country.uniqueProfile)
        {
            leftProfile.uniqueProfile.gameObject.SetActive(true);
            leftProfile.uniqueProfile.texture = country.uniqueProfile;
            leftProfile.ball.SetActive(false);
            leftProfile.line.SetActive(false);
        }
        else
        {
            leftProfile.uniqueProfile.gameObject.SetActive(false);
            leftProfile.flag.texture = country.getTexture();
            leftProfile.ball.SetActive(true);
            leftProfile.line.SetActive(true);
        }
        leftText.text = message;
    }

    /// <summary>
    /// Puts any texture in the portrait slot, laid out the same way as a country with a unique
    /// profile.
    /// </summary>
    public void speak(Texture texture, string message)
    {
        gameObject.SetActive(true);
        leftRoot.SetActive(true);
        rightRoot.SetActive(false);
        leftProfile.uniqueProfile.gameObject.SetActive(true);
        leftProfile.uniqueProfile.texture = texture;
        leftProfile.ball.SetActive(false);
        leftProfile.line.SetActive(false);
        leftText.text = message;
    }

    void Update()
    {
        timer += Time.deltaTime;
        if (timer > duration)
        {
            // Kept in a local so that the completion callback does not reach the object through
            // this component, which is destroyed on the next line.
            GameObject gObj = gameObject;
            DOTween.To(() => {
                return canvasGroup.alpha;
            }, (float value)=> {
                canvasGroup.alpha = value;
            }, 0, 0.5f).OnComplete(() =>
            {
                Destroy(gObj);
            });
            // Removing the component stops Update, so the fade starts only once.
            Destroy(this);
        }
    }
}
