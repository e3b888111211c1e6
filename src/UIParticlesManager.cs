using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the menu particle systems by group, so pages and popups can pause the ones behind them and play them again.
/// </summary>
public class UIParticlesManager : Manager<UIParticlesManager>
{
    private readonly Dictionary<ParticleType, List<ParticleSystem>> particles = new Dictionary<ParticleType, List<ParticleSystem>>();
    private readonly Dictionary<ParticleType, bool> playing = new Dictionary<ParticleType, bool>();

    private List<ParticleSystem> GetGroup(ParticleType type)
    {
        List<ParticleSystem> group;
        if (!particles.TryGetValue(type, out group))
        {
            group = new List<ParticleSystem>();
            particles[type] = group;
        }
        return group;
    }

    public void SubscribeParticleSystem(ParticleSystem particleSystem, ParticleType type)
    {
        List<ParticleSystem> group = GetGroup(type);
        if (particleSystem == null || group.Contains(particleSystem))
        {
            return;
        }
        group.Add(particleSystem);
        if (IsPlayingParticles(type))
        {
            particleSystem.Play(true);
        }
        else
        {
            particleSystem.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        }
    }

    public void UnSubscribeParticleSystem(ParticleSystem particleSystem, ParticleType type)
    {
        GetGroup(type).Remove(particleSystem);
    }

    public bool IsPlayingParticles(ParticleType type)
    {
        bool value;
        return !playing.TryGetValue(type, out value) || value;
    }

    public void PlayAllParticles(ParticleType type)
    {
        playing[type] = true;
        List<ParticleSystem> group = GetGroup(type);
        group.RemoveAll(p => p == null);
        for (int i = 0; i < group.Count; i++)
        {
            group[i].Play(true);
        }
    }

    public void StopAllParticles(ParticleType type, bool stopEmitting)
    {
        playing[type] = false;
        List<ParticleSystem> group = GetGroup(type);
        group.RemoveAll(p => p == null);
        for (int i = 0; i < group.Count; i++)
        {
            group[i].Stop(true, stopEmitting ? ParticleSystemStopBehavior.StopEmitting : ParticleSystemStopBehavior.StopEmittingAndClear);
        }
    }
}
