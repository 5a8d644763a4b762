/*
 * A serializable Unity event type whose listeners receive one Vector3 argument.
 */
using UnityEngine;
using UnityEngine.Events;

class VectorEvent : UnityEvent<Vector3>
{

}
