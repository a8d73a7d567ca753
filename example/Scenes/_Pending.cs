// Host example: temporary placeholders for scene builders other helpers are writing; removed once theirs exist.
public static class CrossroadsScene
{
    public static void Build()
    {
    }
}

