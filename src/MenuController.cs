/*
 * Settings screen. Start copies the stored settings into the controls, and each handler writes its
 * control's value straight back to MainData.settingData or MusicSoundController. The three
 * control-type buttons act as a radio group, with the selected type's button disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/*
 * CONTROL CLASS: Option & Settings
 */
public class MenuController : MonoBehaviour
{
    public Button buttonAxisBased, buttonPointBased, buttonFixedAxis;

    public RectTransform toggleRoot;
    public Toggle tutorialToggle, everyPlayToggle, censorshipToggle, downgradeToggle;

    public Slider musicSlider;
    public Slider soundSlider;

    void Start()
    {
        // The toggle is the inverse of everyPlayEnabled, so on means disabled; onEveryPlayToggle
        // inverts it back.
        everyPlayToggle.isOn = !MainData.settingData.everyPlayEnabled;
        tutorialToggle.isOn = MainData.settingData.skipTutor;
        downgradeToggle.isOn = MainData.settingData.downgradeGraphic;

        MusicSoundController.init();

        updateButtons();

        UISetExtensions.Set(musicSlider, MusicSoundController.musicVolume, false);
        UISetExtensions.Set(soundSlider, MusicSoundController.soundVolume, false);

        // Listeners are added only after the initial values are set, so that setup cannot write
        // back into the volumes.
        musicSlider.onValueChanged.AddListener(changeMusicVolume);
        soundSlider.onValueChanged.AddListener(changeSoundVolume);
    }

    public void onTapIn()
    {
        censorshipToggle.gameObject.SetActive(false);
        // The toggle is hidden here, and the layout of toggleRoot is marked for rebuild so it is
        // laid out again without it.
        LayoutRebuilder.MarkLayoutForRebuild(toggleRoot);
    }

    void updateButtons()
    {
        // Only the selected type's button is non-interactable.
        buttonAxisBased.interactable = MainData.settingData.controlType != SettingData.ControlType.AxisBased;
        buttonPointBased.interactable = MainData.settingData.controlType != SettingData.ControlType.PointBased;
        buttonFixedAxis.interactable = MainData.settingData.controlType != SettingData.ControlType.FixedAxis;
    }
    
    public void onAxisBasedTap()
    {
        MainData.settingData.controlType = SettingData.ControlType.AxisBased;
        updateButtons();
    }
    
    public void onPointBasedTap()
    {
        MainData.settingData.controlType = SettingData.ControlType.PointBased;
        updateButtons();
    }

    public void onFixedAxisTap()
    {
        MainData.settingData.controlType = SettingData.ControlType.FixedAxis;
        updateButtons();
    }

    public void onTutorialToggle()
    {
        MainData.settingData.skipTutor = tutorialToggle.isOn;
    }

    public void onCensorshipToggle()
    {
        MainData.settingData.disableCensorship = censorshipToggle.isOn;
        // Other listeners are told through the CensorshipToggle event.
        MainEventListener.Trigger("CensorshipToggle");
    }

    public void onEveryPlayToggle()
    {
        MainData.settingData.everyPlayEnabled = !everyPlayToggle.isOn;
        print("set to: " + MainData.settingData.everyPlayEnabled);
    }

    public void onDowngradeToggle()
    {
        MainData.settingData.downgradeGraphic = downgradeToggle.isOn;
    }

    public void onEndingTest(int gameoverType)
    {
        // Testing shortcut: the int maps straight to a GameOverType, and a fresh TempData with a
        // score of 9999 is set up before the gameover scene loads.
        MainData.gameoverType = (MainData.GameOverType)gameoverType;
        TempData.startNew();
        TempData.current.scoreRecord = 9999;
        SceneManager.LoadScene("gameover");
    }

        

    public void changeMusicVolume(float volume)
    {
        MusicSoundController.musicVolume = volume;
    }

    public void changeSoundVolume(float volume)
    {
        MusicSoundController.soundVolume = volume;
    }
    
}
