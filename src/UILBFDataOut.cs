/*
 * Holds the same friend-row fields as UILBFDataIn, without the winnings text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
struct UILBFDataOut
{
    public GameObject friendGo;
    public Text tfName;
    public Text tfLeague;
    public Text tfLeagueRank;
}
