// Stand-in for the namespace TranslationSpace of a translation plug-in (not here): the game imports it but
// uses nothing from it, and a namespace exists in C# only when something is declared in it.
namespace TranslationSpace
{
	/// <summary>Placeholder that makes the namespace exist; nothing uses it.</summary>
	internal static class NamespacePlaceholder
	{
	}
}
