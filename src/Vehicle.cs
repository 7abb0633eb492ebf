/*
 * Drives a 2D wheeled vehicle from player input and reports its stunts. Initialize must run before
 * play: it resets the stunt counters, turns upgrade levels into physics values through
 * VehicleConfig and hooks each Wheel onto this body. Each frame, Update lowers engine RPM and sets
 * the sound pitch. Only while playing does it turn input into Gas or Break and run the flip and
 * big air detectors that raise the events.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(PolygonCollider2D))]
[RequireComponent(typeof(SpriteRenderer))]
[RequireComponent(typeof(AudioSource))]
public class Vehicle : MonoBehaviour {

	public PhysicsMaterial2D tireMaterial;
	public Wheel[] wheels;
	public VehicleConfig config;
	public Boolean setCenterOfMass;
	public Boolean useMotor = true;
	public Vector2 centerOfMass = Vector2.zero;
	public ParticleSystem smokeEmitter;
	public float maxSmokeEmissionRate;
	
	public event Action Crashed;
	public event Action BackflipCompleted;
	public event Action FrontflipCompleted;
	public event Action BigAirStarted;
	public event Action BigAirCompleted;
	public event Action<float> BigAirProgressChanged;
	
	//Cache
	private GameObject selfObject;
	private Transform selfTransform;
	private Rigidbody2D body;
	
	//Physics
	private float horizontalInput;
	
	private float torque;
	private float maxTorque;
	private float motorSpeed;
	private float motorSpeedIncrement;
	private float maxMotorSpeed;
	private float motorRPM;
	/// <summary>
	/// motorRPM drives sound and smoke, not the wheels. Gas adds 6 per call and ControlMotor
	/// removes 3 per frame, so held input nets about +3 per frame.
	/// </summary>
	private float maxMotorRPM = 100f;
	
	private float frequency;
	private float dampingRatio;
	
	private float friction;
	private float airControllability;
	private float weight;

	//Flip statistics
	private float currentFlipAngle = 0;
	private float flipAngleTreshold = 60f;
	private float fullFlipAngle = 360;
	private int frontflips = 0;
	private int backflips = 0; 
	
	//Big air gap
	private float bigAirTresholdTime = 1f;
	private Boolean bigAirStarted = false;
	private float bigAirTriggerTime = 0f;
	private float bigAirCurrentTime = 0f;
	private float bigAirTotalTime = 0f;
	
	//Sound
	private readonly string cappedIdStunt = "cappedIdStunt";
	
	private void Awake()
	{
		selfObject = gameObject;
		selfTransform = transform;
		
		body = rigidbody2D;
		
		if (setCenterOfMass)
		{
			body.centerOfMass = centerOfMass;
		}
		
		if(smokeEmitter != null)
		{
			smokeEmitter.renderer.sortingLayerName = renderer.sortingLayerName;
		}
	}
	
	private void Update()
	{
		// Runs before the state check, so RPM keeps falling and the pitch follows it while the
		// game is paused or over.
		ControlMotor();
		
		if (GameManager.gameState != GameState.Playing)
		{
			if (GameManager.gameState == GameState.Completed || GameManager.gameState == GameState.Failed)
			{
				if (smokeEmitter != null && smokeEmitter.isPlaying)
				{
					smokeEmitter.Stop();
				}
			}
			
			return;
		}
		
		horizontalInput = GetPlayerInput();
		ControlVehicle(horizontalInput);
		
		//Check detectors
		DetectFlips();
		DetectBigAir();
		
		if (smokeEmitter != null)
		{
			// At 50 of 100 RPM with maxSmokeEmissionRate 20, the rate is 10 particles per second.
			smokeEmitter.emissionRate = (motorRPM / maxMotorRPM) * maxSmokeEmissionRate;
		}
	}
	
	public void Initialize(int engineLevel, int suspensionLevel, int tiresLevel, int controlLevel, Color dirtColor, Vector3 position)
	{
		currentFlipAngle = 0f;
		backflips = 0;
		frontflips = 0;
		bigAirTresholdTime = 1f;
		bigAirStarted = false;
		bigAirTriggerTime = 0f;
		bigAirCurrentTime = 0f;
		bigAirTotalTime = 0f;
		
		audio.volume = SoundManager.GetVolumeSFX();
		
		// Must come before the next lines, which copy the computed friction, weight, damping and
		// frequency into the material, the rigidbody and each wheel.
		CalculatePhysicsProperties(engineLevel, suspensionLevel, tiresLevel, controlLevel);
		
		tireMaterial.friction = friction;
		body.mass = weight;
		
		foreach (Wheel wheel in wheels)
		{
			wheel.Initialize(selfObject, dampingRatio, frequency, dirtColor, tireMaterial);
		}
		
		selfTransform.position = position;
	}			
	
	public void Gas(float dir)
	{		
		if (useMotor)
		{
			// Steps motorSpeed by one increment toward plus or minus maxMotorSpeed. The limit is
			// checked before adding, so the last step can pass it. The value persists between
			// calls and Break does not reset it.
			if (dir > 0f && motorSpeed < maxMotorSpeed)
			{
				motorSpeed += motorSpeedIncrement;
			}
			else if (dir < 0f && motorSpeed > -maxMotorSpeed)
			{
				motorSpeed -= motorSpeedIncrement;
			}
		}
		
		//Check if we are in air
		if (IsInAir())
		{
			// When every wheel is off the ground, input tilts the body instead; otherwise only the
			// sign of dir reaches the wheels.
			Rotate(dir);
		}
		else
		{
			Accelerate(dir > 0f ? 1 : -1);
		}
		
		//Emission
		if (motorRPM < maxMotorRPM)
		{
			motorRPM += 6f;
		}
	}
	
	public void CrashVehicle()
	{
		if (Crashed != null)
		{
			Crashed();	
		}
	}
	
	public float GetVelocity()
	{
		return body != null ? body.velocity.x : 0f;
	}
	
	public float GetMaxVelocity()
	{
		return 40f;
	}
	
	public float GetMotorSpeed()
	{
		return motorSpeed;
	}
	
	public float GetMaxMotorSpeed()
	{
		return maxMotorSpeed;
	}
	
	public float GetMotorRPM()
	{
		return motorRPM;
	}
	
	public float GetMaxMotorRPM()
	{
		return maxMotorRPM;
	}
	
	public float GetHorizontalInput()
	{
		return horizontalInput;
	}
	
	public float GetDistance()
	{
		return Mathf.Clamp(selfTransform.position.x, 0f, 1000f);
	}
	
	public int GetBackflips()
	{
		return backflips;
	}
	
	public int GetFrontflips()
	{
		return frontflips;
	}
	
	public float GetBigAirTime()
	{
		return bigAirTotalTime;
	}

	private void CalculatePhysicsProperties(int engineLevel, int suspensionLevel, int tiresLevel, int controlLevel)
	{
		// useMotor picks whether the motor-speed pair or the torque pair is computed. Each stat is
		// base plus level times increment: with the default config, engineLevel 3 gives
		// maxMotorSpeed about 1200, and controlLevel 6 lowers weight from 1 to 0.8.
		if (useMotor)
		{
			motorSpeedIncrement = config.baseMotorSpeedIncrement + (engineLevel * config.incrementMotorSpeedIncrement);
			maxMotorSpeed = config.baseMaxMotorSpeed + (engineLevel * config.incrementMaxMotorSpeed);
		}
		else
		{
			torque = config.baseTorque + (engineLevel * config.incrementTorque);
			maxTorque = config.baseMaxTorque + (engineLevel * config.incrementMaxTorque);
		}
		
		frequency = config.baseFrequency + (suspensionLevel * config.incrementFrequency);
		dampingRatio = config.baseDampingRatio + (suspensionLevel * config.incrementDampingRatio);

		friction = config.baseFriction + (tiresLevel * config.incrementFriction);

		airControllability = config.baseAirControllability + (controlLevel * config.incrementAirControllability);
		weight = config.baseWeight - (controlLevel * config.incrementWeight);
	}

	private float GetPlayerInput()
	{
		float horizontal = 0;
		
		// Only the first touch counts, and only in the lower half of the screen, since touch y
		// starts at the bottom: the left half gives -1, the right half +1, the upper half 0.
		if (Input.touchCount > 0)
		{
			Vector2 touchPosition = Input.GetTouch(0).position;
			
			if (touchPosition.y < Screen.height / 2f)
			{
				if (touchPosition.x < Screen.width / 2f)
				{
					horizontal = -1;
				}
				else 
				{
					horizontal = 1;
				}
			}
		}
		else
		{
			horizontal = Input.GetAxis("Horizontal");
		}
		
		return horizontal;
	}

	private void ControlVehicle(float h)
	{
		//Gas button pressed
		if (h > 0 || h < 0)
		{
			// Any nonzero input reaches Gas with its sign reversed. Zero input releases the wheel
			// motors in motor mode and does nothing in torque mode.
			Gas(-h);
		}
		//Break
		else if (useMotor)
		{
			Break();
		}
	}

	private void ControlMotor()
	{
		//Sound
		float pitch = Mathf.Clamp(0.5f + (GetMotorRPM() / GetMaxMotorRPM()) * 2.5f, 0.5f, 3f);
		// Pitch maps RPM 0 to 100 onto 0.5 to 3; for example, 50 RPM gives 0.5 + 0.5 × 2.5 = 1.75.
		SoundManager.SetPitchSFX(pitch, selfObject);
		
		//Emission
		if (motorRPM > 0f)
		{
			motorRPM -= 3f;
		}
	}
	
	private void DetectFlips()
	{
		// Rotation is measured from currentFlipAngle, which moves a full turn per counted flip.
		// From reference 0, reaching 300 counts a backflip and moves the reference to 360, so the
		// next backflip needs 660; -300 would count a frontflip.
		float rotation = body.rotation;

		if (rotation >= currentFlipAngle + fullFlipAngle - flipAngleTreshold)
		{
			currentFlipAngle += fullFlipAngle;
			backflips++;

			if (BackflipCompleted != null)
			{
				BackflipCompleted();
			}
			
			SoundManager.PlayCappedSFX(SoundManager.Load("Stunt"), cappedIdStunt);
		}
		else if (rotation <= currentFlipAngle - fullFlipAngle + flipAngleTreshold)
		{
			currentFlipAngle -= fullFlipAngle;
			frontflips++;
			
			if (FrontflipCompleted != null)
			{
				FrontflipCompleted();
			}
			
			SoundManager.PlayCappedSFX(SoundManager.Load("Stunt"), cappedIdStunt);
		}
	}
	
	private void DetectBigAir()
	{
		if (IsInAir())
		{
			// Airtime first builds up in bigAirTriggerTime. Only once it exceeds the threshold
			// does BigAirStarted fire, once per jump, and later frames add to the current and
			// total times, so the first second of a jump is left out of the total.
			if (bigAirTriggerTime > bigAirTresholdTime)
			{
				if (!bigAirStarted)
				{
					if (BigAirStarted != null)
					{
						BigAirStarted();
					}
					
					SoundManager.PlayCappedSFX(SoundManager.Load("Stunt"), cappedIdStunt);
					bigAirStarted = true;
				}
				
				bigAirCurrentTime += Time.deltaTime;
				bigAirTotalTime += Time.deltaTime;
				
				if (BigAirProgressChanged != null)
				{
					BigAirProgressChanged(bigAirCurrentTime);
				}
			}
			else
			{
				bigAirTriggerTime += Time.deltaTime;
			}
		}
		else
		{
			// Landing ends a big air only if one started, clearing the current time but keeping
			// the total for GetBigAirTime; the trigger timer clears on every grounded frame.
			if (bigAirStarted)
			{
				bigAirStarted = false;
				bigAirCurrentTime = 0f;
				
				if (BigAirCompleted != null)
				{
					BigAirCompleted();
				}
			}
			
			bigAirTriggerTime = 0f;
		}
	}

	private void Accelerate(float dir)
	{
		foreach (Wheel wheel in wheels)
		{
			if (wheel.ShouldEmitDirt())
			{
				wheel.StartDirtEmission(dir);
			}
		   
			if (useMotor)
			{
				wheel.SetMotorSpeed(motorSpeed, maxMotorSpeed);
			}
			else 
			{
		   		wheel.AddTorque(dir, torque, maxTorque);
			}
		}
	}

	private void Break()
	{
		foreach (Wheel wheel in wheels)
		{
			wheel.Break();
		}
	}
	
	private void Rotate(float dir)
	{
		body.MoveRotation(body.rotation - airControllability * dir);
	}

	private Boolean IsInAir()
	{
		// Every wheel must be off the ground; an empty wheels array counts as airborne.
		foreach (Wheel w in wheels)
		{
			if (!w.IsInAir())
			{
				return false;
			}
		}
		return true;
	}
}
