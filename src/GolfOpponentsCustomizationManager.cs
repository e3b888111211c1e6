using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The looks of the opponents of a match, by player id, made the first time one is asked for.
/// </summary>
public class GolfOpponentsCustomizationManager : Manager<GolfOpponentsCustomizationManager>
{
    public readonly OpponentLooks opponentCustomizationManagers = new OpponentLooks();

    public class OpponentLooks
    {
        private readonly Dictionary<int, OpponentCustomization> looks = new Dictionary<int, OpponentCustomization>();

        public OpponentCustomization this[int playerId]
        {
            get
            {
                OpponentCustomization look;
                if (!looks.TryGetValue(playerId, out look) || look == null)
                {
                    GameObject holder = new GameObject("Opponent" + playerId);
                    holder.transform.SetParent(Instance.transform, false);
                    look = holder.AddComponent<OpponentCustomization>();
                    looks[playerId] = look;
                }
                return look;
            }
        }
    }
}
