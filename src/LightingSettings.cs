using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// A copy of the scene's lighting values (ambient, reflections, skybox, fog), to put back later.
/// </summary>
public class LightingSettings
{
    public AmbientMode AmbMode;
    public float AmbIntencity;
    public SphericalHarmonicsL2 AmbProbe;
    public Color[] AmbColors = new Color[4];
    public DefaultReflectionMode RefMode;
    public Cubemap CustomRef;
    public float ReflectIntencity;
    public Material SkyBoxMat;
    public bool Fog;
}
