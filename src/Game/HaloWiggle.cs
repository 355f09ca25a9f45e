/*
 * Each frame sets the graphic's rotation z component to a sine wave of time, swinging between
 * -amplitude and +amplitude with w fixed at 1.
 */
namespace Game
{
	public class HaloWiggle : UnityEngine.MonoBehaviour
	{
		public UnityEngine.Transform graphic;

		[UnityEngine.SerializeField]
		private float amplitude = .025f;
		[UnityEngine.SerializeField]
		private float speed = 1.0f;

		private void Update()
		{
			this.graphic.rotation = new UnityEngine.Quaternion(
				this.graphic.rotation.x,
				this.graphic.rotation.y,
				UnityEngine.Mathf.Sin(UnityEngine.Time.time * this.speed) * this.amplitude,
				1.0f);
		}
	}
}
