namespace CyveNix
{
	/// <summary>
	/// Keeps the saved state of one promo system (where is game specific).
	/// </summary>
	public abstract class PromoPersistenceDelegate
	{
		public abstract void SaveData(string data);
		public abstract string LoadData();
		public abstract void Reset();
	}
}
