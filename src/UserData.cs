// Another user's details as the server answers them (user info).
public class UserData
{
    public CoreUserDetails CoreDetails { get; private set; }

    public UserData(golf.user_data data)
    {
        CoreDetails = new CoreUserDetails(data.user_id, data.display_name);
    }
}
