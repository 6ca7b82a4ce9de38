using UnityEngine;

/// <summary>
/// Helper script to deal with hue input and dragging for ColorHuePicker
/// </summary>
public class ColorHuePicker : MonoBehaviour
{
    void SetColor(HSBColor color)
    {    
        // Hue goes on the x axis of the drag point.
        SendMessage("SetDragPoint", new Vector3(color.h, 0, 0));
    }

    void OnDrag(Vector3 point)
    {
        // Dragged x becomes the hue for everything under the parent.
        transform.parent.BroadcastMessage("SetHue", point.x);
    }
}
