/*
 * Provides public methods that show, hide or destroy the GameObject this component sits on.
 * Destroy removes the whole object, not only this component.
 */
using UnityEngine;


public class ActiveControl : MonoBehaviour {

    public void setActiveTrue()
    {
       
        this.gameObject.SetActive(true);
    }

    public void setActiveFalse()
    {
        this.gameObject.SetActive(false);
    }

    public void setActive(bool value)
    {
        this.gameObject.SetActive(value);
    }

    public void Destroy()
    {
        Destroy(this.gameObject);
    }
}
