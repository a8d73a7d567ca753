// Host example: the Screenshots scene (PrefabScreenshotGenerator and its camera; PNGs go to its output folder).
using UnityEngine;

public static class ScreenshotScene
{
    public static void Build()
    {
        var camera = SceneKit.Add<Camera>("Camera");
        camera.transform.position = new Vector3(0, 1, -5);
        var generator = SceneKit.Add<PrefabScreenshotGenerator>("ScreenshotGenerator");
        generator.screenshotCamera = camera;
        generator.zoomOffset = 0.5f;
    }
}
