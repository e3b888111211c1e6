//IOffset.cs
public interface IOffset
{
    /// <summary>
    /// Exposes a readable and writable integer Offset on implementing objects.
    /// </summary>
    int Offset { get; set; }
}
