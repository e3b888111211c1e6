using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives the renderers listed the material of this object's renderer whenever it changes.
/// </summary>
public class MaterialSharer : MonoBehaviour
{
    public List<Renderer> SharingRenderers = new List<Renderer>();

    public void OnMaterialChanged()
    {
        Renderer source = GetComponent<Renderer>();
        if (source == null)
        {
            return;
        }
        foreach (Renderer target in SharingRenderers)
        {
            if (target != null)
            {
                target.sharedMaterials = source.sharedMaterials;
            }
        }
    }
}
