/*
 * Measures elapsed match time with a Stopwatch. Initialize must run first because it creates the
 * stopwatch and starts it from zero; Pause keeps the elapsed time, UnPause resumes, and StartTime
 * restarts at zero.
 */
using System.Diagnostics;
using UnityEngine;


/// <summary>
/// Maintains Time fluxes within a Golf Match
/// </summary>

public class MatchTime
{
	Stopwatch matchTime ;

	public float TimeMS
	{
        get
        {
           return matchTime.ElapsedMilliseconds;
        }
    }


	public void Initialize()
	{
        matchTime = new Stopwatch();
        StartTime();
    }

	public void StartTime()
    {
        matchTime.Reset();
        matchTime.Start();
    }

	public void Pause()
    {
        matchTime.Stop();
    }

	public void UnPause()
    {
        if (!matchTime.IsRunning)
        {
            matchTime.Start();
        }
    }

	public float MatchTimeSEC
    {
        get
        {
            // Converts milliseconds to seconds: 2500 ms gives 2.5.
            return matchTime.ElapsedMilliseconds * 0.001f;
        }
    }

	public float MatchTimeMS
    {
        get
        {
            return matchTime.ElapsedMilliseconds;
        }
    }

}
