using System.Reflection;
using UnityEngine;
using Xunit;

// The match rules that rest on a player's ball (kept apart from MatchTests: they build once the
// gameplay classes do).
public class MatchPlayTests
{
    static GolfPlayer NewPlayer(out BallCollision ball)
    {
        if (GameConstants.Instance == null)
        {
            GameObject constants = new GameObject("GameConstants");
            constants.SetActive(false);
            constants.AddComponent<GameConstants>();
            constants.SetActive(true);
        }
        GameObject go = new GameObject("Player");
        go.SetActive(false);
        GolfPlayer player = go.AddComponent<GolfPlayer>();
        GameObject ballObject = new GameObject("Ball");
        ballObject.transform.SetParent(go.transform);
        Rigidbody body = ballObject.AddComponent<Rigidbody>();
        ballObject.AddComponent<SphereCollider>();
        ball = ballObject.AddComponent<BallCollision>();
        ballObject.AddComponent<BallPhysics>();
        GameObject stats = new GameObject("ClubStatHandler");
        stats.transform.SetParent(go.transform);
        stats.AddComponent<ClubStatHandler>();
        typeof(GolfPlayer).GetField("ballRigidbody", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(player, body);
        go.SetActive(true);
        return player;
    }

    [Fact]
    public void ShotVelocityFollowsTheClubPowerCurveAndIsLoftedOnSand()
    {
        BallCollision ball;
        GolfPlayer player = NewPlayer(out ball);
        ClubStatHandler.PowerConfigData power = player.PlayerClubStatHandler.PowerConfig;
        power.Amplitude = 0.5f;
        power.AnimationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

        Vector3 velocity = player.GetInitialVelocity(0.5f, Vector3.forward);
        Assert.Equal((0.5f + 0.5f * 0.5f) * player.PowMultiplier, velocity.z, 3);
        Assert.Equal(0f, velocity.y, 3);

        typeof(BallCollision).GetField("terrainType", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ball, TerrainType.Sand);
        player.PlayerClubStatHandler.ParabolicPowerConfig.AnimationCurve = AnimationCurve.Linear(0f, 0f, 1f, 10f);
        Vector3 lofted = player.GetInitialVelocity(0.5f, Vector3.forward);
        Assert.Equal(velocity.magnitude * 5f, lofted.magnitude, 2);
        Assert.Equal(GameConstants.Instance.GameConstantsSO.ShootAngleOnSand, Vector3.Angle(lofted, Vector3.forward), 1);
    }

    [Fact]
    public void ClassicRankPutsAFinishedHoleFirstThenTheLowerScoreAndTheLocalPlayerLastOnATie()
    {
        BallCollision ball;
        GolfPlayer me = NewPlayer(out ball);
        GolfPlayer other = NewPlayer(out ball);
        FieldInfo finished = typeof(GolfPlayer).GetField("lastHoleCompleted", BindingFlags.Instance | BindingFlags.NonPublic);
        typeof(GolfPlayer).GetField("playerType", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(other, GolfPlayer.PlayerTypes.Opponent);
        IngameRankManager rank = new IngameRankManager();

        me.SetTotalScore(5);
        other.SetTotalScore(3);
        Assert.Equal(1, rank.CompareInClassic(me, other));
        finished.SetValue(me, true);
        Assert.Equal(-1, rank.CompareInClassic(me, other));
        finished.SetValue(other, true);
        other.SetTotalScore(0);
        Assert.Equal(-1, rank.CompareInClassic(me, other));
        other.SetTotalScore(5);
        Assert.Equal(1, rank.CompareInClassic(me, other));
    }
}
