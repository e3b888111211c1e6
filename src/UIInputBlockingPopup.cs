// ------------------------------------------------
// CLASS FOR BLOCK UI INPUT POPUPS WHILE AN POPUP IS OVERLAYING ALL
// ------------------------------------------------
public class UIInputBlockingPopup : UIPopup
{
    // ------------------------------------------------
    // PUBLIC METHODS
    // ------------------------------------------------
    public override void OnBackButton()
    {
        // do nothing, this is a flag popup to block inputs only
    }
}
