/*
 * Steps the particle system manually by unscaled frame time, so it keeps animating when
 * Time.timeScale is slowed or zero.
 */
using UnityEngine;

public class FoxfireParticle : MonoBehaviour
{
    ParticleSystem _ps;
    // Use this for initialization
    void Awake()
    {
        _ps = GetComponent<ParticleSystem>();


    }

    private void OnEnable()
    {
        // Restarts the simulation, then advances one frame.
        _ps.Simulate(Time.unscaledDeltaTime, false, true);
    }

    // Update is called once per frame
    void Update()
    {
        {
            _ps.Simulate(Time.unscaledDeltaTime, false, false);
                       
        }
    }

    public void ToggleParticle(bool emit)
    {
        _ps.enableEmission = emit;
    }


}
