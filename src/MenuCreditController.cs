/*
 * Credits screen with link buttons, a decorated country ball and a hidden switch. The hongkong
 * ball shows the beer decoration once that product is bought, checked in Start and again on each
 * purchase event, and takes the britishHongKong country on one fixed calendar day. Tapping the
 * computer more than 20 times in one visit flips MainData.developMode and flashes a message that
 * fades out.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;

/*
 * CLASS CONTROLLER: Credit
 */
public class MenuCreditController : MonoBehaviour
{
    public CountryBallBase hongkong;

    public CountryData britishHongKong;

    public ObjectData beer;

    public string websiteURL;
    public string twitterURL;
    public string facebookURL;

    public Animation computer;

    int tapCount;

    public CanvasGroup messageCanvas;
    public string messageUnlock;
    public string messageRelock;

    void OnEnable()
    {
        MainEventListener.AddEvent("purchase", onPurchased);
    }

    void OnDisable()
    {
        MainEventListener.RemoveEvent("purchase", onPurchased);
    }

    void onPurchased()
    {
        if (Purchaser.checkIfPurchased(Purchaser.ProductBeer))
        {
            hongkong.setObject(beer);
        }
    }

    public void Start()
    {
        DateTime date = DateTime.Now;
        // Checked once in Start against the local clock.
        if (date.Month == 7 && date.Day == 1)
        {
            hongkong.setCountry(britishHongKong);
        }

        if (Purchaser.checkIfPurchased(Purchaser.ProductBeer))
        {
            hongkong.setObject(beer);
        }

        messageCanvas.gameObject.SetActive(false);
    }

    public void onTapIn()
    {
        tapCount = 0;
    }

    public void onWebsiteTap()
    {
        UnityEngine.Application.OpenURL(websiteURL);
    }

    public void onTwitterTap()
    {
        UnityEngine.Application.OpenURL(twitterURL);
    }

    public void onFacebookTap()
    {
        UnityEngine.Application.OpenURL(facebookURL);
    }

    public void onSecretTap()
    {
        // Each tap restarts the computer animation from the beginning at 1.5x speed.
        computer[computer.clip.name].speed = 1.5f;
        computer[computer.clip.name].time = 0;
        computer.Play();

        tapCount++;
        // Fires on the 21st tap; tapCount resets in onTapIn and after each flip, so it takes
        // another 21 taps to flip back.
        if (tapCount > 20)
        {
            if (MainData.developMode)
            {
                MainData.developMode = false;
                // Passing true finds the Text even while the canvas is inactive.
                messageCanvas.GetComponentInChildren<Text>(true).text = messageRelock;
            }
            else
            {
                MainData.developMode = true;
                messageCanvas.GetComponentInChildren<Text>(true).text = messageUnlock;
            }

            tapCount = 0;

            messageCanvas.gameObject.SetActive(true);
            messageCanvas.alpha = 1;
            // The alpha holds at 1 for 2 seconds, tweens to 0 over the next 2, and then the canvas
            // is deactivated.
            DOTween.To(() => messageCanvas.alpha, (float pNewValue) => messageCanvas.alpha = pNewValue, 0, 2).SetDelay(2).OnComplete(() =>
            {
                messageCanvas.gameObject.SetActive(false);
            });
        }
    }
}
