/*
 * Hides its canvas on wake, and tryShow only records a pending show request while nothing is
 * loaded; init, show and onCloseTap do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewsPanel : MonoBehaviour
{
	public bool isLoaded { get; private set; }
	public bool toShow { get; private set; }

	public string url;
	public bool isShowing { get; private set; }

	public RectTransform rectRef;
	public Canvas canvas;

	public string testURL = "http://203.0.113.10/polandballnsfw/news.php";

	void Awake()
	{
		canvas.gameObject.SetActive(false);
	}

	public void tryShow()
	{
		if (isLoaded)
		{
			show();
		}
		else
		{
			toShow = true;
		}
	}

	public void init()
	{
	}

	void show()
	{
	}
	
	public void onCloseTap()
	{
	}
}
