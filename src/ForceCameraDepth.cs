/// <summary>
/// Reapplies the configured depth to the camera every frame, overriding any depth set elsewhere.
/// </summary>
public class ForceCameraDepth : UnityEngine.MonoBehaviour
{
    [UnityEngine.SerializeField]
    private UnityEngine.Camera camera;

    [UnityEngine.SerializeField]
    private int depth;

    protected void Update()
    {
        this.camera.depth = this.depth;
    }
}
