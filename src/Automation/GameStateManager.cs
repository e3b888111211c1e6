/*
 * Declares five classes with no members and a GameStateManager MonoBehaviour that also has no
 * fields or methods.
 */
using UnityEngine;

namespace Automation
{
    public class GameStateGameplay
    {
    }

    public class MainState
    {
    }

    public class SubState
    {
    }

    public class PopUpstate
    {
    }

    public class StateChangeEvent
    {
    }


    public class GameStateManager : UnityEngine.MonoBehaviour
    {
    }
}
