/*
 * Clones a template button once per weapon, places the clones beside the template, and sets their
 * interactivity as a group.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
 
public class BottomWeaponPanel : MonoBehaviour {
    public BottomWeaponButton sourceButton;
    List<BottomWeaponButton> buttons = new List<BottomWeaponButton>();
    public void setWeapons(PlayerWeapon[] weapons)
    {
        for (int i=0;i<weapons.Length;i++)
        {
            var b = Instantiate<BottomWeaponButton>(sourceButton);
            b.target = weapons[i];
            // Scale is reset afterwards because SetParent keeps world scale by default.
            b.transform.SetParent(sourceButton.transform.parent);
            b.transform.localScale = Vector3.one;
            b.gameObject.SetActive(true);
            // Each call adds to the list, so clones from earlier calls remain.
            buttons.Add(b);
        }
    }

    public void setEnable(bool value)
    {
        foreach (var b in buttons)
        {
            b.interactable = value;
        }
    }

    public List<BottomWeaponButton> getButtonList()
    {
        return buttons;
    }
}
