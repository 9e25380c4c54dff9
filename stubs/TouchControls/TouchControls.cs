// Stand-in for the touch-control package (a device): sticks and zones hold the state a finger gives
// them, set by the caller (Press, Release); the getters return what that state implies.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum TouchCoordSys { SCREEN_PX, RELATIVE_TO_ZONE_DECIMAL }

public class TouchController : MonoBehaviour
{
	/// <summary>One stick and four zones, in the order ControlSrc documents.</summary>
	public List<TouchStick> sticks = new List<TouchStick> { new TouchStick() };
	public List<TouchZone> zones = new List<TouchZone> { new TouchZone(), new TouchZone(), new TouchZone(), new TouchZone() };

	public TouchStick GetStick(int id) => sticks[id];
	public TouchZone GetZone(int id) => zones[id];
}

[Serializable]
public class TouchStick
{
	public enum StickDir { NEUTRAL, U, UR, R, DR, D, DL, L, UL }

	bool pressed;
	Vector2 vec;

	/// <summary>A finger holds the stick tilted by vec (its length, up to 1, is the tilt).</summary>
	public void Press(Vector2 vec)
	{
		float m = vec.magnitude;
		this.vec = m > 1 ? vec / m : vec;
		pressed = true;
	}

	public void Release() { pressed = false; vec = Vector2.zero; }

	public bool Pressed() => pressed;
	public Vector2 GetVec() => vec;
	public float GetTilt() => vec.magnitude;
	/// <summary>Degrees clockwise from up.</summary>
	public float GetAngle() => (float)(Math.Atan2(vec.x, vec.y) * 180 / Math.PI);
	public Vector3 GetVec3d(bool useAngle) => new Vector3(vec.x, 0, vec.y);

	public StickDir GetDigitalDir(bool fourWayMode)
	{
		if (vec.magnitude < 0.1f) return StickDir.NEUTRAL;
		float a = (GetAngle() + 360) % 360;
		if (fourWayMode) return new[] { StickDir.U, StickDir.R, StickDir.D, StickDir.L }[(int)Math.Round(a / 90) % 4];
		return (StickDir)((int)Math.Round(a / 45) % 8 + 1);
	}
}

[Serializable]
public class TouchZone
{
	bool uni, multi, hidden, releasedMulti;
	int releasedFrame = -1;
	float pressedAt, releasedAfter;
	Vector2 startPos, pos;

	public bool Hidden => hidden;

	/// <summary>A finger (two with multi) touches the zone at pos, relative to the zone (0..1); a hidden zone takes no touch.</summary>
	public void Press(Vector2 pos, bool multi = false)
	{
		if (hidden) return;
		if (!uni) { startPos = pos; pressedAt = Time.time; }
		this.pos = pos;
		uni = true;
		this.multi = multi;
	}

	/// <summary>The fingers leave the zone: the release is reported on the next frame.</summary>
	public void Release()
	{
		if (!uni) return;
		releasedMulti = multi;
		releasedAfter = Time.time - pressedAt;
		uni = multi = false;
		releasedFrame = Host.Frame + 1;
	}

	public void Hide() { hidden = true; uni = multi = false; }
	public void Show() => hidden = false;

	public bool UniPressed() => uni && !multi;
	public bool MultiPressed() => multi;
	public bool JustUniReleased() => Host.Frame == releasedFrame && !releasedMulti;
	public bool JustMultiReleased() => Host.Frame == releasedFrame && releasedMulti;

	public float GetMultiTouchDuration() => uni ? Time.time - pressedAt : 0f;
	public Vector2 GetMultiPos() => pos;
	public Vector2 GetMultiDragDelta(bool sinceTouchStart = false) => sinceTouchStart ? pos - startPos : Vector2.zero;

	public Vector2 GetReleasedUniStartPos(TouchCoordSys cs = TouchCoordSys.SCREEN_PX) => startPos;
	public Vector2 GetReleasedUniEndPos(TouchCoordSys cs = TouchCoordSys.SCREEN_PX) => pos;
	public Vector2 GetReleasedUniDragVec() => pos - startPos;
	public Vector2 GetReleasedUniDragVel() => releasedAfter > 0 ? (pos - startPos) / releasedAfter : Vector2.zero;
	public Vector2 GetReleasedMultiStartPos(TouchCoordSys cs = TouchCoordSys.SCREEN_PX) => startPos;
	public Vector2 GetReleasedMultiEndPos(TouchCoordSys cs = TouchCoordSys.SCREEN_PX) => pos;
	public Vector2 GetReleasedMultiDragVec() => pos - startPos;
	public Vector2 GetReleasedMultiDragVel() => GetReleasedUniDragVel();

	/// <summary>Which of horzSections x vertSections boxes the position falls in, row by row from the bottom left.</summary>
	public static int GetBoxPortion(int horzSections, int vertSections, Vector2 normalizedPos)
	{
		int col = Math.Clamp((int)(normalizedPos.x * horzSections), 0, horzSections - 1);
		int row = Math.Clamp((int)(normalizedPos.y * vertSections), 0, vertSections - 1);
		return row * horzSections + col;
	}
}
