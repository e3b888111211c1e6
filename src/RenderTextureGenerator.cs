using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes the square render textures customization blits draw into, one list per group name.
/// </summary>
public class RenderTextureGenerator : Manager<RenderTextureGenerator>
{
    private readonly Dictionary<string, List<RenderTexture>> generated = new Dictionary<string, List<RenderTexture>>();

    public RenderTexture GenerateRenderTexture(int size, string group)
    {
        RenderTexture texture = new RenderTexture(size, size, 0);
        texture.name = group + "_" + size;
        List<RenderTexture> list;
        if (!generated.TryGetValue(group, out list))
        {
            list = new List<RenderTexture>();
            generated.Add(group, list);
        }
        list.Add(texture);
        return texture;
    }
}
