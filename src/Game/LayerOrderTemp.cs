/*
 * Once at Start, sets this object's Renderer sortingOrder to targetOrder, default 4.
 */
namespace Game
{
	public class LayerOrderTemp : UnityEngine.MonoBehaviour
	{
		[UnityEngine.SerializeField]
		private int targetOrder = 4;

		protected void Start()
		{
			this.GetComponent<UnityEngine.Renderer>().sortingOrder = this.targetOrder;
		}
	}

}
