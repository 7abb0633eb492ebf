/*
 * A wheel that Vehicle.Initialize attaches at runtime by adding a WheelJoint2D to the vehicle
 * body, with a vertical suspension. Ground contact comes from collision enter and exit events,
 * which Vehicle combines across its wheels. On request the wheel either runs the joint motor or
 * adds torque, and it throws dirt from a front or back emitter while spinning hard near a
 * standstill.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
[RequireComponent(typeof(CircleCollider2D))]
[RequireComponent(typeof(Rigidbody2D))]
public class Wheel : MonoBehaviour 
{
	public ParticleSystem emitterFront;
	public ParticleSystem emitterBack;

	//Controllable indicates whether this force can apply force for accelaration & deaccelaration
	//Wheels that are not controllable indicate that the force is applied for rotation control in the air
	public Boolean isControllable = true; 
	
	//Cache
	private Rigidbody2D wheelBody;
	private WheelJoint2D wheelJoint;
	private CircleCollider2D circleCollider;
	private Transform selfTransform;
	
	private Vehicle vehicle;
	
	//Check weather this wheel is in air
	private Boolean isInAir = false;
	
	private void Awake () 
	{
		wheelBody = rigidbody2D;
		selfTransform = transform;
		circleCollider = GetComponent<CircleCollider2D>();
		
		//Bring to front
		string sortingLayer = renderer.sortingLayerName;
		
		emitterFront.renderer.sortingLayerName = sortingLayer;
		emitterBack.renderer.sortingLayerName = sortingLayer;
	}
	
	private void Update()
	{
		if (GameManager.gameState != GameState.Playing)
		{
			if (GameManager.gameState == GameState.Completed || GameManager.gameState == GameState.Failed)
			{
				StopDirtEmission();
			}
			
			return;
		}
		
		if (!ShouldEmitDirt())
		{
			StopDirtEmission();
		}
	}
	
	private void OnCollisionEnter2D (Collision2D other) 
	{
		// The flag follows the latest enter or exit event rather than a count of contacts, and is
		// false until the first exit.
		isInAir = false;
	}
	
	private void OnCollisionExit2D (Collision2D other) 
	{
		isInAir = true;
	}
	
	public Boolean IsInAir()
	{
		return isInAir;
	}
	
	public float GetAngularVelocity()
	{
		return wheelBody != null ? wheelBody.angularVelocity : 0f;
	}
	
	public void Initialize(GameObject vehicleBody, float dampingRatio, float frequency, Color dirtColor, PhysicsMaterial2D tireMaterial)
	{
		vehicle = vehicleBody.GetComponent<Vehicle>();
		
		//hook wheel on vehicle
		wheelJoint = vehicleBody.AddComponent<WheelJoint2D>();
		wheelJoint.connectedBody = wheelBody;
		// The wheel's local position becomes the joint anchor on the vehicle body.
		wheelJoint.anchor = new Vector2(selfTransform.localPosition.x, selfTransform.localPosition.y);
		wheelJoint.connectedAnchor = Vector2.zero;
		wheelJoint.useMotor = false;
		wheelJoint.suspension = new JointSuspension2D
		{
			dampingRatio = dampingRatio,
			frequency = frequency,
			angle = 90f
		};
		
		//Color dirt particles
		emitterBack.startColor = dirtColor;
		emitterFront.startColor = dirtColor;
		
		//Set tire Material
		circleCollider.sharedMaterial = tireMaterial;
	}
	
	public void AddTorque(float dir, float torque, float maxTorque)
	{
		//Return if not controllable
		Boolean controllable = isControllable && Mathf.Abs(GetAngularVelocity()) < maxTorque;
		// Torque is skipped for wheels marked not controllable and once angular speed, in degrees
		// per second, reaches maxTorque, used here as a spin cap; with the default 1250, a wheel
		// at 1300 gets none.
		if (!controllable)
		{
			return;
		}
		
		wheelBody.AddTorque(dir * torque);
	}
	
	public void SetMotorSpeed(float motorspeed, float maxMotorSpeed)
	{
		wheelJoint.useMotor = true;
		// maxMotorSpeed is passed as the motor's maximum torque.
		wheelJoint.motor = new JointMotor2D
		{
			motorSpeed = motorspeed,
			maxMotorTorque = maxMotorSpeed
		};
	}
	
	public void Break()
	{
		// Switching the motor off lets the wheel roll freely rather than holding it.
		wheelJoint.useMotor = false;
	}
	
	public Boolean ShouldEmitDirt()
	{
		if (vehicle == null)
		{
			return false;
		}
		
		// Dirt flies when the vehicle moves slower than 10 units per second while RPM is at least
		// 85 percent of its cap, 85 of 100, and this wheel touches ground.
		Boolean shouldEmitDirt = Mathf.Abs(vehicle.GetVelocity()) < 10f && vehicle.GetMotorRPM() >= vehicle.GetMaxMotorRPM() * 0.85f;
		return shouldEmitDirt && !isInAir;
	}
	
	public void StartDirtEmission(float dir)
	{
		// Positive dir uses the front emitter, otherwise the back. The other emitter is stopped
		// only when switching, so an emitter that is already playing is left alone.
		if (dir > 0f)
		{
			if (!emitterFront.isPlaying)
			{
				emitterBack.Stop();
				emitterFront.Play();
			}
		}
		else
		{
			if (!emitterBack.isPlaying)
			{
				emitterFront.Stop();
				emitterBack.Play();
			}
		}
	}
	
	private void StopDirtEmission()
	{
		if (emitterBack.isPlaying)
		{
			emitterBack.Stop();
		}
		
		if (emitterFront.isPlaying)
		{
			emitterFront.Stop();
		}
	}
}
