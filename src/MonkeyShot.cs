/*
 * Serializable data for one bot shot: start position, direction, force and moving-element trigger
 * state.
 */
using System;
using UnityEngine;

[Serializable]
public class MonkeyShot
{
    public Vector3 Position;
    public Vector3 Direction;
    public float Force;
    public MovingElementTriggerData MovingElementTriggerData;
}
