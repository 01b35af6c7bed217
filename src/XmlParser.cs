using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;

/// <summary>
/// Reads a list of T from XML such as <rows><row><key>A</key><text>B</text></row></rows>: each
/// child of the root is one row, and each child element or attribute of a row sets the public
/// field of T with the same name. Fields the row does not name keep the value new T() gave them.
/// </summary>
public class XmlParser
{
    /// <summary>
    /// Reads the TextAsset at the Resources path; a missing file gives an empty list.
    /// </summary>
    public static List<T> Read<T>(string path) where T : new()
    {
        return Read<T>(path, false, false, false);
    }

    /// <summary>
    /// With isText the first argument is the XML itself, otherwise a Resources path. The two
    /// middle flags change nothing for this plain format (every caller passes false).
    /// </summary>
    public static List<T> Read<T>(string pathOrText, bool reserved1, bool reserved2, bool isText) where T : new()
    {
        string xmlText;

        if (isText)
        {
            xmlText = pathOrText;
        }
        else
        {
            TextAsset asset = Resources.Load<TextAsset>(pathOrText);
            xmlText = (asset != null) ? asset.text : null;
        }

        List<T> result = new List<T>();

        if (string.IsNullOrEmpty(xmlText))
        {
            return result;
        }

        XmlDocument doc = new XmlDocument();
        doc.LoadXml(xmlText);

        foreach (XmlNode rowNode in doc.DocumentElement.ChildNodes)
        {
            if (rowNode.NodeType != XmlNodeType.Element)
            {
                continue;
            }

            T row = new T();
            object boxed = row;

            foreach (XmlAttribute attr in rowNode.Attributes)
            {
                setField(boxed, attr.Name, attr.Value);
            }

            foreach (XmlNode fieldNode in rowNode.ChildNodes)
            {
                if (fieldNode.NodeType == XmlNodeType.Element)
                {
                    setField(boxed, fieldNode.Name, fieldNode.InnerText);
                }
            }

            result.Add((T)boxed);
        }

        return result;
    }

    /// <summary>
    /// Names that are not public fields of the row type are skipped, and so is an empty value for
    /// a field that is not a string, which keeps its default.
    /// </summary>
    private static void setField(object row, string name, string value)
    {
        FieldInfo field = row.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);

        if (field == null
            || (field.FieldType != typeof(string) && value.Trim().Length == 0))
        {
            return;
        }

        field.SetValue(row, parseValue(field.FieldType, value));
    }

    private static object parseValue(System.Type type, string value)
    {
        if (type == typeof(string))
        {
            return value;
        }

        string trimmed = value.Trim();

        if (type.IsEnum)
        {
            // Enum.Parse takes either the name or the number.
            return System.Enum.Parse(type, trimmed);
        }

        if (type == typeof(bool))
        {
            if (trimmed == "1") return true;
            if (trimmed == "0") return false;
            return bool.Parse(trimmed);
        }

        return System.Convert.ChangeType(trimmed, type, CultureInfo.InvariantCulture);
    }
}
