using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// How a customization item shows on a customizable object: the child object it switches on,
/// its appearances (materials, textures, tints), blits and the objects it needs or excludes.
/// </summary>
public class CharacterCustomizationModelSO : ScriptableObject
{
    public enum EquipmentUIGroups
    {
        skins,
        ballTrail,
        holeEffect,
        clubs
    }

    [System.Serializable]
    public class GameObjectsRelation
    {
        public enum ConditionRelation
        {
            Single,
            Or,
            And
        }

        public ConditionRelation KConditionRelation;
        public string ConditionName;
        public List<string> ConditionNames;
        public string GOName;
    }

    [System.Serializable]
    public class OtherTexture
    {
        public string TextureName;
        public Texture Texture;
    }

    [System.Serializable]
    public class Appearance
    {
        public Material Material;
        public Texture MainTexture;
        public List<OtherTexture> OtherTextures;
        public bool SetTint;
        public bool IsCustomTintName;
        public string CustomTintName;
        public Color Tint = Color.white;
        public Color Specular = Color.white;
    }

    [System.Serializable]
    public class RelatedModelSpecs
    {
        public string RelatedGOName;
        public List<Appearance> AppearancesList;
    }

    [System.Serializable]
    public class GOAlternatives
    {
        public List<string> GONames;
        public List<int> EquippedItems;
        public List<int> EquippedTypes;
    }

    public EquipmentUIGroups UIGroup;
    public string GOName;
    public Sprite EquipIcon;
    public bool IsTrailRenderer;
    public CharacterCustomizationTrailEffectModelSO TrailEffectModelSO;
    public List<BlitRule> BlitRulesList;
    public List<int> UnequipWhenManuallyEquipped;
    public List<string> RuntimeMaterialSharingGOs;
    public List<GameObjectsRelation> AlternativeGOs;
    public List<RelatedModelSpecs> RelatedModelSpecsList;
    public List<GOAlternatives> NeededObjects;
    public List<GOAlternatives> ExcludedObjects;
    public List<Appearance> AppearancesList;
}
