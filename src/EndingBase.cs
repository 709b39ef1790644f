/*
 * Base for ending sequences: startAnimation keeps the game-over controller for subclasses and
 * shows the ending, and setAvatar dresses a ball as the player's avatar.
 */
using UnityEngine;

public class EndingBase : MonoBehaviour {
    /// <summary>スクリプトのキー</summary>
    public string scriptKey;
    protected string[] script;
    protected GameOverController controller;
    /// <summary>
    /// アニメーション開始
    /// </summary>
    public virtual void startAnimation(GameOverController controller) {
        this.controller = controller;
        gameObject.SetActive(true);
    }
    /// <summary>
    /// 引数のballのマテリアルを変更
    /// </summary>
    /// <param name="ball"></param>
    public void setAvatar(CountryBallBase ball) {
        //国情報
        ball.setCountry(MainData.avatarCountry);
        //ステッカー
        if (MainData.avatarDecoration) {
            // The decoration is applied only when one is set.
            ball.setObject(MainData.avatarDecoration);
        }
    }
}
