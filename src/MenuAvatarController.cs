/*
 * Lets the player pick an avatar country and decoration from a paged grid of buttons, and plays a
 * short haircut animation before the pick appears on the preview. onSearchChange filters the
 * country or decoration lists into dataList, and updateTable lays that list out one page at a time
 * on buttons that are created once and then reused. A button click only writes MainData. Update
 * notices that MainData differs from currentCountry or currentDecoration, eases unitedNations
 * toward the haircut pose and starts doHaircut, which applies the pick to the preview avatar.
 * onTapOut copies the saved pick to every avatar in main and saves it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System;

/*
 * CONTROLLER CLASS: Avatar selection
 */
public class MenuAvatarController : MonoBehaviour
{
    public MainMenuController main;
    public CountryBallBackground unitedNations;
    public CountryBallBackground avatar;
    public Transform chair;
    /// <summary>
    /// Captured in Start; onTapIn resets the chair to it, and Update turns the chair back toward it
    /// while a new pick is pending.
    /// </summary>
    Quaternion chairOriRotation;
    public Text countrLabel;
    public InputField searchField;
    public Toggle lockToggle;
    public MenuAvatarControllerProfile buttonSource;
    public RectTransform buttonsPanel;
    [HideInInspector]
    public List<MenuAvatarControllerProfile> buttons = new List<MenuAvatarControllerProfile>();
    /// <summary>
    /// Filtered entries for the current mode and search text; in decoration mode its first entry is
    /// null, standing for no decoration.
    /// </summary>
    List<UnityEngine.Object> dataList;

    /// <summary>
    /// Local pose of unitedNations at haircutTimer 0, read in Start; haircutPoint and
    /// haircutRotation give the pose at 1.
    /// </summary>
    Vector3 haircutOriPoint;
    public Vector3 haircutPoint;
    Vector3 haircutOriRotation;
    public Vector3 haircutRotation;

    public ParticleSystem haircutEffect;

    /// <summary>
    /// margin and space only decide how many buttons fit per row and column; the positions come
    /// from dividing the panel evenly.
    /// </summary>
    public float margin = 18;
    public float space = 10;

    /// <summary>
    /// Zero-based page; each page shows Xcount * Ycount entries of dataList.
    /// </summary>
    int page;

    /// <summary>
    /// Pick currently shown on the preview avatar; it differs from MainData while a haircut is
    /// pending.
    /// </summary>
    CountryData currentCountry;
    ObjectData currentDecoration;

    /// <summary>
    /// Haircut progress from 0 to 1, also used as the blend factor for the unitedNations pose.
    /// </summary>
    public float haircutTimer;

    public AnimationClip haircutAnimation;
    public AudioClip haircutSource;

    public Mesh defaultBallModel;

    /// <summary>
    /// When set, every country and decoration button gets a click listener and no lock icon.
    /// </summary>
    public bool unlockedAll;

    public Sprite modeCountryIcon;
    public Sprite modeDecortionIcon;
    public Image modeButtonIcon;

    public Texture2D nullIcon;

    void OnEnable()
    {
        // Subscribed only while enabled; a purchase redraws the grid so lock icons and listeners
        // follow the new ownership.
        MainEventListener.AddEvent("purchase", onPurchased);
    }

    void OnDisable()
    {
        MainEventListener.RemoveEvent("purchase", onPurchased);
    }

    void onPurchased()
    {
        updateTable();
    }

    public void Start()
    {
        chairOriRotation = chair.rotation;
        // Empty text matches every entry, so this fills the grid with the whole list for the
        // current mode.
        onSearchChange(string.Empty);

        haircutOriPoint = unitedNations.transform.localPosition;
        haircutOriRotation = unitedNations.transform.localEulerAngles;

        // Syncing with MainData keeps Update from treating the saved pick as a new one and playing
        // a haircut.
        currentCountry = MainData.avatarCountry;
        currentDecoration = MainData.avatarDecoration;
    }

    public void onTapIn()
    {
        page = 0;

        mode = Mode.Country;

        // Same sync as in Start, so reopening the screen does not trigger a haircut.
        currentCountry = MainData.avatarCountry;
        currentDecoration = MainData.avatarDecoration;

        avatar.setCountry(currentCountry);
        avatar.setObject(currentDecoration);

        countrLabel.text = MainData.avatarCountry.getTitle();

        searchField.text = string.Empty;
        // Clearing the lock filter before rebuilding makes locked entries show as well.
        lockToggle.isOn = false;

        onSearchChange(string.Empty);

        chair.rotation = chairOriRotation;
    }

