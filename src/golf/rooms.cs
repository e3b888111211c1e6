using System.Collections.Generic;

namespace golf
{
    public class room_invite_request
    {
        public string room_pid;
        public string host_id;
        public string friend_id;
    }

    public class room_invite_response
    {
        public bool accept;
        public string room_pid;
        public string user_id;
    }

    public class room_leave
    {
        public string user_id;
        public string room_pid;
    }

    public class room_response
    {
        public enum response_to_enum
        {
            CreateRoomResponse,
            GetInvitesResponse,
            InviteResponse,
            GetRoomResponse,
            StartMatchResponse,
            UpdatedInvitesResponse,
            LeaveRoomResponse,
            UpdateRoomStatusResponse
        }

        public enum result_enum
        {
            Success,
            StartMatchAborted,
            Fail
        }

        public response_to_enum type;
        public result_enum result;
        public string room_pid;
        public string host_id;
    }

    public class room_start_match_request
    {
        public string user_id;
        public string room_pid;
        public customization_info player_customization;
        public string session_id;
        public int client_version;
    }

    public class room_start_match_response
    {
        public bool accept;
        public customization_info player_customization;
        public string session_id;
        public int client_version;
    }

    public class room_status_changed
    {
        public enum status_enum
        {
            None,
            AllSeatsReady,
            GoToBuildPage,
            HostDataReady,
            READY
        }

        public string room_pid;
        public string host_id;
        public int tier_id = -1;
        public int countdown;
        public status_enum room_status;
        public List<string> joined_users = new List<string>();
        public List<string> invited_users = new List<string>();
        public List<string> playing_users = new List<string>();
    }
}
