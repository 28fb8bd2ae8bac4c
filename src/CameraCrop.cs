/*
 * Letterboxes or pillarboxes the camera so its viewport keeps targetAspect. Start calls UpdateCrop
 * once, so a later change in window size needs another call.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraCrop : MonoBehaviour
{
  public Vector2 targetAspect = new Vector2(16f, 9f); 

  // Use this for initialization
  void Start()
  {
    this._camera = GetComponent<Camera>();
    this.UpdateCrop();
  }

  public void UpdateCrop()
  {
    var windowAspect = (float)Screen.width / Screen.height;
    var targetRatio = this.targetAspect.x / this.targetAspect.y;
    if (Mathf.Approximately(windowAspect, targetRatio))
    {
      this._camera.rect = new Rect(0f, 0f, 1f, 1f);
    }
    else if (windowAspect > targetRatio)
    {
      // For a wider window, a 2.0 window against a 1.778 target gives a width of 0.889, centred
      // with 0.056 margins on each side.
      var smallWidth = targetRatio / windowAspect;
      var empty = (1f - smallWidth) / 2f;
      this._camera.rect = new Rect(empty, 0f, smallWidth, 1f);
    }
    else
    {
      // For a taller window, the full width is kept and a shorter band is centred vertically.
      var smallHeight = windowAspect / targetRatio;
      var empty = (1f - smallHeight) / 2f;
      this._camera.rect = new Rect(0f, empty, 1f, smallHeight);
    }
  }

  private Camera _camera;
}
