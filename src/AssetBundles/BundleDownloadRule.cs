namespace AssetBundles
{
    /// <summary>
    /// Determines what download procedure a bundle should use when tried to be loaded
    /// </summary>
    public enum BundleDownloadRule
    {
        /// <summary>
        /// If not already cached it's simply not available.
        /// </summary>
        Local,

        /// <summary>
        /// Download will start when queried, but load will only happen after the downloading finished.
        /// </summary>
        External,

        /// <summary>
        /// Download will only start automatically on a fine WIFI connection but queue, however load can happen immediately.
        /// Downloads can also be triggered manually.
        /// Can be used if try to load other missing bundles or user triggered download.
        /// </summary>
        ExternalAutoDownloadWifi,

        /// <summary>
        /// Download will start automatically on any network (as long as it's not disabled).
        /// Can be used when testing as download won't cancel after switching networks.
        /// </summary>
        ExternalAutoDownloadAlways
    }
}
