namespace GoliathSimple
{
	public enum Result
	{
		InvalidResult = -1,
		Success = 0,
		InvalidEvent = 1,
		InvalidKey = 2,
		InvalidValue = 3
	}
}
