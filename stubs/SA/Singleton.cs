// Stand-in for the Stans Assets plug-in's SA.Common.Pattern.Singleton<T> (the plug-in is not here):
// one component of type T, found in the loaded scenes or made on its own object when first asked for.
using UnityEngine;

namespace SA.Common.Pattern
{
	public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T _instance;

		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = Object.FindObjectOfType(typeof(T)) as T;
					if (_instance == null)
					{
						GameObject go = new GameObject(typeof(T).Name);
						_instance = go.AddComponent<T>();
						Object.DontDestroyOnLoad(go);
					}
				}
				return _instance;
			}
		}
	}
}
