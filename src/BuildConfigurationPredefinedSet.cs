public enum BuildConfigurationPredefinedSet
{
    EDITOR,
    DEVELOPMENT,
    TEST_BUNDLES,
    TEST_CONFIG,
    LIVE
}
