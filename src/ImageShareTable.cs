using System.Collections.Generic;

/// <summary>
/// The illustrations that can be shared, by share id, read from the current language's share
/// table: the image posted from the share_illust bundle, the post text, the gold reward and the
/// kind of share.
/// </summary>
public class ImageShareTable
{
    private const string TableName = "ImageShareTable";

    /// <summary>
    /// The network a share went to; SharedIDList records the share id followed by this name.
    /// </summary>
    public enum ShareType
    {
        twitter,
        facebook
    }

    public class ShareInfo
    {
        public string shareID = string.Empty;
        /// <summary>
        /// The sprite posted, also the name of the illustration it shares.
        /// </summary>
        public string shareImg = string.Empty;
        public string message = string.Empty;
        public int reward = 0;
        /// <summary>
        /// 0 an illustration shared from its own popup.
        /// </summary>
        public int type = 0;
    }

    private Dictionary<string, ShareInfo> table = new Dictionary<string, ShareInfo>();

    public ImageShareTable()
    {
        List<ShareInfo> infos = XmlParser.Read<ShareInfo>(TransLanguageManager.dataPath + TableName);

        for (int i = 0; i < infos.Count; i++)
        {
            table[infos[i].shareID] = infos[i];
        }
    }

    public Dictionary<string, ShareInfo> getTable()
    {
        return table;
    }

    /// <summary>
    /// The share ids whose image is imgName, in table order; empty when none.
    /// </summary>
    public string[] getMatchKeys(string imgName)
    {
        List<string> keys = new List<string>();

        foreach (KeyValuePair<string, ShareInfo> pair in table)
        {
            if (pair.Value.shareImg == imgName)
            {
                keys.Add(pair.Key);
            }
        }

        return keys.ToArray();
    }
}
