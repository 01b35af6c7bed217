/*
 * Exposes shared settings through the base type, always returning the AOS instance.
 */
using UnityEngine;

public class BecomeSettings : MonoBehaviour {

    public static BecomeDataSettings Instance {
        get {
            return BecomeAOSSettings.Instance;
        }
    }
}
