/*
 * Makes a set of mesh renderers see-through while something is hidden behind them, and restores
 * them afterwards. Start keeps a copy of each renderer's material. OnTargetBeeinCovered can swap
 * in per-index transparent materials, and it can start one coroutine per renderer that fades the
 * color property's alpha down to MinAlpha. OnTargetBeeinView reverses this: it fades back up to
 * MaxAlpha and then puts the saved material back. hasCoverredSet makes the two calls act as a
 * toggle, so a repeated call in the same state does nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CameraCoverObject : MonoBehaviour
{
    /// <summary>
    /// Renderers and TransparentMaterial are matched by index, so with changeMaterial on
    /// TransparentMaterial needs at least as many entries as Renderers.
    /// </summary>
    public List<MeshRenderer> Renderers;
    public List<Material> TransparentMaterial;
    [HideInInspector]
    public bool IsCovering = false;
    public bool changeMaterial = true;
    public bool LerpTransparentLikeDiablo = true;
    public string LerpFieldName = "_Color";
    public float MinAlpha = 0.3f;
    public float MaxAlpha = 1f;
    public float FadeSpeed = 1.2f;
    private Material[] originalMaterials;
    /// <summary>
    /// Written by every fade-out and shared by all renderers, so a fade-in uses the RGB captured by
    /// whichever fade-out started last.
    /// </summary>
    private Color originalFadeColor;
    /// <summary>
    /// Holds one running fade per renderer slot, so a new fade on a slot can stop the old one first
    /// instead of both fighting over the alpha.
    /// </summary>
    private Coroutine[] fadeTransparencyCoroutine;
    private bool hasCoverredSet = false;

    // lerp field id for set color
    private int lerpFieldPropertyId;

    private void Awake()
    {
        // Resolved once here, so changing LerpFieldName after Awake has no effect on the fades.
        lerpFieldPropertyId = Shader.PropertyToID(LerpFieldName);
    }

    void Start()
    {
        //create a new array with the same lenght of render we want to modify
        if (Renderers != null)
        {
            //we create a new one, we don't rely only on material change, we cannot test for out material have alpha color ability
            originalMaterials = new Material[Renderers.Count];
            fadeTransparencyCoroutine = new Coroutine[Renderers.Count];
            for (int i = 0; i < Renderers.Count; i++)
            {
                if (Renderers[i] != null)
                {
                    // Saved as a separate copy so that SetColor calls made during fades never
                    // alter it; a null renderer leaves its slot null.
                    originalMaterials[i] = Instantiate(Renderers[i].material);
                }
            }
        }
    }

    private void OnDisable()
    {
        for (int i = 0; i < Renderers.Count; i++)
        {
            if (Renderers[i] != null)
            {
                // Hands out a fresh copy, so the saved material itself stays untouched for later
                // restores.
                Renderers[i].material = Instantiate(originalMaterials[i]);
            }
        }
        hasCoverredSet = false;
    }

    public void OnTargetBeeinCovered()
    {
        // Only the first call after a reveal does anything, which keeps repeated cover events from
        // restarting the fade.
        if (!hasCoverredSet)
        {
            if (changeMaterial)
            {
                for (int i = 0; i < Renderers.Count; i++)
                {
                    if (Renderers[i] != null)
                    {
                        Renderers[i].material = Instantiate(TransparentMaterial[i]);
                    }
                }
            }
            if (LerpTransparentLikeDiablo)
            {
                for (int i = 0; i < Renderers.Count; i++)
                {
                    if (fadeTransparencyCoroutine[i] != null)
                    {
                        StopCoroutine(fadeTransparencyCoroutine[i]);
                    }
                    if (Renderers[i] != null)
                    {
                        fadeTransparencyCoroutine[i] = StartCoroutine(LerpTransparencyZero(Renderers[i]));
                    }
                }
            }
            hasCoverredSet = true;
        }
    }

    public void OnTargetBeeinView()
    {
        // StartCoroutine cannot run on an inactive object, so the reveal is skipped then and
        // hasCoverredSet stays true.
        if (hasCoverredSet && gameObject.activeInHierarchy)
        {
            // When fading is on, the swap back to the original material happens at the end of
            // LerpTransparencyOne instead.
            if (changeMaterial && !LerpTransparentLikeDiablo)
            {
                for (int i = 0; i < Renderers.Count; i++)
                {
                    if (Renderers[i] != null)
                    {
                        Renderers[i].material = Instantiate(originalMaterials[i]);
                    }
                }
            }
            if (LerpTransparentLikeDiablo)
            {
                for (int i = 0; i < Renderers.Count; i++)
                {
                    if (fadeTransparencyCoroutine[i] != null)
                    {
                        StopCoroutine(fadeTransparencyCoroutine[i]);
                    }
                    if (Renderers[i] != null)
                    {
                        fadeTransparencyCoroutine[i] = StartCoroutine(LerpTransparencyOne(Renderers[i], i));
                    }
                }
            }
            hasCoverredSet = false;
        }
    }

    IEnumerator LerpTransparencyZero(MeshRenderer Rend)
    {
        originalFadeColor = Rend.material.GetColor(lerpFieldPropertyId);

        float alpha = originalFadeColor.a;

        // With FadeSpeed 1.2 the step is 0.06, so from alpha 1 the loop sets 1.00, 0.94 … 0.34
        // over 12 frames, and the line after it snaps the alpha to exactly 0.3.
        while (alpha > MinAlpha)
        {
            Rend.material.SetColor(lerpFieldPropertyId, new Color(originalFadeColor.r, originalFadeColor.g, originalFadeColor.b, alpha));
            alpha -= 0.05f * FadeSpeed;
            yield return new WaitForEndOfFrame();
        }
        Rend.material.SetColor(lerpFieldPropertyId, new Color(originalFadeColor.r, originalFadeColor.g, originalFadeColor.b, MinAlpha));
    }

    IEnumerator LerpTransparencyOne(MeshRenderer Rend, int index = 0)
    {
        // Starts from the current alpha, so a reveal that interrupts a fade-out continues from
        // wherever that fade had reached.
        float alpha = Rend.material.GetColor(lerpFieldPropertyId).a;
        while (alpha < MaxAlpha)
        {
            Rend.material.SetColor(lerpFieldPropertyId, new Color(originalFadeColor.r, originalFadeColor.g, originalFadeColor.b, alpha));
            alpha += 0.05f * FadeSpeed;
            yield return new WaitForEndOfFrame();
        }
        Rend.material.SetColor(lerpFieldPropertyId, new Color(originalFadeColor.r, originalFadeColor.g, originalFadeColor.b, MaxAlpha));
        
        if (changeMaterial)
        {
            // Assigns the saved material itself rather than a copy, unlike the other restore
            // paths.
            Rend.material = originalMaterials[index];
        }
    }
}
