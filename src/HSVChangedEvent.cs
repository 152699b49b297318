/*
 * Defines a UnityEvent type that carries three float arguments.
 */
using UnityEngine;
using UnityEngine.Events;

public class HSVChangedEvent : UnityEngine.Events.UnityEvent<float, float, float>
{
}
