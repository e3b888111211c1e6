/// <summary>
/// Lists the reveal effect kinds Premium, Vip and Random, marked serializable.
/// </summary>
[System.Serializable]
public enum RevealEffectsTypes
{
	Premium,
	Vip,
	Random
}
