/*
 * Applies the chosen language through LocalisationManager: on Awake, except during play when
 * editorOnly is set, and in the editor whenever the component's values are validated.
 */
using UnityEngine;

public class LocalisationBehaviour : MonoBehaviour
{
    public bool editorOnly;
    public string Language = "en";

    void Awake()
    {
        if (!editorOnly || !Application.isPlaying)
        {
            LocalisationManager.Instance.SwitchLanguage(Language);
        }
    }

    void OnValidate()
    {
        if (!Application.isPlaying)
        {
            LocalisationManager.Instance.SwitchLanguage(Language);
        }
    }
}
