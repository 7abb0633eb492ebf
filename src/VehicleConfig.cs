/*
 * Default tuning read by Vehicle.CalculatePhysicsProperties and editable per vehicle in the
 * inspector. Each stat is base plus upgrade level times increment, except weight, which subtracts;
 * the torque pair is used only without the motor. At level 15, maxMotorSpeed is about 1000 + 15 ×
 * 66.67 = 2000.
 */
using UnityEngine;
using System;

[Serializable]
public class VehicleConfig 
{
	public float baseTorque = 75f;
	public float incrementTorque = 6.6666665f;
	
	public float baseMaxTorque = 1250f;
	public float incrementMaxTorque = 66.666664f;
	
	public float baseMotorSpeedIncrement = 25f;
	public float incrementMotorSpeedIncrement = 1.6666666f;
	
	public float baseMaxMotorSpeed = 1000f;
	public float incrementMaxMotorSpeed = 66.666664f;
	
	public float baseFrequency = 3f;
	public float incrementFrequency = 0.2f;
	
	public float baseDampingRatio = 0.7f;
	public float incrementDampingRatio = 0.013333334f;
	
	public float baseFriction = 0.5f;
	public float incrementFriction = 0.033333335f;
	
	public float baseAirControllability = 1.25f;
	public float incrementAirControllability = 0.18333334f;
	
	public float baseWeight = 1f;
	public float incrementWeight = 0.033333335f;
}
