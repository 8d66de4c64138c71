// Stand-in for the FingerGestures plug-in: the events the host sends to the object tagged
// InputCollider, each with the screen point of the finger.
using UnityEngine;

public class FingerEvent
{
	public Vector2 Position;
}

public class FingerDownEvent : FingerEvent { }
public class FingerUpEvent : FingerEvent { }
public class DragGesture : FingerEvent { }
public class TapGesture : FingerEvent { }
