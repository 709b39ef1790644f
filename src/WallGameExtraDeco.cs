/*
 * Toggles the sun particles by view direction: when the camera's back vector, tilted 50 degrees
 * about its local X, lies within effectAngleRange of world up, they play, otherwise they stop.
 */
using UnityEngine;

public class WallGameExtraDeco : MonoBehaviour {
    public ParticleSystem sunshine;
    public ParticleSystem sunspark;

    public float effectAngleRange = 45;
    void Start() {

    }

    void LateUpdate() {
        float angle = Vector3.Angle(Vector3.up,Camera.main.transform.rotation * Quaternion.Euler(50,0,0) * -Vector3.forward);

        bool stateBack = angle < effectAngleRange;
        // With downgraded graphics sunshine is left as is, while sunspark still toggles.
        if (!MainData.settingData.downgradeGraphic) {
            if (!sunshine.isPlaying && stateBack) {
                sunshine.Play();
            }
            else if (sunshine.isPlaying && !stateBack) {
                sunshine.Stop();
            }
        }
        if (!sunspark.isPlaying && stateBack) {
            sunspark.Play();
        }
        else if (sunspark.isPlaying && !stateBack) {
            sunspark.Stop();
        }

    }
}
