/*
 * Passes each collision that starts on this object, with its Collision data, to the UnityEvent
 * assigned in the inspector.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class RigidbodyHitEnter : MonoBehaviour
{
	[Serializable]
	public class HitEnterEvent : UnityEvent<Collision>
	{
	}

	public HitEnterEvent events;

	private void OnCollisionEnter(Collision collision)
	{
		events.Invoke(collision);
	}
}
