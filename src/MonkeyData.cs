/*
 * Declares the MonkeyMode, MonkeyRecordStatus and Rate enums, plus a serializable struct that
 * describes a shop currency icon.
 */
using UnityEngine;

public enum MonkeyMode{Learning,Testing,Playing};
public enum MonkeyRecordStatus{NotTested,Tested,Discarded};
public enum Rate{None,LowRate,MedRate,HighRate,Always};

[System.Serializable]
public struct ShopCurrencyIcon
{
    [SerializeField] public Sprite Sprite;
    [SerializeField] public bool UseMask;
    [SerializeField] public Vector2 SizeDelta;
}
