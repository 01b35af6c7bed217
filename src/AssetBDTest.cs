/*
 * Holds inspector fields for a device path, a web path and a sprite renderer, and contains no
 * logic.
 */
using UnityEngine;

public class AssetBDTest : MonoBehaviour {

    public string devicePath = string.Empty;
    public string webPath = "http://wwwwwwwwww";
    public SpriteRenderer sp = null;
}
