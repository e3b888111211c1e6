using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The objects of one customizable object that a CharacterCustomizationModelSO drives.
/// </summary>
public class CharacterCustomizationModelInGame
{
    public class GameObjectsRelation
    {
        public bool ConditionsAreInOR;
        public List<GameObject> Conditions;
        public GameObject GO;
    }

    public GameObject GO;
    public List<GameObjectsRelation> AlternativeGO;
    public List<GameObject> RelatedGOs;
    public List<List<GameObject>> NeededGOs;
    public List<List<GameObject>> ExcludedGOs;
    public List<GameObject> RuntimeMaterialSharingGOs;
}
