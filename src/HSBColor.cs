/// <summary>
/// Holds only a hue; as a struct it is copied when passed in a message.
/// </summary>
public struct HSBColor {
		public float h;
}
