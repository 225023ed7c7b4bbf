/*
 * Gives an item's Animator; pedestrians return the one under their body.
 */
using UnityEngine;

public interface IAnimatedItem
{
    Animator CurrentAnimator { get; }
}
