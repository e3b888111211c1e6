/*
 * Requests a user's info by id, with a static timeout around the request. OnFriendClick first
 * calls ResetState, which on first use creates the timeout, tied to PlayerData.Instance and
 * limited to 10 seconds. It then starts the timer, records the id and sends the request with
 * OnUserInfoReceived as the callback. A reply stops the timer and passes the data to a new
 * GameActivityUserDetails. If the timer runs out, the listener calls ResetState, which clears the
 * recorded id.
 */
using System;
using UnityEngine;

public static class TEST_UIFriendDetails
{
    const float BS_REQUEST_TIMEOUT = 10f;

    static Mit_ServicesUtils.TimeOut.TimeOut requestTimeOut;
    static string requestedUserId;
    static Action<golf.user_data> afg;
    static RequestTimeOutListener timeOutListener = new RequestTimeOutListener();

    class RequestTimeOutListener : Mit_ServicesUtils.TimeOut.TimeOutListener
    {
        public void OnTimeOut(string timeoutId)
        {
            TEST_UIFriendDetails.OnTimeOut();
        }
    }

    public static void OnFriendClick(string userId)
    {
        // This must run before StartTimeOut, because on the first click requestTimeOut is still
        // null until ResetState creates it. On later clicks it stops the earlier timer.
        ResetState();

        requestTimeOut.StartTimeOut();
        requestedUserId = userId;

        OnGetUserInfo.SendUserInfoRequest(userId, OnUserInfoReceived);
    }

    static void ResetState()
    {
        if (requestTimeOut != null)
        {
            requestTimeOut.StopTimeOut();
        }
        else
        {
            requestTimeOut = new Mit_ServicesUtils.TimeOut.TimeOut("TEST_UIFriendDetails");
            requestTimeOut.SetComponent(PlayerData.Instance);
            requestTimeOut.SetTimeOutListener(timeOutListener);
            requestTimeOut.SetTimeOutSeconds(BS_REQUEST_TIMEOUT);
        }

        requestedUserId = string.Empty;
    }

    static void OnUserInfoReceived(golf.user_data userData)
    {
        // The timer is stopped before the data is handled, so a reply that arrives in time does
        // not later trigger OnTimeOut.
        requestTimeOut.StopTimeOut();

        CoreUserDetails details = new CoreUserDetails(userData.user_id, userData.display_name);
        GameActivityUserDetails gameActivityDetails = new GameActivityUserDetails();
        gameActivityDetails.OnUserInfoResponse(userData);
    }

    static void OnTimeOut()
    {
        // Stops the timer and empties requestedUserId.
        ResetState();
    }
}
