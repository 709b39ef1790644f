/*
 * Top HUD for the emu game mode. Each late frame it shows the score, one health bar per farm area,
 * and a cross for each innocent kill.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
 
public class EmuUpperPanel : UpperPanel {
    [System.Serializable]
    public class WheatBar
    {
        public RectTransform barFront;
        public Image icon;
    }

    public WheatBar[] wheatBars;
    public Graphic[] crosses;
    public CountryData australia;
    EmuGameController main;

    protected override void Start()
    {
        base.Start();
        main = GameController.instance as EmuGameController;
        leftBall.setCountry(australia);
    }

    void LateUpdate()
    {
        // The "000000" format pads the score to six digits, so 42 shows as 000042.
        score.text = main.score.ToString("000000");
        for (int i=0;i<wheatBars.Length;i++)
        {
            var bar = wheatBars[i];
            // A bar with no matching farm area is left unchanged.
            if (FarmArea.list.Count <= i)
            {
                continue;
            }
            float progress = FarmArea.list[i].hp;
            // hp is used directly as the x scale, so 0.5 draws a half-length bar; at 0 or below
            // the icon turns black.
            bar.barFront.transform.localScale = new Vector3(progress, 1, 1);
            if (progress <= 0)
            {
                bar.icon.color = Color.black;
            }
        }
        for (int i=0;i<crosses.Length;i++)
        {
            // For example, an innocentKill of 2 shows only crosses 0 and 1.
            crosses[i].enabled = (i < main.innocentKill);
        }
    }

}
