/*
 * Sets the hue and broadcasts the colour as SetColor to this object and all its children.
 */
using UnityEngine;

public class ColorPicker : MonoBehaviour {
		public HSBColor color;

		void SetHue (float hue)
		{
			color.h = hue;
			BroadcastMessage ("SetColor", color);
		}
}
