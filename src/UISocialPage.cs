using UnityEngine;
using TorroLor.MUGOlf;

/// <summary>
/// The friends page: a friends tab and an inbox tab (gifts). It opens on SocialTab.
/// </summary>
public class UISocialPage : UIPage
{
    public enum SocialTabs
    {
        Friends,
        Inbox
    }

    public static SocialTabs SocialTab = SocialTabs.Friends;

    [SerializeField] private UITabButtonSelector btFriendsTab;
    [SerializeField] private UITabButtonSelector btInboxTab;
    [SerializeField] private GameObject friendsContent;
    [SerializeField] private GameObject inboxContent;
    [SerializeField] private GameObject backButtonGo;

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();

        UIHeader header = UIManager.Instance.Show<UIHeader>();
        header.SetupLayout(UIHeader.Layout.ShowPageName);
        header.SetPageDescriptionText(LocalizationManager.Instance.GetLocaleString("menu_friends"));
        UIManager.Instance.Show<UIFooter>().SelectButton(FooterButtonIds.FRIENDS);

        btFriendsTab.Setup("menu_friends", false);
        btInboxTab.Setup("menu_gifts", false);
        ShowTab(SocialTab);
    }

    protected override void InvokeHideEnd()
    {
        SocialTab = SocialTabs.Friends;
        base.InvokeHideEnd();
    }

    public void ToggleBackButton(bool show)
    {
        backButtonGo.SetActive(show);
    }

    public void OnDisconnectReceived()
    {
        UIManager.Instance.HideAll<UIPopup>();
        UIManager.Instance.Show<UIMain>();
    }

    private void ShowTab(SocialTabs tab)
    {
        SocialTab = tab;
        btFriendsTab.SetSelected(tab == SocialTabs.Friends);
        btInboxTab.SetSelected(tab == SocialTabs.Inbox);
        friendsContent.SetActive(tab == SocialTabs.Friends);
        inboxContent.SetActive(tab == SocialTabs.Inbox);
        if (tab == SocialTabs.Friends) friendsList.Fill(); else inboxList.Fill();
    }

    public void Signal_OnFriendsTabRelease()
    {
        ShowTab(SocialTabs.Friends);
    }

    public void Signal_OnInboxTabRelease()
    {
        ShowTab(SocialTabs.Inbox);
    }

    // The inbox's buttons: the gift popup, to send gifts or to ask for them.
    public void Signal_OnSendGiftsRelease()
    {
        UIManager.Instance.Show<UIGiftPopup>().Setup(true);
    }

    public void Signal_OnRequestGiftsRelease()
    {
        UIManager.Instance.Show<UIGiftPopup>().Setup(false);
    }

    public void Signal_OnBackRelease()
    {
        OnBackButton();
    }

    [SerializeField] private UIFriendsList friendsList;
    [SerializeField] private UIInboxList inboxList;
}
