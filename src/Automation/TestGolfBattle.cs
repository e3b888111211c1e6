/*
 * A MonoBehaviour with no members; within this file the name Object means System.Object, not
 * UnityEngine.Object.
 */
using System;

using UnityEngine;

using Object = System.Object;

namespace Automation
{ 
    public class TestGolfBattle : MonoBehaviour
    {
    }
}
