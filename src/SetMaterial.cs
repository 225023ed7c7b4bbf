using UnityEngine;

/// <summary>
/// Swaps the item's renderer to the special material and back to the one it had.
/// </summary>
public class SetMaterial : MonoBehaviour
{
    public Material specialMaterial;

    private Material normalMaterial;

    public void SetSpecialMaterial(bool special)
    {
        Renderer itemRenderer = GetComponentInChildren<Renderer>();
        if (special)
        {
            if (itemRenderer.sharedMaterial != specialMaterial)
                normalMaterial = itemRenderer.sharedMaterial;
            itemRenderer.sharedMaterial = specialMaterial;
        }
        else
        {
            itemRenderer.sharedMaterial = normalMaterial;
        }
    }
}
