public enum ClubStatType
{
    Accuracy,
    Power,
    Guideline
}
