/*
 * Only exposes one UI Text field and has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverScreen : MonoBehaviour
{
    public Text message;
}
