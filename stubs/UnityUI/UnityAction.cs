// Stand-in for Unity's UnityEngine.Events delegates (the engine is not here): UnityAction and UnityAction<T0>.
namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
}
