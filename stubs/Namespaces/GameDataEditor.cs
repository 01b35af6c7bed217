// Stand-in for the namespace of the Game Data Editor plug-in (not here): the game imports it but uses
// nothing from it, and a namespace exists in C# only when something is declared in it.
namespace GameDataEditor
{
	/// <summary>Placeholder that makes the namespace exist; nothing uses it.</summary>
	internal static class NamespacePlaceholder
	{
	}
}
