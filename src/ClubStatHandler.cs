using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stats of the club the ball is hit with: one config per club level for each stat.
/// </summary>
public class ClubStatHandler : MonoBehaviour
{
    [Serializable]
    public class PowerConfigData
    {
        public float Amplitude = 0.25f;
        public AnimationCurve AnimationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    }

    [Serializable]
    public class ParabolicPowerConfigData
    {
        public AnimationCurve AnimationCurve = AnimationCurve.Linear(0f, 0f, 1f, 20f);
    }

    [Serializable]
    public class AccuracyConfigData
    {
        public float Malus = 1f;
        public float Value = 1f;
    }

    [Serializable]
    public class ControlConfigData
    {
        [Range(0f, 1f)]
        public float PowerThreshold = 0.79f;
        public float MinSpeed = 2f;
        public float MaxSpeed = 4f;
    }

    [Serializable]
    public class GuideLineConfigData
    {
        public float AlphaColorMultiplier = 1f;
        public AnimationCurve Curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    }

    [Serializable]
    public class ParabolicGuideLineConfigData
    {
        public float ParabolicCurveMultiplier = 1f;
    }

    [SerializeField] private List<PowerConfigData> powerConfigs = new List<PowerConfigData> { new PowerConfigData() };
    [SerializeField] private List<ParabolicPowerConfigData> parabolicPowerConfigs = new List<ParabolicPowerConfigData> { new ParabolicPowerConfigData() };
    [SerializeField] private List<AccuracyConfigData> accuracyConfigs = new List<AccuracyConfigData> { new AccuracyConfigData() };
    [SerializeField] private List<ControlConfigData> controlConfigs = new List<ControlConfigData> { new ControlConfigData() };
    [SerializeField] private List<GuideLineConfigData> guideLineConfigs = new List<GuideLineConfigData> { new GuideLineConfigData() };
    [SerializeField] private List<ParabolicGuideLineConfigData> parabolicGuideLineConfigs = new List<ParabolicGuideLineConfigData> { new ParabolicGuideLineConfigData() };

    public PowerConfigData PowerConfig { get { return powerConfigs[powerLevel]; } }
    public ParabolicPowerConfigData ParabolicPowerConfig { get { return parabolicPowerConfigs[powerLevel]; } }
    public AccuracyConfigData AccuracyConfig { get { return accuracyConfigs[accuracyLevel]; } }
    public ControlConfigData ControlConfig { get { return controlConfigs[guidelineLevel]; } }
    public GuideLineConfigData GuideLineConfig { get { return guideLineConfigs[guidelineLevel]; } }
    public ParabolicGuideLineConfigData ParabolicGuideLineConfig { get { return parabolicGuideLineConfigs[guidelineLevel]; } }

    private int powerLevel;
    private int accuracyLevel;
    private int guidelineLevel;

    public void SetClubConfig(ClubStatType type, int level)
    {
        switch (type)
        {
            case ClubStatType.Power:
                powerLevel = Mathf.Clamp(level, 0, Mathf.Min(powerConfigs.Count, parabolicPowerConfigs.Count) - 1);
                break;
            case ClubStatType.Accuracy:
                accuracyLevel = Mathf.Clamp(level, 0, accuracyConfigs.Count - 1);
                break;
            case ClubStatType.Guideline:
                guidelineLevel = Mathf.Clamp(level, 0, Mathf.Min(controlConfigs.Count, Mathf.Min(guideLineConfigs.Count, parabolicGuideLineConfigs.Count)) - 1);
                break;
        }
    }
}
