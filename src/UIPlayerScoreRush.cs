/*
 * Shows the local player's rush-mode position and tints its outlines, shadows and glow, using the
 * first-place colors at rank 1 and the other set otherwise. It subscribes to RankChanged in Awake
 * and unsubscribes in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPlayerScoreRush : MonoBehaviour
{
    public UILeaderboardPositionText    PositionObject;

    public List<Outline>                outlinesToChange;
    public List<Shadow>                 shadowsToChange;
    
    public Image                        glow;

    public Color firstPositionOutlineColor      = Color.white;
    public Color otherPositionOutlineColor      = Color.white;

    public Color firstPositionGlowColor         = Color.white;
    public Color otherPositionGlowColor         = Color.white;

    public Color firstPositionShadowColor        = Color.white;
    public Color otherPositionShadowColor        = Color.white;
    
    /// <summary>
    /// Last rank applied; a repeated rank is skipped.
    /// </summary>
    private int prevRank;
    
    // ** MONOBEHAVIOUR METHODS ** //
    private void Awake()
    {
        GameManager.Instance.ThePlayer.RankChanged += OnPlayerRankChanged;
    }    
    private void OnDestroy()
    {
        GameManager.Instance.ThePlayer.RankChanged -= OnPlayerRankChanged;
    }

    public void Clear()
    {
        // Resetting to 0 lets the next rank event apply even when it repeats the rank shown before
        // Clear.
        prevRank = 0;

        PositionObject.Clear();
    }

    // ** PUBLIC METHODS ** //
    public void OnPlayerRankChanged(int rank)
    {
        if (rank != prevRank)
        {
            prevRank = rank;

            PositionObject.SetPositionText(rank);
        
            // Shadows are read by the outline index, so shadowsToChange needs at least as many
            // entries as outlinesToChange; any extra shadows are never recolored.
            for (int i = 0; i < outlinesToChange.Count; i++)
            {
                if (rank == 1)
                {
                    outlinesToChange[i].effectColor = firstPositionOutlineColor;
                    shadowsToChange[i].effectColor = firstPositionShadowColor;
                }
                else
                {
                    outlinesToChange[i].effectColor = otherPositionOutlineColor;
                    shadowsToChange[i].effectColor  = otherPositionShadowColor;
                }
            }

            // The glow follows the same rule: rank 1 gets the first-place color and any other rank
            // gets the other color.
            glow.color = rank == 1 ? firstPositionGlowColor : otherPositionGlowColor;
        }
    }
}
