/*
 * After startPangEffect is called, each frame simulates the particle effect up to the unscaled
 * time accumulated since then, so it advances even when Time.timeScale is zero.
 */
using UnityEngine;
using Sticky.Utils;


public class ActivateParticles : MonoBehaviour
{
    [SerializeField] private ParticleSystem particleEffect;
    private bool simulate;
    private float currentTime;

    public void startPangEffect()
    {
        simulate = true;
    }

    protected void Update()
    {

        if (simulate)
        {
            currentTime = currentTime + Time.unscaledDeltaTime;
            particleEffect.Simulate(currentTime);
        }
    }

}
