// Host example: the Settings scene, loaded on top of others; the first commit has no script for it, so it is empty.
public static class SettingsScene
{
    public static void Build()
    {
    }
}
