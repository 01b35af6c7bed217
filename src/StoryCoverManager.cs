using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The cover shown before a story: its art by kind and its translated title. The caller has set
/// DataTable.StoryXmlPath already; a touch runs the caller's OnCoverTouch, which starts the story.
/// </summary>
public class StoryCoverManager : BCScene
{
	public enum CoverType
	{
		NmEpisode, Competition, Date, SpDate, SpinOff
	}

	public class StoryCoverData
	{
		public CoverType Type;
		/// <summary>
		/// The story's file name, e.g. "episode_1" or "date_normal_jihyunho".
		/// </summary>
		public string Name;
		public EventDelegate.Callback OnCoverTouch;

		public StoryCoverData(CoverType type, string name, EventDelegate.Callback onCoverTouch)
		{
			Type = type;
			Name = name;
			OnCoverTouch = onCoverTouch;
		}

		/// <summary>
		/// The language table's text under the story name upper-cased: "episode_1" reads EPISODE_1.
		/// </summary>
		public string StoryTitle
		{
			get { return TransLanguageManager.Instance.getTranslateText(Name.ToUpperInvariant()); }
		}
	}

	private const string coverResPath = "StoryCover/";
	/// <summary>
	/// The cover art of each CoverType, in the enum's order.
	/// </summary>
	private readonly string[] coverImgName = { "cover_episode", "cover_competition", "cover_date", "cover_spdate", "cover_spinoff" };

	public UI2DSprite cover;
	public UILabel title;

	private StoryCoverData coverData;
	private bool isTouched = false;

	public override void StartWithData(Dictionary<string, object> datas)
	{
		if (datas.ContainsKey("CoverData"))
		{
			coverData = (StoryCoverData)datas["CoverData"];

			cover.sprite2D = Resources.Load<Sprite>(coverResPath + coverImgName[(int)coverData.Type]);
			title.text = coverData.StoryTitle;
		}
	}

	/// <summary>
	/// Only the first touch counts, so the story is not started twice while the scene changes.
	/// </summary>
	public void CoverTouch()
	{
		if (isTouched || coverData == null)
		{
			return;
		}
		isTouched = true;

		AudioController.Play("e_button");
		if (coverData.OnCoverTouch != null)
		{
			coverData.OnCoverTouch();
		}
	}
}
