/*
 * Turret core adding a base fuelCapacity, which FuelTankContoller copies and rescales on refresh.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Fuel Core", menuName = "ScriptableObjects/New Core/Fuel Core")]
public class FuelCore : TurretCore
{
    public float fuelCapacity;
}
