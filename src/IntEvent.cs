/*
 * A serializable Unity event type whose listeners receive one int argument.
 */
using UnityEngine.Events;

class IntEvent : UnityEvent<int>
{
}
