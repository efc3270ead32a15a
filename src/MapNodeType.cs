/*
 * Declares map node types; None is the only and default member.
 */
using UnityEngine;

public enum MapNodeType
{
    None
}
