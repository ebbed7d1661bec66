/*
 * An empty MonoBehaviour with no fields or methods, so attaching it changes nothing.
 */
using UnityEngine;

public class AnimationsPanelController : MonoBehaviour
{
}
