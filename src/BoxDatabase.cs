/// <summary>
/// Box looks by category name ("common", "premium", "vip", "free", ...).
/// </summary>
public class BoxDatabase : Database<BoxData>
{
}
