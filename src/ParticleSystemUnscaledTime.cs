/*
 * Steps the particle system by unscaled delta time each frame, so it keeps animating when
 * Time.timeScale is zero.
 */
using UnityEngine;

public class ParticleSystemUnscaledTime : MonoBehaviour {

	[SerializeField]
	private ParticleSystem myParticleSystem;

	protected void Update ()
	{
		this.myParticleSystem.Simulate(Time.unscaledDeltaTime, true, false);
	}
}
