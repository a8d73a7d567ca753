// Host example: the Loading scene (a loading text and the LoaderCallback that starts the real load).
public static class LoadingScene
{
    public static void Build()
    {
        var canvas = SceneKit.Canvas("Loading");
        canvas.gameObject.AddComponent<LoaderCallback>();
        SceneKit.Text("Text", canvas.transform, "Loading ...");
    }
}
