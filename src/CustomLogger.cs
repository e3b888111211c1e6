using UnityEngine;

/// <summary>
/// Writes log lines that start with a coloured prefix naming their part of the game.
/// </summary>
public class CustomLogger : ZalleNo.ILogger
{
    public enum MessageType
    {
        Normal,
        Warning,
        Error,
    }

    private readonly string prefix;

    public CustomLogger(string prefix, Color color)
    {
        this.prefix = RichTextTag.AddRichTextTags(prefix, RichTextTag.Color(color));
    }

    public string BuildLogMessage(string message)
    {
        return prefix + message;
    }

    public void Log(string message, MessageType messageType)
    {
        switch (messageType)
        {
            case MessageType.Warning:
                Debug.LogWarning(BuildLogMessage(message));
                break;
            case MessageType.Error:
                Debug.LogError(BuildLogMessage(message));
                break;
            default:
                Debug.Log(BuildLogMessage(message));
                break;
        }
    }
}
