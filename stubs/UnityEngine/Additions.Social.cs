// Stand-in for the Unity engine: members the social part of the game calls.
namespace UnityEngine.UI
{
    public partial class InputField
    {
        public virtual void OnSelect(EventSystems.BaseEventData eventData) { ActivateInputField(); }
    }
}
