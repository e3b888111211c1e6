/// <summary>
/// Makes the UIObjects of one type for a UISystem
/// </summary>
public interface IFactory
{
}
