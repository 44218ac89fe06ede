// Stand-in for the Control Freak touch controls: the touch screen is a device and is not rebuilt.
// The start sets the stick, the drag and the press through UnityEngine.Host.
using UnityEngine;

public enum TouchCoordSys { NormalizedScreen }

public class TouchZone {
	public string name;

	// the drag of this frame, in normalized screen units
	public Vector2 GetUniDragDelta(TouchCoordSys coordSys, bool x) { return new Vector2(Host.dragX, 0); }
}

public class TouchController : MonoBehaviour {
	public TouchZone[] touchZones;

	public TouchZone GetZone(string name) { return System.Array.Find(touchZones, z => z.name == name); }
}

public static class CFInput {
	// from the on-screen stick
	public static float GetAxis(string axis) { return axis == "Vertical" ? Host.stickY : axis == "Horizontal" ? Host.stickX : 0; }

	// true on the frame of the press only
	public static bool GetButtonDown(string button) { return Host.pressed == button; }
}
