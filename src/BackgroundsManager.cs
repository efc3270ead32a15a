/*
 * Scrolls a background material's texture offset opposite to the player's movement. Start caches
 * the renderer, the player transform and the material's original offset. ChangeMaterial swaps
 * materials while keeping the current scroll. OnDisable puts the original offset back, so the
 * material does not keep the scrolled value.
 */
using UnityEngine;

public class BackgroundsManager : MonoBehaviour
{

    [SerializeField]
    private Material Mat;
    [SerializeField]
    private float movingSpeed;
    private Transform player;
    private Vector2 startOffset;
    private MeshRenderer meshRenderer;

    private void Start()
    {
        meshRenderer = GetComponent<MeshRenderer>();
        player = SceneSingleton<PlayerManager>.Instance.GetPlayerTransform();
        startOffset = Mat.mainTextureOffset;
    }

    public void ChangeMaterial(Material mat)
    {
        // The new material takes over the current scroll so the background does not jump. The old
        // material is then reset to the offset it started with.
        mat.mainTextureOffset = Mat.mainTextureOffset;
        Mat.mainTextureOffset = startOffset;
        meshRenderer.material = mat;
        Mat = mat;
    }

    private void OnDisable()
    {
        Mat.mainTextureOffset = startOffset;
    }



    private void Update()
    {
        Vector2 offset = Mat.mainTextureOffset;
        // Position is divided by scale and then negated. For example, x = 10, scale 2 and speed
        // 0.1 give an offset of -0.5.
        offset.x = (player.position.x / player.localScale.x) * movingSpeed * -1;
        offset.y = (player.position.y / player.localScale.y) * movingSpeed * -1;

        Mat.mainTextureOffset = offset;


    }

    
}
