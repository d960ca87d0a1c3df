// Replacement for Control Freak's touch controls (an outside asset that no registry serves), written
// from its callers: zones that are held or just pressed, and a stick. The host presses them as a
// finger would.
using UnityEngine;

public class TouchController : MonoBehaviour
{
	readonly TouchZone[] zones = new TouchZone[5];
	readonly TouchStick[] sticks = { new TouchStick() };

	public TouchController()
	{
		for (int i = 0; i < zones.Length; i++) zones[i] = new TouchZone { controller = this };
	}

	public TouchZone GetZone(int id) { return zones[id]; }
	public TouchStick GetStick(int id) { return sticks[id]; }
}

public class TouchZone
{
	internal TouchController controller;
	bool held;
	int pressFrame;
	public bool hidden { get; private set; }

	/// <summary>The host's finger: a press counts from the next frame.</summary>
	public void Press(bool down)
	{
		if (down && !held) pressFrame = Time.frameCount + 1;
		held = down;
	}

	public bool UniPressed() { return held && controller.enabled; }
	public bool UniPressed(bool multiTouch, bool strictMultiTouch) { return UniPressed(); }
	public bool JustUniPressed() { return UniPressed() && pressFrame == Time.frameCount; }
	public bool JustUniPressed(bool multiTouch, bool strictMultiTouch) { return JustUniPressed(); }
	public void Hide() { hidden = true; }
}

public class TouchStick
{
	Vector2 vec;

	/// <summary>The host's finger: x, y in -1..1.</summary>
	public void Move(float x, float y) { vec = new Vector2(x, y); }
	public Vector2 GetVec() { return vec; }
}
