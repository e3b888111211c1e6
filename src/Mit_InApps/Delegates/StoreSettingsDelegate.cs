namespace Mit_InApps.Delegates
{
    public interface StoreSettingsDelegate
    {
        void OnStoreInitialized(bool success);
    }
}
