using UnityEngine;

/// <summary>
/// Pause overlay: GameController.onPauseTap shows it (and asks for the banner); time stands while
/// it is shown.
/// </summary>
public class PausePanel : MonoBehaviour
{
    void OnEnable()
    {
        Time.timeScale = 0;
    }

    public void onResumeTap()
    {
        Time.timeScale = 1;
        gameObject.SetActive(false);
        GameController.instance.onResumeTap();
    }
}
