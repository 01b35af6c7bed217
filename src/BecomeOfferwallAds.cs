/*
 * Forwards offerwall point awards to handlers of a static event and supplies a user ID that
 * persists per install; other code reaches the component through a lazily found singleton.
 */
using System;
using UnityEngine;

public class BecomeOfferwallAds : MonoBehaviour
{
    private static BecomeOfferwallAds _instance;
    /// <summary>
    /// The handler list is static, so it outlives any one component, and subscribers must remove
    /// themselves.
    /// </summary>
    private static Action<int> onOfferwallSuccess;

    public static event Action<int> Event_OfferwallSuccess
    {
        add{ onOfferwallSuccess += value; }
        remove{ onOfferwallSuccess -= value; }
    }

    public static BecomeOfferwallAds Instance
    {
        get
        {
            // Searches the scene only while nothing is cached, so this stays null if no instance
            // exists.
            if (_instance == null)
                _instance = (BecomeOfferwallAds) FindObjectOfType(typeof (BecomeOfferwallAds));

            return _instance;
        }
    }

    /// <summary>
    /// Returns false when no handler is subscribed, meaning the points reached no one.
    /// </summary>
    public bool GivePointForUser(int point)
    {
        if (onOfferwallSuccess != null)
        {
            onOfferwallSuccess(point);
            return true;
        }

        return false;
    }

    private GameObject AddChildObject(string componentName)
    {
        var newObject = new GameObject();
        newObject.transform.parent = gameObject.transform;
        newObject.name = componentName;
        return newObject;
    }

    System.Collections.IEnumerator Start()
    {
        // After a one-second delay, getUserId runs, which creates and saves the GUID on first
        // launch.
        yield return new WaitForSeconds(1.0f);
        string userId = getUserId();
	}

    public void ShowPopup(string popupKey)
    {

    }

    public void SendFirstTimeExperience(string name)
    {
    }

    public void SendFirstTimeExperience(string name, string param)
    {
    }

    public void SendBuy(string name)
    {
    }

    public void SendBuy(string name, string param)
    {
    }

    public void SendRetention(string name)
    {
    }

    public void SendRetention(string name, string param)
    {
    }

    public string getUserId()
    {
        string guid = PlayerPrefs.GetString("SYSTEM_GUID", string.Empty);

        // An empty stored value means first run, so a new GUID is saved at once and later calls
        // and restarts return the same ID.
        if(guid.Length == 0)
        {
            guid = System.Guid.NewGuid().ToString();
            PlayerPrefs.SetString("SYSTEM_GUID", guid);
            PlayerPrefs.Save();
        }

        return guid;
    }
}
