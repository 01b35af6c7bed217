using System.Collections.Generic;

/// <summary>
/// The analytics event name sent for each game moment, read from the analysis table: "PLAY_PL"
/// the prologue, "PLAY_EP<n>" episode n, "PLAY_END" an ending, "ITEM_<id>" an item bought.
/// </summary>
public class AnalyzeTable
{
    private const string TablePath = "global/data/AnalyzeTable";

    public class AnalyzeItem
    {
        public string Key = string.Empty;
        public string ItemName = string.Empty;
    }

    private Dictionary<string, AnalyzeItem> table = new Dictionary<string, AnalyzeItem>();

    public AnalyzeTable()
    {
        List<AnalyzeItem> items = XmlParser.Read<AnalyzeItem>(TablePath);

        for (int i = 0; i < items.Count; i++)
        {
            table[items[i].Key] = items[i];
        }
    }

    /// <summary>
    /// Null for a key the table does not list; no event is sent then.
    /// </summary>
    public AnalyzeItem getItem(string key)
    {
        AnalyzeItem item;
        return table.TryGetValue(key, out item) ? item : null;
    }
}
