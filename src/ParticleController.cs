/*
 * Holds the gold and experience effect systems and plays either one through ParticleHelper on
 * request. A static instance, set in Awake and cleared on disable, serves callers; otherwise
 * Instance searches the scene and logs when none exists.
 */
using UnityEngine;

/// <summary>
/// The main menu's reward effects.
/// </summary>
public class ParticleController : MonoBehaviour
{
    public ParticleSystem goldFx;
    public ParticleSystem expFx;

    private static ParticleController instance;

    public static ParticleController Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType(typeof(ParticleController)) as ParticleController;
                if (!instance)
                    Debug.Log("Can not find ParticleController instance");
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    void OnDisable()
    {
        instance = null;
    }

    public void PlayGoldFx()
    {
        ParticleHelper.PlayFx(goldFx);
    }

    public void PlayExpFx()
    {
        ParticleHelper.PlayFx(expFx);
    }
}
