/*
 * A serializable Unity event type whose listeners receive one string argument.
 */
using UnityEngine.Events;

class StringEvent : UnityEvent<string>
{

}
