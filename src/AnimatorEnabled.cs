/*
 * Switches the Animator on this GameObject on or off, looking the component up again on each call.
 */
using UnityEngine;

public class AnimatorEnabled : MonoBehaviour {

    public void AnimatorEnable()
    {
        GetComponent<Animator>().enabled = true;
    }

    public void AnimatorDisable()
    {
        GetComponent<Animator>().enabled = false;
    }
}
