// Stand-in for the audio toolkit's AudioController, AudioObject and AudioCategory (the toolkit is not here):
// a sound is a trace line "sound <id>", music a trace line "music <id>" that stays the current music (an
// AudioObject on its own object, so it ends with the app); "(muted)" is added while the listener volume, or for
// music the Music category's volume, is 0.
using System.Collections.Generic;
using UnityEngine;

public static class AudioController
{
	static AudioObject music;
	static readonly Dictionary<string, AudioCategory> categories = new Dictionary<string, AudioCategory>();

	public static void Play(string audioID)
	{
		StandIn.Trace.Write("sound " + audioID + (AudioListener.volume == 0f ? " (muted)" : string.Empty));
	}

	/// <summary>Stops the music playing and plays this one as the current music.</summary>
	public static AudioObject PlayMusic(string audioID)
	{
		if (music != null) Object.Destroy(music.gameObject);
		music = new GameObject("music " + audioID).AddComponent<AudioObject>();
		music.audioID = audioID;
		bool muted = AudioListener.volume == 0f || GetCategory("Music").Volume == 0f;
		StandIn.Trace.Write("music " + audioID + (muted ? " (muted)" : string.Empty));
		return music;
	}

	/// <summary>The music playing, or null.</summary>
	public static AudioObject GetCurrentMusic()
	{
		return music != null ? music : null;
	}

	public static AudioCategory GetCategory(string name)
	{
		AudioCategory category;
		if (!categories.TryGetValue(name, out category))
		{
			category = new AudioCategory();
			categories[name] = category;
		}
		return category;
	}
}

/// <summary>A playing sound or piece of music.</summary>
public class AudioObject : MonoBehaviour
{
	public string audioID { get; internal set; }
}

/// <summary>A group of sounds sharing one volume (0 to 1).</summary>
public class AudioCategory
{
	float volume = 1f;
	public float Volume { get { return volume; } set { volume = Mathf.Clamp01(value); } }
}
