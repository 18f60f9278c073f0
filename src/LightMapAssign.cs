/*
 * Places copies of the prefab at multiples of offset and gives each one the prefab's lightmap
 * index and scale-offset, so the copies share its baked lighting.
 */
using UnityEngine;

public class LightMapAssign : MonoBehaviour
{
    public GameObject prefab;         // The prefab object
    public Vector3 offset;              // The offset amount
    public int tunnelPieces = 5;

    void Start()
    {
        // Retrieve the renderer and settings
        Renderer firstRenderer = prefab.GetComponent<Renderer>();
        int firstLightmapIndex = firstRenderer.lightmapIndex;
        Vector4 firstLightmapScaleOffset = firstRenderer.lightmapScaleOffset;


        // Place the remaining pieces at multiples of the offset
        for (int i = 1; i < tunnelPieces; i++)
        {
            // i starts at 1, so tunnelPieces 5 with offset (0,0,10) adds four copies at z 10, 20,
            // 30 and 40, and the prefab counts as piece 0.
            GameObject obj = Instantiate(prefab, new Vector3(i * offset.x, i * offset.y, i * offset.z), Quaternion.identity);

            // Assign light settings
            Renderer rend = obj.GetComponent<Renderer>();
            rend.lightmapIndex = firstLightmapIndex;
            rend.lightmapScaleOffset = firstLightmapScaleOffset;
        }

    }

    void Update()
    {

    }
}
