/*
 * Names the two target platforms; Steam is zero, hence the default.
 */
using UnityEngine;

public enum Platform
{
    Steam,
    Itch
}
