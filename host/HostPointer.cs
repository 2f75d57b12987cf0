// The pointer device of the host, beside the scene's EventSystem: as the engine's input module does, it delivers
// the clicks and value changes the player asked for during a frame's Update, so what they destroy goes at the end
// of that frame, as it would in the engine.
using System.Collections.Generic;
using UnityEngine;

public class HostPointer : MonoBehaviour
{
	static Queue<System.Action> pending = new Queue<System.Action> ();

	/// <summary>
	/// Queues an action for the next frame's Update.
	/// </summary>
	public static void Queue(System.Action action)
	{
		pending.Enqueue (action);
	}

	public static void Clear()
	{
		pending.Clear ();
	}

	void Update()
	{
		while (pending.Count > 0) {
			pending.Dequeue () ();
		}
	}
}
