/*
 * Keeps a fog-of-war texture that starts fully black and is cleared in discs around the player,
 * shown as sprites on a big map and a minimap. Every quarter second Update clears texels at the
 * player's position, moves the player icon and uploads the texture. World X and Z map to texture
 * and UI coordinates through mapOffset and mapSize.
 */
using UnityEngine;
using UnityEngine.UI;

public class FogOfWar : MonoBehaviour
{
    [HideInInspector] public Texture2D fogTexture;
    
    // For 2D texture
    private Color[] fogColors;
    
    [SerializeField] public Transform player;
    [SerializeField] public Vector2 mapSize = new Vector2(175f, 175f);
    [SerializeField] public Vector2 mapOffset = Vector2.zero;
    [SerializeField] public int textureSize = 1024;
    [SerializeField] public float revealRadius = 5f;
    
    [Header("For big map")]
    [SerializeField] public Image mapUI;
    [SerializeField] public RectTransform playerIcon;
    
    [Header("For mini map")]
    [SerializeField] public Image minimapUI;

    private float refreshTiming = 0.25f;
    private float refreshTimer = 0f;

    void Start()
    {
        fogTexture = new Texture2D(textureSize, textureSize, TextureFormat.RGBA32, false);
        // Kept on the CPU so reveals accumulate: once cleared, a texel is never written black
        // again.
        fogColors = new Color[textureSize * textureSize]; // RGBA32
        
        for (int i = 0; i < fogColors.Length; i++)
        {
            fogColors[i] = Color.black; // Hide all
        }

        fogTexture.SetPixels(fogColors);
        fogTexture.Apply();

        // Both sprites wrap the same texture, so one Apply in Update refreshes both maps.
        if(mapUI != null)
            mapUI.sprite = Sprite.Create(fogTexture, new Rect(0, 0, fogTexture.width, fogTexture.height), new Vector2(0.5f, 0.5f));
        
        if(minimapUI != null)
            minimapUI.sprite = Sprite.Create(fogTexture, new Rect(0, 0, fogTexture.width, fogTexture.height), new Vector2(0.5f, 0.5f));
    }

    void Update()
    {
        refreshTimer += Time.deltaTime;

        if(refreshTimer >= refreshTiming)
        {
            refreshTimer = 0f;

            RevealFog(player.position);
            
            UpdatePlayerIcon();
            
            if( mapUI != null || minimapUI != null )
                fogTexture.Apply(); // Update the fog overlay      
        }
    }
    
    void RevealFog(Vector3 worldPos) 
    {
        Vector2 flatPos = new Vector2(worldPos.x - mapOffset.x, worldPos.z - mapOffset.y);
        // Example: with mapSize 175 and textureSize 1024, a point 87.5 units past the offset on X
        // lands at texel 512.
        Vector2 posOnTex = new Vector2(flatPos.x / mapSize.x * textureSize, flatPos.y / mapSize.y * textureSize);

        // Uses only mapSize.x; example: 5 * 1024 / 175 is about 29.3, rounded up to 30 texels.
        int radius = Mathf.CeilToInt(revealRadius * textureSize / mapSize.x);

        for (int z = -radius; z <= radius; z++) 
        {
            for (int x = -radius; x <= radius; x++) 
            {
                // Clamping keeps indices inside the array; near an edge, offsets past it land on
                // the border row or column.
                int xPos = Mathf.Clamp((int)posOnTex.x + x, 0, textureSize - 1);
                int yPos = Mathf.Clamp((int)posOnTex.y + z, 0, textureSize - 1);
                
                // Only offsets within the radius are cleared, turning the square scan into a disc.
                if (Vector2.Distance(new Vector2(x, z), Vector2.zero) <= radius) 
                {
                    fogColors[yPos * textureSize + xPos] = Color.clear; // Reveal clear
                }
            }
        }

        fogTexture.SetPixels(fogColors);
    }

    void UpdatePlayerIcon()
    {
        if(playerIcon == null || mapUI == null)
            return;
     
        Vector2 playerPos = new Vector2(player.position.x - mapOffset.x, player.position.z - mapOffset.y);
        
        float normalizedPosX = playerPos.x / mapSize.x;
        float normalizedPosY = playerPos.y / mapSize.y;

        // The map image's UI size, not the texel count.
        Vector2 mapUISize = mapUI.rectTransform.sizeDelta;
        Vector2 uiPosition = new Vector2(normalizedPosX * mapUISize.x, normalizedPosY * mapUISize.y);
        
        uiPosition.x = Mathf.Clamp(uiPosition.x, 0, mapUISize.x);
        uiPosition.y = Mathf.Clamp(uiPosition.y, 0, mapUISize.y);

        // The position is measured from the map's bottom-left corner; subtracting half the UI size
        // makes it relative to the map's center.
        playerIcon.anchoredPosition = uiPosition - mapUISize/2;
        // Negated because UI Z rotation turns counterclockwise while increasing yaw turns
        // clockwise seen from above.
        playerIcon.rotation = Quaternion.Euler(0, 0, -player.eulerAngles.y);
    }
}
