/*
 * Null-tolerant helpers that start or stop a particle effect together with its GameObject.
 */
using UnityEngine;

public static class ParticleHelper {
    public static void PlayFx(ParticleSystem fx) {
        if (fx == null)
            return;

        fx.gameObject.SetActive(true);
        // Clearing before Play restarts the effect from empty rather than continuing old
        // particles.
        fx.Clear();
        fx.Play();
    }

    public static void PlayFx(GameObject fxObj) {
        if (fxObj == null)
            return;

        // Only a ParticleSystem on this object itself counts; one on a child leaves the call doing
        // nothing.
        ParticleSystem fx = fxObj.GetComponent<ParticleSystem>();
        if (fx == null)
            return;

        fxObj.SetActive(true);
        fx.Clear();
        fx.Play();
    }

    public static void StopFx(ParticleSystem fx) {
        if (fx == null)
            return;

        // The object is deactivated and its particles cleared, so nothing stays visible after the
        // stop.
        fx.gameObject.SetActive(false);
        fx.Clear();
        fx.Stop();
    }

    public static void StopFx(GameObject fxObj) {
        if (fxObj == null)
            return;

        ParticleSystem fx = fxObj.GetComponent<ParticleSystem>();
        if (fx == null)
            return;

        fxObj.SetActive(false);
        fx.Clear();
        fx.Stop();
    }
}
