// Game-server stand-in: the client-upgrade part of a session. A player whose session comes from a newer client
// version than their last one gets the upgrade bonus (credited, and announced in session_state.upgrade_bonus); an
// older client than the newest is told an update is available. Settings: GOLF_PREVIOUS_CLIENT_VERSION, the version
// a new player is taken to have played before (none by default), and GOLF_LATEST_CLIENT_VERSION (default: any).
using System;
using golf;

public partial class User
{
    public int ClientVersion = UpgradeSettings.PreviousClientVersion;
}

public static class UpgradeSettings
{
    public const int UpgradeBonusCoins = 500;
    public static readonly int PreviousClientVersion = Read("GOLF_PREVIOUS_CLIENT_VERSION");
    public static readonly int LatestClientVersion = Read("GOLF_LATEST_CLIENT_VERSION");

    private static int Read(string name)
    {
        string value = Environment.GetEnvironmentVariable(name);
        return string.IsNullOrEmpty(value) ? 0 : int.Parse(value);
    }
}

public static partial class Program
{
    private static void AddUpgradeState(User user, create_session data, session_state state)
    {
        if (user.ClientVersion > 0 && data.client_version > user.ClientVersion)
        {
            user.SoftCurrency += UpgradeSettings.UpgradeBonusCoins;
            state.soft_currency = user.SoftCurrency;
            state.upgrade_bonus = new user_info_update
            {
                type = user_info_update.type_enum.SOFT_CURRENCY,
                delta_amount = UpgradeSettings.UpgradeBonusCoins,
                final_amount = (long)user.SoftCurrency
            };
            Log("user " + user.Id + " upgraded from client " + user.ClientVersion + " to " + data.client_version + ": bonus " + UpgradeSettings.UpgradeBonusCoins);
        }
        user.ClientVersion = Math.Max(user.ClientVersion, data.client_version);
        state.is_client_update_available = data.client_version < UpgradeSettings.LatestClientVersion;
    }
}
