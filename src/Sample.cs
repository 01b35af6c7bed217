/*
 * Listens for offerwall point awards while enabled and opens a full-screen GUI area that leaves 50
 * pixels free at the bottom.
 */
using UnityEngine;

public class Sample : MonoBehaviour
{
    #region OnEnable / OnDisable

    void OnEnable()
    {
        BecomeOfferwallAds.Event_OfferwallSuccess += OfferwallSuccess;
    }

    void OnDisable()
    {
        // Unsubscribing stops the static event from keeping a disabled component.
        BecomeOfferwallAds.Event_OfferwallSuccess -= OfferwallSuccess;
    }

    private void OfferwallSuccess(int point)
    {
    }
    #endregion

    #region OnGUI
    private void OnGUI()
    {
        GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height - 50));

        GUILayout.EndArea();
    }
    #endregion
}
