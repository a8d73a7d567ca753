using UnityEngine;

/// <summary>
/// Places the player marker on the minimap. Map sets mapBounds to the area the minimap camera
/// shows and minimapScale from the map's size.
/// </summary>
public class PlayerMinimapUI : MonoBehaviour
{
    [SerializeField] public Transform player;
    [SerializeField] public RectTransform minimap;
    [SerializeField] public RectTransform playerIcon;

    [HideInInspector] public Bounds mapBounds;
    /// <summary>
    /// Map size over 10 cells: 0.5 for a 5 cell wide map. The minimap camera frames the whole map,
    /// so a smaller map is shown larger and the marker is scaled by the inverse, 2 for that map.
    /// </summary>
    [HideInInspector] public float minimapScale = 1f;

    void Update()
    {
        UpdatePlayerIcon();
    }

    void UpdatePlayerIcon()
    {
        if (player == null || minimap == null || playerIcon == null)
            return;

        // Position within the bounds from 0 to 1 on world x and z, clamped to the minimap's edges
        // as on the big map.
        Vector3 min = mapBounds.center - mapBounds.extents;
        Vector3 size = mapBounds.extents * 2;
        float normalizedPosX = size.x > 0 ? Mathf.Clamp01((player.position.x - min.x) / size.x) : 0.5f;
        float normalizedPosY = size.z > 0 ? Mathf.Clamp01((player.position.z - min.z) / size.z) : 0.5f;

        Vector2 minimapSize = minimap.sizeDelta;
        Vector2 uiPosition = new Vector2(normalizedPosX * minimapSize.x, normalizedPosY * minimapSize.y);

        // From the bottom-left corner to the minimap's centre, assuming a centred anchor.
        playerIcon.anchoredPosition = uiPosition - minimapSize / 2;
        // Negated yaw so the marker turns with the player on a map viewed from above.
        playerIcon.rotation = Quaternion.Euler(0, 0, -player.eulerAngles.y);
        if (minimapScale > 0)
        {
            playerIcon.localScale = Vector3.one / minimapScale;
        }
    }
}
