using UnityEngine;

/// <summary>
/// The call carries no data; implementers re-read the badge state themselves.
/// </summary>
public interface IPromoBadgeListener
{
    /// <summary>
    /// Called when the badge state changed and needs to be refreshed
    /// </summary>
    void OnRefreshBadgeState();
}
