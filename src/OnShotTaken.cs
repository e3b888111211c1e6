/*
 * Sends and applies golf shots over the network. Send skips shots during the first gameplay
 * tutorial and during lucky shots. Otherwise it packs the shot's start position, velocity, player
 * id and hole counter into a shot_taken message and sends it over TCP. Receive, subscribed in the
 * constructor, rebuilds the vectors and passes them, with the round-trip time, to the matching
 * player.
 */
using UnityEngine;
using golf;

public class OnShotTaken : BaseCallbackHandler
{
    #region Constructors

    public OnShotTaken()
    {
        RegisterEvent(req.type_enum.SHOT_TAKEN, Receive);
    }

    #endregion

    #region Public Methods

    public static void Send(uint playerId, Vector3 kPos, Vector3 kVelocity)
    {
        if (TutorialManager.Instance.IsInState(typeof(FirstGameplayTutorial)))
        {
            return;
        }

        if (GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingLuckyShot)
        {
            return;
        }

        // The packet id is the game time in milliseconds, rounded; for example, a Time.time of
        // 12.3456 gives 12346.
        var packet_id = Mathf.RoundToInt(Time.time * 1000);

        var shot_start_pos = new vector();
        var shot_start_velocity = new vector();

        var shot_taken_data = new shot_taken();
        shot_taken_data.packet_id = (uint) packet_id;
        // The player id travels in the match_id field, and Receive reads it back from that field.
        shot_taken_data.match_id = playerId;

        var currentGolfPlayer = GameManager.Instance.GetPlayerById(playerId);

        shot_taken_data.hole_id = (uint) currentGolfPlayer.HoleCounter;

        shot_start_pos.x = kPos.x;
        shot_start_pos.y = kPos.y;
        shot_start_pos.z = kPos.z;

        shot_taken_data.position = shot_start_pos;

        shot_start_velocity.x = kVelocity.x;
        shot_start_velocity.y = kVelocity.y;
        shot_start_velocity.z = kVelocity.z;

        shot_taken_data.velocity = shot_start_velocity;

        var req = new req();
        req.type = req.type_enum.SHOT_TAKEN;
        req.shot_taken_data = shot_taken_data;

        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    #endregion

    #region Private Methods

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        var data = e.response.shot_taken_data;
        var position = new Vector3((float) data.position.x, (float) data.position.y, (float) data.position.z);
        var velocity = new Vector3((float) data.velocity.x, (float) data.velocity.y, (float) data.velocity.z);
        var playerId = data.match_id;
        var rtt = (float) data.rtt;

        // Messages whose id matches this client's own id are ignored, so only other players' shots
        // are replayed.
        if (playerId == GolfNetworkManager.Instance.ClientID)
        {
            return;
        }

        var kPlayer = GameManager.Instance.GetPlayerById(playerId);
        // Unknown player ids are dropped without error.
        if (kPlayer != null)
        {
            kPlayer.OnShootFromNetwork(velocity, position, rtt);
        }
    }

    #endregion
}
