/*
 * Exposes Play, Stop and Clear of one assigned ParticleSystem as parameterless public methods, and
 * logs its isPaused, isPlaying and isStopped flags on request.
 */
using UnityEngine;

public class DebugTestButton : MonoBehaviour {

    public ParticleSystem myParticleSystem;

    public void Particle_Play()
    {
        myParticleSystem.Play();
    }

    public void Particle_Stop()
    {
        myParticleSystem.Stop();
    }

    public void Particle_Clear()
    {
        myParticleSystem.Clear();
    }

    public void Particle_DumpStatus()
    {
        Debug.Log("Particle Status Dump:\n" +
            "isPaused=" + myParticleSystem.isPaused + "\n" +
            "isPlaying=" + myParticleSystem.isPlaying + "\n" +
            "isStopped=" + myParticleSystem.isStopped + "\n"
        );
    }
}
