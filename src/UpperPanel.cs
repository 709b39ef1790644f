using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Header of a game scene: two country balls, the score and the happiness bar. The modes write the
/// score and the bar.
/// </summary>
public class UpperPanel : MonoBehaviour
{
    public UpperPanelCountryBall leftBall, rightBall;
    public Text score;
    public WallBar happinessBar;

    protected virtual void Start()
    {
        // The ball marked as the player wears the avatar's country and decoration.
        foreach (var ball in new UpperPanelCountryBall[] { leftBall, rightBall })
        {
            if (ball.isPlayer)
            {
                ball.setCountry(MainData.avatarCountry);
                if (MainData.avatarDecoration) ball.setObject(MainData.avatarDecoration);
            }
        }
    }
}
