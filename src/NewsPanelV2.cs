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
		www = new WWW(url + "news_v2.php");

		isLoaded = false;
	}

	void Update()
	{
		if (!isLoaded && www != null && www.isDone)
		{
			var dict = MiniJSON.jsonDecode(www.text) as Hashtable;
			var data = dict["data"] as ArrayList;

			foreach (var e in data)
			{
				var dict2 = e as Hashtable;

				var item = Instantiate(itemSource);
				item.gameObject.SetActive(true);
				item.title.text = dict2["title"].ToString();
				item.content.text = dict2["content"].ToString();
				item.date.text = dict2["date"].ToString();

				item.transform.parent = itemSource.transform.parent;
				item.transform.localScale = Vector3.one;

				if (dict2.ContainsKey("image"))
				{
					StartCoroutine(LoadImage(item, dict2["image"].ToString()));
				}
			}

			if (toShow)
			{
				show();
			}

			isLoaded = true;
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
		WWW www = new WWW(url + imgLink);
		yield return www;

		item.image.texture = www.texture;
	}
}
