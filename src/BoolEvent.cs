/*
 * A serializable Unity event type whose listeners receive one bool argument.
 */
using UnityEngine.Events;

class BoolEvent : UnityEvent<bool>
{
}
