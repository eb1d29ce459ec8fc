// Stand-in for the EasyTouch plug-in's Gesture: the data of one tap or swipe.
using UnityEngine;

public class Gesture
{
	public Vector2 position;
	public Vector2 deltaPosition;
	public Vector2 swipeVector;
}
