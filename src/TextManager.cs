/*
 * Static store of text packs: two global packs plus one pack per weapon and crisis, keyed by name,
 * with list lookups that fall back to an empty list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using UnityEngine.UI;

public class TextManager {

    static Dictionary<string, TextPack> dict = new Dictionary<string, TextPack>();

    public static TextPack general;
    public static TextPack endings;

    public static void init() {
        // Drains the enumerator in one call, so everything loads at once instead of over several
        // frames.
        IEnumerator init = initProcess();
        while (init.MoveNext()) {

        }
    }

    public static IEnumerator initProcess() {
        general = TextPack.LoadFromStreamingFolder("general.txt");
        // Yields between loads so a coroutine caller can spread them over frames.
        yield return null;
        endings = TextPack.LoadFromStreamingFolder("endings.txt");
        yield return null;
        // Dictionary.Add throws if a weapon and a crisis share a name.
        dict.Clear();
        foreach (var data in MainData.weaponList) {
            dict.Add(data.name, TextPack.LoadFromStreamingFolder("weapon/" + data.name + ".txt"));
        }
        foreach (CrisisData data in Resources.LoadAll<CrisisData>("crisis"))
        {
            dict.Add(data.name, TextPack.LoadFromStreamingFolder("crisis/" + data.name + ".txt"));
        }
        Debug.Log("init done");
    }


    public static List<string> GetList(string packName, string key)
    {
        if (dict.ContainsKey(packName))
        {
            List<string> list = dict[packName].GetList(key);
            if (list != null)
            {
                return list;
            }
        }
        // Returns an empty list rather than null when the pack or key is missing.
        return new List<string>();
    }

    public static List<string> GetList(string packName, string key, string key2)
    {
        // Joins the keys, so ("pack", "a", "b") looks up key "ab".
        return GetList(packName, key + key2);
    }

    public static bool CheckListExist(string packName) {
        return dict.ContainsKey(packName);
    }

}
