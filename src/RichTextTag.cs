using UnityEngine;

/// <summary>
/// A rich-text tag pair (e.g. &lt;b&gt;...&lt;/b&gt;) to wrap around a text.
/// </summary>
public class RichTextTag
{
    private readonly string openTag;
    private readonly string closeTag;

    private RichTextTag(string openTag, string closeTag)
    {
        this.openTag = openTag;
        this.closeTag = closeTag;
    }

    public static RichTextTag Bold()
    {
        return new RichTextTag("<b>", "</b>");
    }

    public static RichTextTag Color(UnityEngine.Color color)
    {
        return new RichTextTag("<color=#" + ToHex(color.r) + ToHex(color.g) + ToHex(color.b) + ToHex(color.a) + ">", "</color>");
    }

    public static string AddRichTextTags(string text, RichTextTag tag)
    {
        return tag.openTag + text + tag.closeTag;
    }

    private static string ToHex(float channel)
    {
        return Mathf.RoundToInt(Mathf.Clamp01(channel) * 255f).ToString("X2");
    }
}
