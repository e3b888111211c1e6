using System.Collections.Generic;
using DALTETEC.JSON;
using Mit_ServicesUtils.TimeOut;
using UnityEngine;
using Xunit;

public class FrameworkTests
{
    class TimeOutHost : MonoBehaviour
    {
    }

    class Listener : TimeOutListener
    {
        public List<string> Fired = new List<string>();

        public void OnTimeOut(string timeoutId)
        {
            Fired.Add(timeoutId);
        }
    }

    [Fact]
    public void DijkstraFindsTheShortestPathToTheGoal()
    {
        // a - b - goal is 1 + 5 long, a - c - goal is 2 + 1: the path goes through c.
        Graph<POI> graph = new Graph<POI>();
        POI a = new POI(), b = new POI(), c = new POI(), goal = new POI { Type = POI.NodeType.Goal };
        graph.Add(a);
        graph.Add(b);
        graph.Add(c);
        graph.Add(goal);
        a.Link(b, 1f);
        b.Link(goal, 5f);
        a.Link(c, 2f);
        c.Link(goal, 1f);

        List<POI> path = null;
        graph.Dijkstra(a, goal, found => path = found);

        Assert.Equal(new[] { a, c, goal }, path);
        Assert.Equal(new[] { b, goal }, graph.Dijkstra(b, goal));
    }

    [Fact]
    public void JsonReadsBackWhatItWrote()
    {
        Dictionary<string, object> data = new Dictionary<string, object>
        {
            { "lists", new List<object> { new List<object> { 1L, -2L }, new List<object>(), 12345678901234L } },
            { "real", 2.5 },
            { "whole real", 3.0 },
            { "text", "a \"quoted\"\nline" },
            { "flag", true },
        };

        Dictionary<string, object> read = (Dictionary<string, object>)Json.Deserialize(Json.Serialize(data));

        List<object> lists = (List<object>)read["lists"];
        Assert.Equal(new List<object> { 1L, -2L }, lists[0]);
        Assert.Empty((List<object>)lists[1]);
        Assert.Equal(12345678901234L, lists[2]);
        Assert.Equal(2.5, read["real"]);
        Assert.Equal(3.0, read["whole real"]);
        Assert.Equal("a \"quoted\"\nline", read["text"]);
        Assert.Equal(true, read["flag"]);
    }

    [Fact]
    public void TimeOutFiresOnceAfterItsSecondsUnlessStopped()
    {
        TimeOutHost host = new GameObject("timeout host").AddComponent<TimeOutHost>();
        Listener listener = new Listener();
        TimeOut fires = NewTimeOut("fires", host, listener, 1f);
        TimeOut stopped = NewTimeOut("stopped", host, listener, 0.5f);

        fires.StartTimeOut();
        stopped.StartTimeOut();
        RunFor(0.25f);
        stopped.StopTimeOut();
        RunFor(0.5f);
        Assert.Empty(listener.Fired);

        RunFor(2f);
        Assert.Equal(new[] { "fires" }, listener.Fired);
        Object.Destroy(host.gameObject);
    }

    static TimeOut NewTimeOut(string id, MonoBehaviour host, TimeOutListener listener, float seconds)
    {
        TimeOut timeOut = new TimeOut(id);
        timeOut.SetComponent(host);
        timeOut.SetTimeOutListener(listener);
        timeOut.SetTimeOutSeconds(seconds);
        return timeOut;
    }

    static void RunFor(float seconds)
    {
        float end = Time.time + seconds;
        while (Time.time < end)
        {
            PlayerLoop.RunFrame();
        }
    }
}