    public void onLockToggleChange(bool value)
    {
        // Rebuilds with the current search text, so only the lock filter changes.
        onSearchChange(searchField.text);
    }

    public void onSearchCancel()
    {
        searchField.text = string.Empty;
        onSearchChange(string.Empty);
    }

    public enum Mode
    {
        Country,
        Decoration
    }
    public Mode mode;

    public void onSearchChange(string text)
    {
        // The mode icon is refreshed here because onModeTap switches mode through this method.
        modeButtonIcon.sprite = mode == Mode.Country ? modeCountryIcon : modeDecortionIcon;

        // Matching is a case-insensitive substring test: "fr" matches a name or title containing
        // "FR" or "Fr".
        text = text.ToLower();
        dataList = new List<UnityEngine.Object>();
        if (mode == Mode.Country)
        {
            foreach (CountryData data in MainData.countryList)
            {
                // A country passes if its name or title contains the text; with the lock toggle
                // on, it must also pass hasCountry.
                if (data.name.ToLower().Contains(text) || data.title.ToLower().Contains(text))
                {
                    if (hasCountry(data) || !lockToggle.isOn)
                    {
                        dataList.Add(data);
                    }
                }
            }

            // Extra countries are appended after the main list, so they come after every main-list
            // match in page order.
            foreach (CountryData data in MainData.countryExtraList)
            {
                if (data.name.ToLower().Contains(text) || data.title.ToLower().Contains(text))
                {
                    if (hasCountry(data) || !lockToggle.isOn)
                    {
                        dataList.Add(data);
                    }
                }
            }
        }
        else
        {
            // The null entry comes first, so the no-decoration button is always the first cell of
            // page 0, whatever the search text.
            dataList.Add(null);
            foreach (ObjectData data in MainData.decorationAllList)
            {
                if (data.name.ToLower().Contains(text) || data.funnyTitle.ToLower().Contains(text) || data.formalTitle.ToLower().Contains(text))
                {
                    if (MainData.decorationUnlockedList.Contains(data) || !lockToggle.isOn)
                    {
                        // Decorations without an icon are never listed, even when unlocked.
                        if (data.icon)
                        {
                            dataList.Add(data);
                        }
                    }
                }
            }
        }

        // New results always start at page 0, since the old page may lie beyond the new list.
        page = 0;
        updateTable();
    }

    bool hasCountry(CountryData data)
    {
        // A country counts as owned if it is in the unlocked list, if unlockedAll is set, or if it
        // is marked existing and the basic unlock product was bought.
        return MainData.countryUnlockedList.Contains(data) || unlockedAll || (data.existing && Purchaser.checkIfPurchased(Purchaser.ProductUnlockBasic));
    }
    

