using golf;

// What the next create_session sends, and the ban state the server answered.
public class LoginData
{
    public create_session.realm_enum realm;
    public string authentication_token;
    public string alternate_token;
    public string username;
    public string password;
    public bool banned;
    public string bannedDisplayName;
    public bool offlineMode;
}
