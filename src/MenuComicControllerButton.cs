/*
 * Holds the parts of one extras-list entry; button is looked up afresh on each access.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuComicControllerButton : MonoBehaviour
{
    public Button button { get { return GetComponent<Button>(); } }
    public Image icon;
    public Text text;

    public GameObject lockIcon;

}
