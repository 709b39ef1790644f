/*
 * Holds the UI fields that NewsPanelV2 fills for one news entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewsPanelV2Item : MonoBehaviour
{
	public RawImage image;
	public Text title;
	public Text content;
	public Text date;
}
