/*
 * Carries a single public start level and has no behaviour.
 */
using UnityEngine;

public class Tornado : MonoBehaviour
{
    public int startLevel;
}
