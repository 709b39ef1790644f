/*
 * Downloads a JSON news list at Awake and polls it in Update until the request finishes. Each
 * entry in "data" becomes a clone of itemSource with its text filled in and its image loaded
 * separately. tryShow shows the canvas at once if the list is loaded, or flags toShow so Update
 * shows it after loading; onCloseTap hides it and clears that flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using XUPorterJSON;

public class NewsPanelV2 : MonoBehaviour
{
	public bool isLoaded { get; private set; }
	public bool isShowing { get; private set; }
	public bool toShow { get; private set; }

	public NewsPanelV2Item itemSource;

	public string url;
	private WWW www;

	public Canvas canvas;

	public string testURL = "http://203.0.113.10/polandballnsfw/";

	void Awake()
	{
		// init
		itemSource.gameObject.SetActive(false);
		canvas.gameObject.SetActive(false);

		init();
	}

	public void init()
	{
		// Starts the request at once; Update checks isDone every frame until it completes.
		www = new WWW(url + "news_v2.php");

		isLoaded = false;
	}

	void Update()
	{
		if (!isLoaded && www != null && www.isDone)
		{
			// Set first, so a failed request or a bad entry is read once and not every frame.
			isLoaded = true;
			var dict = MiniJSON.jsonDecode(www.text) as Hashtable;
			// A failed decode or a missing "data" array leaves data null, and the empty list that
			// replaces it adds no items.
			var data = dict != null ? dict["data"] as ArrayList : null;

			foreach (var e in data ?? new ArrayList())
			{
				var dict2 = e as Hashtable;

				var item = Instantiate(itemSource);
				item.gameObject.SetActive(true);
				item.title.text = dict2["title"].ToString();
				item.content.text = dict2["content"].ToString();
				item.date.text = dict2["date"].ToString();

				// Sharing the template's parent puts every item in the same layout as the
				// template.
				item.transform.parent = itemSource.transform.parent;
				item.transform.localScale = Vector3.one;

				if (dict2.ContainsKey("image"))
				{
					// Image paths are relative to url, and each image downloads in its own
					// coroutine.
					StartCoroutine(LoadImage(item, dict2["image"].ToString()));
				}
			}

			if (toShow)
			{
				show();
			}
		}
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
	
	void show()
	{
		canvas.gameObject.SetActive(true);
		isShowing = true;
	}

	public void onCloseTap()
	{
		isShowing = false;
		canvas.gameObject.SetActive(false);

		toShow = false;
	}

	IEnumerator LoadImage(NewsPanelV2Item item, string imgLink)
	{
		using (WWW www = new WWW(url + imgLink))
		{
			yield return www;

			item.image.texture = www.texture;
		}
	}
}
