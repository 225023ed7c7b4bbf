/*
 * Keeps a single bindable value, Progress, which UpdateProgress sets and which raises a change
 * only when the value differs. Awake stores the component for Instance, and OnDisable clears it.
 */
using Gravity.DataBinding;
using UnityEngine;

/// <summary>
/// View model for the solo HUD, registered with the binding manager under "SoloGameViewModel".
/// </summary>
public class SoloGameViewModel : BindableMonoBehaviour
{
    const string BindName = "SoloGameViewModel";

    float progress;

    public float Progress
    {
        get { return progress; }
        set { SetProperty(ref progress, value, "Progress"); }
    }

    static SoloGameViewModel instance;
    public static SoloGameViewModel Instance
    {
        get
        {
            // Unity's object test counts a destroyed component as missing, so the scene is
            // searched again.
            if (!instance)
            {
                instance = FindObjectOfType(typeof(SoloGameViewModel)) as SoloGameViewModel;
                // The message is only logged, and callers then get null.
                if (!instance)
                    Debug.Log("Can not find SoloGameViewModel instance");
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

    void Start()
    {
        BindingManager.Instance.AddSource(this, BindName);
    }

    void OnDestroy()
    {
        BindingManager.Instance.RemoveSource(this);
    }

    public void UpdateProgress(float value)
    {
        Progress = value;
    }
}
