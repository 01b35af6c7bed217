// Stand-in hooks of the engine stand-in: the trace the host prints, the device state the host sets,
// and the shape table (array lengths, serialized values, components) that scene and prefab files would hold.
using System;
using System.Collections.Generic;

namespace StandIn
{
	public static class Trace
	{
		public static Action<string> Sink;
		public static readonly List<string> Lines = new List<string>();

		public static void Write(string line)
		{
			Lines.Add(line);
			if (Sink != null) Sink(line);
		}
	}

	public static class Device
	{
		public static bool Online = true;
		public static bool Paused;
	}

	/// <summary>What the unwritten scene and prefab files would hold, keyed "Type.field" or "assetName:Type.field".</summary>
	public static class Shapes
	{
		/// <summary>Scene or prefab name to the component type name its root carries, where the name does not say it.</summary>
		public static readonly Dictionary<string, string> Components = new Dictionary<string, string>();
		/// <summary>Length of a serialized array or list.</summary>
		public static readonly Dictionary<string, int> Lengths = new Dictionary<string, int>();
		/// <summary>A serialized value (or, for an array, the whole array).</summary>
		public static readonly Dictionary<string, object> Values = new Dictionary<string, object>();
		/// <summary>Component type names of the children a filled object gets, in order (each child one component).</summary>
		public static readonly Dictionary<string, string[]> Children = new Dictionary<string, string[]>();
		/// <summary>Further component type names an object carries, keyed by its root type name or "Type.field".</summary>
		public static readonly Dictionary<string, string[]> With = new Dictionary<string, string[]>();
		/// <summary>The wiring a scene or prefab file holds (event delegates between its objects), keyed by root type name.</summary>
		public static readonly Dictionary<string, Action<UnityEngine.Component>> Wiring = new Dictionary<string, Action<UnityEngine.Component>>();
	}
}
