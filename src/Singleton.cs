using UnityEngine;

/// <summary>
/// The global name for the Stans Assets singleton, for files that do not import
/// SA.Common.Pattern; both names reach the same instance.
/// </summary>
public class Singleton<T> : SA.Common.Pattern.Singleton<T> where T : MonoBehaviour
{
}
