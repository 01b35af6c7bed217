/*
 * Forwards an animation-end callback to the target object with SendMessage. It uses either the
 * stored VoidMethod name or a name passed in, and does nothing while target is null.
 */
using UnityEngine;

public class AnimationEvent : MonoBehaviour 
{
	public GameObject target  = null;

	public string VoidMethod;

	void OnAnimationEnd()
	{
		if(target != null )
		{
			target.SendMessage(VoidMethod);
		}
	}

	void OnAnimationEndP(string method)
	{
		if(target != null )
		{
			target.SendMessage(method);
		}
	}


}
