/// <summary>
/// Destroys its own GameObject lifeTime seconds after Start runs.
/// </summary>
public class DestroyAfterTime : UnityEngine.MonoBehaviour
{
	[UnityEngine.SerializeField]
	private float lifeTime;
	
	protected void Start()
	{
		UnityEngine.Object.Destroy(this.gameObject, this.lifeTime);
	}
}
