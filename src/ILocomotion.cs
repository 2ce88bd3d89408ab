/*
 * Lists crash reasons grouped by tens, and the contract a bike movement controller offers: setup,
 * run and unload, event hooks, control and crash state, input, speed and last-crash queries.
 */
using UnityEngine;

public enum CrashReason
{
	NoCrash 			= 0,
	LostControl			= 1,

	OutOfBounds 		= 10,
	ObstacleHit			= 11,
	ExternalTrigger		= 12,

	FallHeight			= 20,
	FallTime			= 21,
	ExtremSlope			= 22,
	
	

}

public interface ILocomotion
{

	void Initialize( LocomotionParameter parameter );

	void Run();
	
	void Unload();

	
	void OnFinish();
    void OnLoseControl();
    void OnHitObstacle();

	bool PlayerControlled ();

	bool IsCrashed();

	float InputSteer ();
	float InputAccelerate ();
	
	float RearParticleEmission();
	Vector2 RearHitGroundUV();
	Vector2D CurrentSpeed2D();
	float CurrentSpeed();

	CrashReason LastCrashReason();
	Vector3 LastCrashPosition();
}
