/*
 * Bakes a Gradient into a one-pixel-high texture and feeds it to a UI material as an
 * IMaterialModifier. Resample fills the texture, and OnValidate reruns it whenever the inspector
 * changes. Each GetModifiedMaterial call replaces the previously built material with a fresh copy
 * of the base material. It then passes that copy the texture, the sprite's rect, the offset and
 * the angle. EncodeTextureToPNG builds the texture on first use if needed.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode()]
public class MultiGradient : MonoBehaviour, IMaterialModifier {
    private Texture2D _tex;

    [SerializeField]
    private float angle = 0f;

    public enum TextureSize {
	    /// <summary>
	    /// Each value is a power-of-two exponent: _32 is 5 (2^5 = 32), _64 is 6, and so on up to
	    /// _2048 at 11.
	    /// </summary>
	    _32=5,_64,_128,_256,_512,_1024,_2048
    }

    [SerializeField]
    private Gradient gradient = new Gradient();

    [SerializeField]
    private TextureSize textureSize = TextureSize._256;

    [SerializeField]
    private Vector2 offset = Vector2.zero;

    private Material sharedMaterial;

    private Image imageComponent;

    void OnValidate() {
        Resample();
        if( sharedMaterial != null )
        {
            ApplyParametersToMaterial();
        }
	}
    #region IMaterialModifier implementation
    public Material GetModifiedMaterial(Material baseMaterial)
    {
        if( sharedMaterial != null )
        {
            // Each call builds a new copy, so the previous one is destroyed to keep only one
            // alive.
            DestroyImmediate( sharedMaterial );
        }

        if( imageComponent == null )
        {
            imageComponent = GetComponent<Image>();
        }

        sharedMaterial = new Material(baseMaterial);
        sharedMaterial.name = "PIPPO";
        sharedMaterial.hideFlags = HideFlags.HideAndDontSave;

        Vector4 newMaterialBounds = new Vector4(0,0,1,1);
        if( imageComponent != null && imageComponent.sprite != null )
        {
            // Packs the sprite's origin in the atlas with the reciprocals of its size, so a rect
            // 128 pixels wide stores 1/128 = 0.0078125.
            newMaterialBounds = new Vector4(imageComponent.sprite.textureRect.x, imageComponent.sprite.textureRect.y, 1.0f/imageComponent.sprite.textureRect.width, 1.0f/imageComponent.sprite.textureRect.height);
        }
        // This needs sharedMaterial to be non-null, so it must come after the copy is created.
        ApplyParametersToMaterial();
        sharedMaterial.SetTexture( "_AddedTex", _tex );
        sharedMaterial.SetVector( "_SpriteRect", newMaterialBounds );
        return sharedMaterial;
    }
    #endregion

    public byte[] EncodeTextureToPNG()
    {
        if( _tex == null )
        {
            Resample();
        }
        return _tex.EncodeToPNG();
    }

    private void ApplyParametersToMaterial()
    {
        sharedMaterial.SetFloat( "_OffsetX", offset.x );
        sharedMaterial.SetFloat( "_OffsetY", offset.y );
        sharedMaterial.SetFloat( "_Angle", angle );
    }

    private void Resample(){
        // The enum value is the exponent, so _256 (8) gives 2^8 = 256 pixels.
        int size = (int)Mathf.Pow(2, (int)textureSize);
        int height = 1;

        if( _tex == null )
        {
            _tex = new Texture2D(size, height, TextureFormat.ARGB32, false);
        }

        // Handles a textureSize changed after the texture already exists.
        if( size != _tex.width || height != _tex.height )
        {
            _tex.Resize(size, height);
        }

        for (var i = 0; i < height; i++) {
            for (var j = 0; j < size; j++) {
                // Divides by size - 1 so the first pixel samples 0 and the last samples exactly 1;
                // for 32 pixels, pixel 31 gives 31/31.
                _tex.SetPixel(j, i, gradient.Evaluate(j / (size -1f)));
            }
        }
        _tex.Apply();
    }
}
