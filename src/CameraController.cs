using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Turns the main camera around the planet (at the origin) when the drag area is dragged, in the
/// saved control type: AxisBased turns around the up axis and the camera's right axis, PointBased
/// keeps the dragged ground point under the pointer, FixedAxis turns around the up axis only.
/// </summary>
public class CameraController : MonoBehaviour
{
    [Tooltip("degrees per pixel")]
    public float speed = 0.2f;

    void Start()
    {
        EventTrigger.TriggerEvent dragC = new EventTrigger.TriggerEvent();
        dragC.AddListener(onDrag);
        GameController.instance.commonLibrary.dragArea.triggers.Add(new EventTrigger.Entry() { eventID = EventTriggerType.Drag, callback = dragC });
    }

    public void onDrag(BaseEventData baseEvent)
    {
        PointerEventData e = baseEvent as PointerEventData;
        Camera cam = Camera.main;
        var controlType = MainData.settingData.controlType;
        if (controlType == SettingData.ControlType.PointBased)
        {
            float radius = GameController.instance.planet.radius;
            Ray from, to;
            if (SphereDetect.raycast(cam.ScreenPointToRay(e.position - e.delta), Vector3.zero, radius, out from)
                && SphereDetect.raycast(cam.ScreenPointToRay(e.position), Vector3.zero, radius, out to))
            {
                rotate(cam.transform, Quaternion.FromToRotation(to.origin, from.origin));
            }
        }
        else
        {
            var rotation = Quaternion.AngleAxis(e.delta.x * speed, Vector3.up);
            if (controlType == SettingData.ControlType.AxisBased)
            {
                rotation *= Quaternion.AngleAxis(-e.delta.y * speed, cam.transform.right);
            }
            rotate(cam.transform, rotation);
        }
    }

    /// <summary>
    /// Moves the camera around the origin, so the planet turns the other way on screen.
    /// </summary>
    void rotate(Transform cam, Quaternion rotation)
    {
        cam.position = rotation * cam.position;
        cam.rotation = rotation * cam.rotation;
    }
}