    void updateTable()
    {
        Vector3[] fourCornersArray = new Vector3[4];
        buttonsPanel.GetWorldCorners(fourCornersArray);

        RectTransform orirect = buttonSource.GetComponent<RectTransform>();

        // Counts one button plus as many button-plus-space steps as fit inside the margins; for
        // example, width 400, margin 18, button 80 and space 10 give floor((400-36-80)/90)+1 =
        // floor(3.15)+1 = 4 columns.
        int Xcount = Mathf.FloorToInt((buttonsPanel.rect.width - margin * 2 - orirect.rect.width) / (orirect.rect.width + space)) + 1;
        int Ycount = Mathf.FloorToInt((buttonsPanel.rect.height - margin * 2 - orirect.rect.height) / (orirect.rect.height + space)) + 1;

        // Buttons are created only on the first call and reused afterwards, so the panel size at
        // that first call fixes the grid size.
        if (buttons.Count == 0)
        {
            for (int y = 0; y < Ycount; y++)
            {
                for (int x = 0; x < Xcount; x++)
                {
                    MenuAvatarControllerProfile temp = Instantiate(buttonSource);
                    buttons.Add(temp);

                    temp.GetComponent<RectTransform>().SetParent(buttonsPanel);
                    // Centres each cell in an even split of the panel: with 4 columns, x 0 sits at
                    // 0.125 of the width.
                    float percX = (x + 0.5f) / Xcount;
                    float percY = (y + 0.5f) / Ycount;

                    // World corners come in the order bottom-left, top-left, top-right,
                    // bottom-right, so this moves along the top edge by percX and then down by
                    // percY.
                    temp.transform.position = Vector3.Lerp(fourCornersArray[1], fourCornersArray[2], percX) + (fourCornersArray[0] - fourCornersArray[1]) * percY;
                    temp.transform.localScale = Vector3.one;
                    temp.transform.localRotation = Quaternion.identity;
                }
            }
        }

        for (int y = 0; y < Ycount; y++)
        {
            for (int x = 0; x < Xcount; x++)
            {
                // Maps the cell to a dataList index; with a 4 x 3 grid on page 1, x 2 and y 1 give
                // 2 + 4 + 12 = 18.
                int index = x + y * Xcount + page * Xcount * Ycount;

                MenuAvatarControllerProfile temp = buttons[x + y * Xcount];
                // Reused buttons keep their old listeners; clearing them stops a click from also
                // running selections from earlier pages or modes.
                temp.GetComponent<Button>().onClick.RemoveAllListeners();

                // Cells past the end of the list are hidden, as happens on a partly filled last
                // page.
                if (index >= dataList.Count)
                {
                    temp.gameObject.SetActive(false);
                }
                else
                {
                    temp.gameObject.SetActive(true);

                    if (mode == Mode.Country)
                    {
                        var data = dataList[index] as CountryData;
                        temp.setCountry(data);

                        // Locked countries get no listener, so clicking them does nothing.
                        if (hasCountry(data))
                        {
                            temp.GetComponent<Button>().onClick.AddListener(delegate { onButtonClick(data); });
                            temp.lockIcon.SetActive(false);
                        }
                        else
                        {
                            temp.lockIcon.SetActive(true);
                        }
                    }
                    else if (mode == Mode.Decoration)
                    {
                        var data = dataList[index] as ObjectData;
                        // This is the leading null entry: it shows nullIcon and clears the
                        // decoration on click.
                        if (data == null)
                        {
                            temp.setTexture(nullIcon);
                            temp.lockIcon.SetActive(false);
                            temp.GetComponent<Button>().onClick.AddListener(delegate { onButtonClick(); });
                        }
                        else
                        {
                            temp.setTexture(data.icon);

                            if (MainData.decorationUnlockedList.Contains(data) || unlockedAll)
                            {
                                temp.GetComponent<Button>().onClick.AddListener(delegate { onButtonClick(data); });
                                temp.lockIcon.SetActive(false);
                            }
                            else
                            {
                                temp.lockIcon.SetActive(true);
                            }
                        }
                    }
                    
                }
            }
        }
    }

    public void onTapOut()
    {
        // Each ball's decoration is removed and its mesh reset to defaultBallModel before the
        // saved pick is applied, the same steps doHaircut uses for the preview avatar.
        foreach (var ball in main.avatars)
        {
            ball.removeObject();
            ball.renderer.sharedMesh = defaultBallModel;

            ball.setCountry(MainData.avatarCountry);
            ball.setObject(MainData.avatarDecoration);
        }

        // Persists the pick that MainData already holds from the clicks.
        MainData.saveSelectedAvatar();

        Resources.UnloadUnusedAssets();
    }

    public void onLeftTap()
    {
        // The page never goes below 0; the grid is redrawn either way.
        if (page > 0)
        {
            page--;
        }
        updateTable();

        Resources.UnloadUnusedAssets();
    }

    public void onRightTap()
    {
        Vector3[] fourCornersArray = new Vector3[4];
        buttonsPanel.GetWorldCorners(fourCornersArray);

        RectTransform orirect = buttonSource.GetComponent<RectTransform>();

        int Xcount = Mathf.FloorToInt((buttonsPanel.rect.width - margin * 2 - orirect.rect.width) / (orirect.rect.width + space)) + 1;
        int Ycount = Mathf.FloorToInt((buttonsPanel.rect.height - margin * 2 - orirect.rect.height) / (orirect.rect.height + space)) + 1;

        // Advances only if the next page has at least one entry: with 12 cells and 20 entries,
        // page 0 moves to 1 (12 < 20), but page 1 stays (24 is not < 20).
        if ((page + 1) * Xcount * Ycount < dataList.Count)
        {
            page++;
        }
        updateTable();

        Resources.UnloadUnusedAssets();
    }

    public void onModeTap()
    {
        // Switching mode clears the search, since the text was typed for the other list.
        mode = mode == Mode.Country ? Mode.Decoration : Mode.Country;
        searchField.text = string.Empty;
        onSearchChange(string.Empty);
    }

