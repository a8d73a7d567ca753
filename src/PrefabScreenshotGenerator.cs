/*
 * When the scene starts, loads every GameObject prefab under Resources/resourcesFolder and writes
 * a PNG of each one to outputFolder. For each prefab it spawns an instance at prefabPosition and
 * moves the camera so the combined renderer bounds fill the view. It then renders into a temporary
 * RenderTexture over a transparent background and saves the pixels under the prefab's name before
 * destroying the instance.
 */
using UnityEngine;
using System.IO;

public class PrefabScreenshotGenerator : MonoBehaviour
{
    public Camera screenshotCamera;
    /// <summary>
    /// Extra distance added after the fit; a negative value moves the camera closer.
    /// </summary>
    public float zoomOffset;
    public Vector3 prefabPosition = new Vector3(0, 0, 0);
    public string resourcesFolder = "Prefabs";
    /// <summary>
    /// A relative path, resolved by System.IO against the process's working directory.
    /// </summary>
    public string outputFolder = "Assets/PrefabScreenshots";

    public int screenshotWidth = 512;
    public int screenshotHeight = 512;
       
    void Start()
    {
        if (screenshotCamera == null)
        {
            Debug.LogError("Screenshot camera is not assigned!");
            return;
        }

        // Ensure the output folder exists
        if (!Directory.Exists(outputFolder))
        {
            Directory.CreateDirectory(outputFolder);
        }

        // Load all prefabs in the specified folder
        Object[] prefabs = Resources.LoadAll(resourcesFolder, typeof(GameObject));

        Debug.Log($"Found {prefabs.Length} prefabs in Resources/{resourcesFolder}");

        // LoadAll was filtered to GameObject, so each cast here succeeds.
        foreach (GameObject prefab in prefabs)
        {
            GenerateScreenshot(prefab);
        }

        Debug.Log("Screenshot generation complete!");
    }

    void GenerateScreenshot(GameObject prefab)
    {
        // Instantiate the prefab at the specified position
        GameObject instance = Instantiate(prefab, prefabPosition, Quaternion.identity);
        instance.transform.localScale = Vector3.one;
        AdjustCameraToFit(instance);

        // Create file path
        string filePath = Path.Combine(outputFolder, prefab.name + ".png");

        // Render and save screenshot
        CaptureScreenshot(filePath);

        // Cleanup
        DestroyImmediate(instance);
    }

    void AdjustCameraToFit(GameObject target)
    {
        Renderer[] renderers = target.GetComponentsInChildren<Renderer>();

        if (renderers.Length == 0)
        {
            Debug.LogWarning($"Prefab {target.name} has no renderers and cannot be captured properly.");
            return;
        }

        // Starting from the first renderer's center with zero size keeps the world origin out of
        // the union.
        Bounds bounds = new Bounds(renderers[0].bounds.center, Vector3.zero);
        foreach (Renderer r in renderers)
        {
            bounds.Encapsulate(r.bounds);
        }

        // Adjust camera position to fit the prefab in view
        float maxSize = Mathf.Max(bounds.size.x, bounds.size.y, bounds.size.z);
        // Distance at which maxSize fills the vertical field of view, plus zoomOffset; for
        // example, fieldOfView 60 and maxSize 2 give 2 / (2 × tan 30°) ≈ 1.73.
        float distance = (maxSize / (2 * Mathf.Tan(screenshotCamera.fieldOfView * Mathf.Deg2Rad / 2))) + zoomOffset;
        // The camera keeps its current facing and backs away from the center along it.
        screenshotCamera.transform.position = bounds.center - distance * screenshotCamera.transform.forward;
        screenshotCamera.transform.LookAt(bounds.center);
    }

    void CaptureScreenshot(string filePath)
    {
        // 24 is the depth buffer bit count.
        RenderTexture renderTexture = new RenderTexture(screenshotWidth, screenshotHeight, 24);
        screenshotCamera.targetTexture = renderTexture;

        // Use an RGBA format texture
        Texture2D screenshotTexture = new Texture2D(screenshotWidth, screenshotHeight, TextureFormat.RGBA32, false);

        // Ensure camera clears with a transparent background
        screenshotCamera.clearFlags = CameraClearFlags.SolidColor;
        screenshotCamera.backgroundColor = new Color(0, 0, 0, 0);
        screenshotCamera.Render();

        // ReadPixels copies from the active RenderTexture, so the texture is made active and
        // cleared to transparent before the capture render.
        RenderTexture.active = renderTexture;
        GL.Clear(true, true, Color.clear);
        screenshotCamera.Render();

        // Capture pixels
        screenshotTexture.ReadPixels(new Rect(0, 0, screenshotWidth, screenshotHeight), 0, 0);
        screenshotTexture.Apply();

        // Detached before destroying so the camera no longer targets a destroyed texture.
        screenshotCamera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(renderTexture);

        // Save as PNG
        byte[] bytes = screenshotTexture.EncodeToPNG();
        File.WriteAllBytes(filePath, bytes);
        Destroy(screenshotTexture);
        Debug.Log("Saved screenshot to: " + filePath);
    }
}
