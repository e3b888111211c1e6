/*
 * Serializable group holding a friend entry's GameObject and its name, league, rank and winnings
 * Text fields.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
struct UILBFDataIn
{
    public GameObject friendGo;
    public Text tfName;
    public Text tfLeague;
    public Text tfLeagueRank;
    public Text TfWinnings;
}