    public void onButtonClick(CountryData country)
    {
        // Only records the choice; Update picks up the change and plays the haircut before the
        // preview shows it.
        MainData.avatarCountry = country;
    }

    public void onButtonClick(ObjectData decoration)
    {
        MainData.avatarDecoration = decoration;
    }

    public void onButtonClick()
    {
        MainData.avatarDecoration = null;
    }

    void Update()
    {
        // While the pick differs from what is shown, the chair turns back at up to 720 degrees per
        // second and the timer climbs; dividing by 0.5 makes the climb from 0 to 1 take half a
        // second.
        if (currentCountry != MainData.avatarCountry || currentDecoration != MainData.avatarDecoration)
        {
            chair.rotation = Quaternion.RotateTowards(chair.rotation, chairOriRotation, 720 * Time.deltaTime);

            if (haircutTimer < 1)
            {
                haircutTimer += Time.deltaTime / 0.5f;

                // Starting the coroutine only when the timer crosses 1 runs it once per change;
                // the timer then stays at or above 1 until doHaircut sets it to 0.999.
                if (haircutTimer >= 1)
                {
                    StartCoroutine("doHaircut");
                }
            }
        }
        else
        {
            // With nothing pending, the timer falls back to 0 over half a second, returning
            // unitedNations to its starting pose.
            if (haircutTimer > 0)
            {
                haircutTimer -= Time.deltaTime / 0.5f;
            }
        }

        // Both lerps clamp the timer to the range 0 to 1, so a timer past 1 holds the full haircut
        // pose.
        unitedNations.transform.localPosition = Vector3.Lerp(haircutOriPoint, haircutPoint, haircutTimer);
        unitedNations.transform.localRotation = Quaternion.Lerp(Quaternion.Euler(haircutOriRotation), Quaternion.Euler(haircutRotation), haircutTimer);
    }

    IEnumerator doHaircut()
    {
        var animUN = unitedNations.GetComponent<CountryBallBackground>();
        animUN.doAnimation(haircutAnimation);

        MusicSoundController.playSound(haircutSource);
        // The effect starts 0.1 s after the sound and runs 0.5 s before the pick is applied.
        yield return new WaitForSeconds(0.1f);
        haircutEffect.Play();
        yield return new WaitForSeconds(0.5f);
        haircutEffect.Stop();

        // MainData is read now, so a pick made during the animation is the one applied.
        currentCountry = MainData.avatarCountry;
        currentDecoration = MainData.avatarDecoration;

        // Set just below 1, so Update lets the timer fall if nothing changed; if the pick changed
        // again after this sync, the timer passes 1 on the next frame and starts another haircut.
        haircutTimer = 0.999f;

        // The label follows the current mode, so in decoration mode it shows the decoration title,
        // or nothing for no decoration.
        if (mode == Mode.Country)
        {
            countrLabel.text = currentCountry.getTitle();
        }
        else
        {
            if (currentDecoration == null)
            {
                countrLabel.text = string.Empty;
            }
            else
            {
                countrLabel.text = currentDecoration.getTitle();
            }
        }

        // The old decoration and mesh are reset before the new pick is applied.
        avatar.removeObject();
        avatar.renderer.sharedMesh = defaultBallModel;

        avatar.setCountry(currentCountry);
        avatar.setObject(currentDecoration);
    }

    public void onAvatarDrag(BaseEventData eventData)
    {
        PointerEventData drag = eventData as PointerEventData;

        var drect = drag.pointerDrag.GetComponent<RectTransform>();

        // Size of the dragged object after scaling, so the turn speed does not depend on its
        // scale.
        Vector2 size = Vector2.Scale(drect.rect.size, drect.lossyScale);

        // Turns the chair about the world Y axis; a rightward drag equal to the object's full
        // scaled width turns it 10 degrees in the negative direction.
        chair.rotation = Quaternion.Euler(0, -10 * drag.delta.x / size.x, 0) * chair.rotation;
    }

    void OnDrawGizmos()
    {
        // Editor aid: haircutPoint and haircutRotation are local to the parent of unitedNations,
        // so they are converted to world space before a radius-1 sphere and a 3-unit facing line
        // are drawn.
        Vector3 point = unitedNations.transform.parent.TransformPoint(haircutPoint);

        Gizmos.DrawWireSphere(point, 1);
        Gizmos.DrawLine(point, point + unitedNations.transform.parent.rotation * Quaternion.Euler(haircutRotation) * Vector3.forward * 3);
    }
}
