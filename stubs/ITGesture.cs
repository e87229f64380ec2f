// Stand-in for the IT_Gesture touch-gesture plug-in: the host raises taps and swipes.
using System;
using UnityEngine;

public class SwipeInfo
{
	public Vector2 startPoint, endPoint;
}

public static class IT_Gesture
{
	public static event Action<Vector2> onTouchPosE;
	public static event Action<Vector2> onMouse1E;
	public static event Action<SwipeInfo> onSwipeEndE;

	/// <summary>
	/// Raises the touch and mouse events together, while the plug-in raises only one.
	/// </summary>
	public static void Tap(Vector2 pos)
	{
		if (onTouchPosE != null) onTouchPosE(pos);
		if (onMouse1E != null) onMouse1E(pos);
	}
	public static void Swipe(Vector2 start, Vector2 end)
	{
		if (onSwipeEndE != null) onSwipeEndE(new SwipeInfo { startPoint = start, endPoint = end });
	}
	internal static void Clear() { onTouchPosE = null; onMouse1E = null; onSwipeEndE = null; }
}
