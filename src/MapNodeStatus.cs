/*
 * Declares map node states, with None as the zero default.
 */
using UnityEngine;

public enum MapNodeStatus
{
    None,
    Activated,
    Deactivated,
    Destroyed,
}
