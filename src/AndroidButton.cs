/*
 * Lets hardware keys press this object's Button. Escape, which Android sends for back, and Menu
 * each invoke onClick when their flag is set.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class AndroidButton : MonoBehaviour {
    public bool backButton;
    public bool menuButton;
	void Update () {
        if (Input.GetKeyDown(KeyCode.Escape) && backButton)
        {
            GetComponent<Button>().onClick.Invoke();
        }
        if (Input.GetKeyDown(KeyCode.Menu) && menuButton)
        {
            GetComponent<Button>().onClick.Invoke();
        }
    }
}
