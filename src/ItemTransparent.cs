using UnityEngine;

public class ItemTransparent : MonoBehaviour {
    void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Item") || other.transform.parent == null)
            return;

        // Item colliders sit on a child; the SetMaterial component lives on the parent, and a
        // collider with no parent has none.
        SetMaterial setMaterial = other.transform.parent.GetComponent<SetMaterial>();
        if (setMaterial == null)
            return;

        // Turned on while the item is inside this trigger and off when it leaves.
        setMaterial.SetSpecialMaterial(true);
    }

    void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag("Item") || other.transform.parent == null)
            return;

        SetMaterial setMaterial = other.transform.parent.GetComponent<SetMaterial>();
        if (setMaterial == null)
            return;

        setMaterial.SetSpecialMaterial(false);
    }
}
