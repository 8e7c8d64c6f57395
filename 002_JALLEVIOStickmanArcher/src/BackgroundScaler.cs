/*
 * Scales this object uniformly so its background sprite covers the whole view of an orthographic
 * camera, keeping the sprite's aspect ratio.
 */
using UnityEngine;

public class BackgroundScaler : MonoBehaviour {
    [SerializeField]
    private Camera camera;
    [SerializeField]
    private SpriteRenderer spriteRenderer;


    public void RezieBackgroundBattle() {
        var height = camera.orthographicSize * 2.0f;
        var width = height / Screen.height * Screen.width;
        float backgroundWidth = spriteRenderer.sprite.bounds.size.x;
        float backgroundHeigh = spriteRenderer.sprite.bounds.size.y;

        Vector2 backgroundCameraRatioBuffer = new Vector2(backgroundWidth / backgroundHeigh, backgroundHeigh / backgroundWidth);
        Vector3 cameraResizeBuffer = new Vector3(1, 1, 1);
        // The larger of the two axis ratios is used for both axes, so the sprite fills the screen
        // and may crop on one side. Example: orthographicSize 5 gives height 10, a 1920x1080
        // screen gives width 17.78, and a 10x10 sprite gets ratios 1.78 and 1, so the scale is
        // 1.78.
        if ((width / backgroundWidth) > (height / backgroundHeigh)) {
            cameraResizeBuffer.x = width / backgroundWidth;
            cameraResizeBuffer.y = cameraResizeBuffer.x;
        }
        else {
            cameraResizeBuffer.y = height / backgroundHeigh;
            cameraResizeBuffer.x = cameraResizeBuffer.y;
        }
        transform.localScale = new Vector3(cameraResizeBuffer.x, cameraResizeBuffer.y);
    }
}
