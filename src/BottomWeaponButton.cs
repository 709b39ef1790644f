/*
 * A weapon button that follows its PlayerWeapon every frame. A dark overlay shrinks as the
 * weapon's progress fills, and the icon drops while the weapon is active. Clicking switches the
 * game to that weapon unless the weapon is passive.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
 
public class BottomWeaponButton : Button
{
    public PlayerWeapon target;
    public Image image1;
    public Image buttonBase;
    public Image buttonDark;
    public Sprite spriteOff;
    public Sprite spriteOn;
    public Sprite spritePassive;
    public AudioClip clickSound;
    private Vector3 imagePos;

    // Use this for initialization
    void OnEnable () {
        // Cached on enable so that Update applies the pressed offset to the rest position each
        // frame instead of adding to it.
        imagePos = image1.transform.localPosition;
        image1.sprite = target.icon;
    }

    // Update is called once per frame
    void Update () {
        float progress = target.getProgress();
        if (progress >= 1)
        {
            buttonDark.enabled = false;
        }
        else
        {
            buttonDark.enabled = true;
            // The overlay covers the part not yet ready: progress 0.25 leaves it 0.75 filled.
            buttonDark.fillAmount = 1 - progress;
        }
        image1.transform.localPosition = imagePos + new Vector3(0, target.isActiviated() ? -5 : 0);
        // A passive weapon shows the passive sprite whether or not it is activated.
        if (target.isPassive())
        {
            buttonDark.sprite = buttonBase.sprite = spritePassive;
        }
        else
        {
            buttonDark.sprite = buttonBase.sprite = target.isActiviated() ? spriteOn : spriteOff;
        }
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (this.IsInteractable() == false)
        {
            return;
        }
        MusicSoundController.playSound(clickSound, 1f);
        // Passive weapons still play the click sound but are not switched to.
        if (!target.isPassive())
        {
            GameController.instance.switchWeapon(target);
        }
    }
}
