/*
 * Moves each background layer for a parallax effect that follows the main camera. Layer 0 is
 * offset by the same amount on every frame.
 */
using UnityEngine;

public class Background : MonoBehaviour
{
    [SerializeField] private Transform[] backgrounds;

    private Transform cameraTransform;
    private float yPosition;

    private void Start()
    {
        cameraTransform = Camera.main.transform;
        yPosition = backgrounds[0].position.y;
    }

    private void Update()
    {
        float heightLimit = Mathf.Min(cameraTransform.position.y, 300);

        for (int i = 0; i < backgrounds.Length; i++)
        {
            // Deeper layers move less sideways: i=0 divides camera x by 1.25, and i=1 divides it
            // by 1.45. The vertical offset grows with camera height up to 300. With 3 layers at
            // that height, layer 2 sits 3 units lower.
            backgrounds[i].position = new Vector2(
                cameraTransform.position.x / (1.25f + i * 0.2f),
                cameraTransform.position.y + yPosition + (backgrounds.Length - i - 3) * heightLimit / 200f
            );
        }
    }
}
