/*
 * Drives a two-wheeled rider by its own kinematic simulation instead of Rigidbody motion.
 * FixedUpdate casts rays down from the front and rear wheel centres to get contact strength, sums
 * planar wheel forces and turning momentum about a centre of gravity, integrates horizontal
 * velocity and yaw, then follows the ground with a centre ray and pitches toward the line between
 * the two wheel hits. Update picks input from the user, a random wobble or nothing, and turns
 * negative acceleration into braking. Initialize must run before Run, and nothing moves until the
 * play event sets the running flag. Losing control (steep slope, long or high fall, external
 * trigger) turns into a crash, which hides renderers and hands over to a ragdoll that the
 * transform then follows.
 */
using UnityEngine;

public class Locomotion3D : MonoBehaviour, ILocomotion
{
    private enum InputState
    {
        User,
        Random,
        None
    }

    /// <summary>
    /// Each ground ray starts one unit above its origin, so ground more than 39 units below gives
    /// no hit; for the centre ray that means an OutOfBounds crash.
    /// </summary>
    private const float MAX_RAYCAST_DIST = 40.0f;
    private const float BIKE_MESH_OFFSET_Y = 0.0f;

    /// <summary>
    /// Used for the contact falloff, the suspension distances and gizmos; LastCrashPosition lifts
    /// the crash point by two radii.
    /// </summary>
    [SerializeField] float m_wheelRadius = 0.5f;
    [SerializeField] float m_velocityDrag = 0.02f;
    [SerializeField] float m_angularDragBase = 0.3f;
    /// <summary>
    /// Turns the torque summed by AddForceAtPoint into added yaw speed each fixed step.
    /// </summary>
    [SerializeField] float m_rotationMomentumScale = 1000.0f;

    /// <summary>
    /// Negative; GetForceForWheel flips its sign to size the downhill push along slopes.
    /// </summary>
    [SerializeField] float m_gravity = -12.0f;
    [SerializeField] float m_downhillForceScale = 0.1f;

    [SerializeField] float m_jumpPower = 1.0f;
    [SerializeField] float m_animResponsivenss = 4.0f;
    /// <summary>
    /// Pitch in degrees that the body eases toward while the wheels lose contact.
    /// </summary>
    [SerializeField] float m_freeFallAngle = -10.0f;
    [SerializeField] float m_maxFreeFallTime = 1.5f;
    [SerializeField] float m_maxFreeFallHeight = 5.0f;
    /// <summary>
    /// Initialize stores its cosine, and ground normals whose y is below it count as too steep: at
    /// 60 degrees, any normal with y under 0.5.
    /// </summary>
    [SerializeField] float m_maxSlopeAngle = 60.0f;

    [SerializeField] bool m_frontSuspension = true;
    [SerializeField] bool m_rearSuspension = false;

    [SerializeField] LayerMask m_groundLayerMask;
    [SerializeField] Transform m_wheelCenterTransformFront;
    [SerializeField] Transform m_wheelCenterTransformRear;

    [SerializeField] Transform m_wheelSuspensionJointFront;
    [SerializeField] Transform m_wheelSuspensionJointRear;

    /// <summary>
    /// Offset along local forward from the transform; torque arms are measured to this point.
    /// </summary>
    [SerializeField, Range(-0.2f, 0.2f)] float m_centerOfGravityShift;
    /// <summary>
    /// Front forces scale by 1 + value and rear by 1 - value, so 0.5 gives the front 1.5 times and
    /// the rear 0.5 times its force.
    /// </summary>
    [SerializeField, Range(-0.5f, 0.5f)] float m_forceBalance;
    [SerializeField] AnimationCurve m_accelerationByTurn;
    [SerializeField] AnimationCurve m_accelerationByTurnScaleBySpeed;

    [SerializeField] GameObject m_ragdollPrefab;

    /// <summary>
    /// Crash turns these renderers off and Run turns them back on.
    /// </summary>
    [SerializeField] public Renderer[] m_disableWhenRagdollMode;

    private InputMethod m_input;
    private Animator m_animator;
    private Collider m_collider;
    private Rigidbody m_rigidbody;
    private GameObject m_ragdollInstance;
    /// <summary>
    /// Filled once, when the ragdoll is first instantiated, and reused on later crashes.
    /// </summary>
    private RagdollControll[] m_ragdollController;

    private bool m_running;
    private bool m_finishStop;
    private bool m_falling;
    private bool m_playerLostControl;
    private bool m_crashed;
    /// <summary>
    /// Selects where Update reads steering and acceleration from.
    /// </summary>
    private InputState m_playerInput;
    private float m_inputSteer;
    private float m_inputAccelerate;
    /// <summary>
    /// Zero or positive; Update fills it from negative acceleration.
    /// </summary>
    private float m_inputBreak;
    private AnimationCurve m_inputScaleSteer;
    private AnimationCurve m_inputScaleAcceleration;
    private AnimationCurve m_inputScaleBreak;
    private AnimationCurve m_slideDragForVelocity;
    private Locomotion3DCurves m_curveGenerator;

    // Movement.
    private Vector3 m_position;
    /// <summary>
    /// Yaw in degrees, integrated from m_rotationSpeed; FixedUpdate applies it before the pitch
    /// m_angle.
    /// </summary>
    private float m_rotation;
    private float m_angle;

    private Vector2D m_forward;
    private Vector3 m_centerOfGravity;
    
    /// <summary>
    /// Horizontal x and z only; vertical motion lives in m_velocityY.
    /// </summary>
    private Vector2D m_velocity;
    private float m_velocityY;
    private float m_velocityXZMagnitude;

    private float m_rotationSpeed;

    /// <summary>
    /// Accumulators that AddForceAtPoint fills and FixedUpdate clears after each integration.
    /// </summary>
    private Vector2D m_forceSum;
    private float m_rotationMomentum;
    /// <summary>
    /// Time after which a loss of control becomes a crash once a wheel is on the ground again.
    /// </summary>
    private float m_lostControl2CrashTimeout;

    private float m_freeFallLoseControlTimeout;
    private float m_freeFallStartHeight;

    // Jump.
    private float m_cosMaxSlope;
    /// <summary>
    /// Time before which a further jump is ignored.
    /// </summary>
    private float m_jumpTimeout;

    // Animation.
    private float m_steerAngleOffset;
    private float m_rearParticleEmission;
    private Vector2 m_rearHitGroundUV;

    private float m_smoothAnimSteer;
    private float m_smoothAnimAccel;

    private int m_animLayerSteering;
    private int m_animLayerAcceleration;
    private int m_animLayerVelocity;
    private int m_animLayerLostControl;

    private RaycastHit m_hitCenter;
    private RaycastHit m_hitFront;
    private RaycastHit m_hitRear;

    /// <summary>
    /// Ray-based contact strength per wheel: 1 when the wheel bottom just touches, 0 at five units
    /// of gap, above 1 when the ground is higher than the wheel bottom.
    /// </summary>
    private float m_wheelContactFront;
    private float m_wheelContactRear;
    
    // Suspension animation.
    private Vector3 m_suspensionFrontDefault;
    /// <summary>
    /// Rest offset length plus wheel radius; front suspension rays shorter than this compress the
    /// joint.
    /// </summary>
    private float m_suspensionFrontDefaultDist;
    private Quaternion m_suspensionRearDefault;

    // Crash information.
    private Vector3 m_crashPosition;
    /// <summary>
    /// Kept so a later LostControl crash reports what caused the loss.
    /// </summary>
    private CrashReason m_lostControlReason;
    private CrashReason m_crashReason;

    static readonly Color WHEEL_GIZMO_COLOR = new Color(0.2f, 1.0f, 0.4f);

    public float RearParticleEmission()   { return m_rearParticleEmission; }
    public Vector2 RearHitGroundUV()      { return m_rearHitGroundUV; }

    public float CurrentSpeed()             { return m_velocityXZMagnitude; }
    public Vector2D CurrentSpeed2D()        { return m_velocity; }
    public bool PlayerControlled()          { return !m_playerLostControl; }
    public bool IsCrashed()                 { return m_crashed; }
    public CrashReason LastCrashReason()    { return m_crashReason; }
    /// <summary>
    /// Until a loss of control or crash records a position after Run, this returns the origin
    /// lifted by two radii.
    /// </summary>
    public Vector3 LastCrashPosition()      { return m_crashPosition + Vector3.up * (2.0f * m_wheelRadius); }

    public float InputSteer()               { return m_inputSteer; }
    /// <summary>
    /// After Update's split at most one of the two terms is non-zero, so this gives the signed
    /// input back, e.g. -1 while stopping at the finish.
    /// </summary>
    public float InputAccelerate()          { return m_inputAccelerate - m_inputBreak; }

    /// <summary>
    /// The curve generator is built only on the first call, so later calls keep curves made from
    /// the first parameter. Run depends on the components and suspension rest pose captured here,
    /// so the joints must be at rest when this runs.
    /// </summary>
    public void Initialize(LocomotionParameter parameter)
    {
        if (m_curveGenerator == null)
        {
            m_curveGenerator = new Locomotion3DCurves(parameter);
        }

        m_inputScaleSteer = m_curveGenerator.InputScaleSteer;
        m_inputScaleAcceleration = m_curveGenerator.InputScaleAcceleration;
        m_inputScaleBreak = m_curveGenerator.InputScaleBrake;
        m_slideDragForVelocity = m_curveGenerator.SlideDragBasedOnSpeed;

        m_animator = GetComponentInChildren<Animator>();
        m_collider = GetComponent<Collider>();
        m_rigidbody = GetComponent<Rigidbody>();

        m_animLayerSteering = Animator.StringToHash("Steering");
        m_animLayerAcceleration = Animator.StringToHash("Acceleration");
        m_animLayerVelocity = Animator.StringToHash("Velocity");
        m_animLayerLostControl = Animator.StringToHash("LostControl");

        // Cached so slope checks compare a normal's y against a cosine, with no per-step
        // trigonometry.
        m_cosMaxSlope = Mathf.Cos(m_maxSlopeAngle * Mathf.Deg2Rad);

        m_suspensionFrontDefault = m_wheelSuspensionJointFront.localPosition;
        m_suspensionFrontDefaultDist = m_suspensionFrontDefault.magnitude + m_wheelRadius;
        m_suspensionRearDefault = m_wheelSuspensionJointRear.localRotation;
    }

    /// <summary>
    /// Run resets all motion and crash state, so it can restart a ride after a crash. It registers
    /// the jump receiver again on each call, but holds one subscription to the time events.
    /// </summary>
    public void Run()
    {
        // Input source is fetched again on every Run.
        m_input = Game.Instance.gameInput;

        m_collider.enabled = true;
        m_rigidbody.constraints = RigidbodyConstraints.None;

        m_animator.SetBool(m_animLayerLostControl, false);

        // Position and yaw restart from the transform; pitch starts level.
        m_position = transform.position;
        m_velocity = new Vector2D(0, 0);
        m_rotation = transform.rotation.eulerAngles.y;
        m_angle = 0.0f;

        m_velocityY = 0.0f;
        m_velocityXZMagnitude = 0.0f;
        
        m_rotationSpeed = 0.0f;
        m_smoothAnimAccel = 0.0f;
        m_smoothAnimSteer = 0.0f;

        // Register InputMethod events.
        m_input.RegisterJumpEventReceiver(OnJump);

        // Register Game events.
        Game.Instance.gameTime.PlayEvent -= OnPlay;
        Game.Instance.gameTime.PauseEvent -= OnPause;
        Game.Instance.gameTime.PlayEvent += OnPlay;
        Game.Instance.gameTime.PauseEvent += OnPause;

        // The ragdoll is hidden and its bones reset so a later crash reuses it from its default
        // pose.
        if (m_ragdollInstance != null)
        {
            m_ragdollInstance.SetActive(false);

            for (int i = 0; i < m_ragdollController.Length; i++)
            {
                m_ragdollController[i].ResetToDefaultPose();
            }
        }

        for (int i = 0; i < m_disableWhenRagdollMode.Length; i++)
        {
            m_disableWhenRagdollMode[i].enabled = true;
        }

        // m_running is left unchanged; motion resumes only while the game time is in its play
        // state.
        m_playerInput = InputState.User;
        m_finishStop = false;
        m_playerLostControl = false;
        m_falling = false;
        m_crashed = false;

        // Smoothed values were just zeroed, so the animator receives zero steering, acceleration
        // and velocity.
        SetAnimParams(0.0f, 0.0f);

        m_crashReason = CrashReason.NoCrash;
        m_crashPosition = Vector3.zero;

        // Restores the suspension joints to the pose captured in Initialize.
        m_wheelSuspensionJointRear.localRotation = m_suspensionRearDefault;
        m_wheelSuspensionJointFront.localPosition = m_suspensionFrontDefault;
    }

    public void Unload()
    {
        Game.Instance.gameTime.PlayEvent -= OnPlay;
        Game.Instance.gameTime.PauseEvent -= OnPause;

        Destroy(m_ragdollInstance);
        Destroy(gameObject);
    }

    //==================================================================================================================
    // Game event handling:

    private void OnPause(object sender, System.EventArgs e)
    {
        // Clearing the flag halts both Update and FixedUpdate; the body is moved through the
        // transform, so zeroing the Rigidbody only removes leftover physics motion.
        m_running = false;

        if (m_animator != null)
        {
            m_animator.speed = 0.0f;
        }

        m_rigidbody.velocity = Vector3.zero;
        m_rigidbody.angularVelocity = Vector3.zero;
    }

    private void OnPlay(object sender, System.EventArgs e)
    {
        m_running = true;

        if (m_animator != null)
        {
            m_animator.speed = 1.0f;
        }
    }

    //==================================================================================================================
    // InputMethod event handling:

    private void OnJump()
    {
        // Jumps are ignored while paused, out of control or crashed.
        if (!m_running || m_playerLostControl || m_crashed)
            return;

        // At least one wheel must be at full contact.
        if (m_wheelContactFront > 0.99f || m_wheelContactRear > 0.99f)
        {
            if (Time.time < m_jumpTimeout)
                return;

            // The summed contact, capped at 2, is squared: both wheels at 1 give 4 times jump
            // power, contacts 1 and 0.5 give 2.25 times.
            float boostedJump = Mathf.Min(2.0f, m_wheelContactFront + m_wheelContactRear);
            boostedJump *= boostedJump;
            // One-second cooldown between jumps.
            m_jumpTimeout = Time.time + 1.0f;

            Debug.Log("Locomotion3D: Jump!");
            m_velocityY += boostedJump * m_jumpPower;
        }
    }

    //==================================================================================================================
    // ILocomotion implementation:

    public void OnFinish()
    {
        // With input None and this flag set, Update feeds -1, which becomes full braking.
        m_finishStop = true;
        m_playerInput = InputState.None;
    }

    public void OnLoseControl()
    {
        // LoseControl has no guard, so a repeated trigger restarts the crash timeout and
        // overwrites the reason.
        LoseControl(CrashReason.ExternalTrigger);
    }

    public void OnHitObstacle()
    {
        // Obstacle hits after a crash are ignored.
        if (!m_crashed)
        {
            Crash(CrashReason.ObstacleHit);
        }        
    }

    //==================================================================================================================
    // Update & movement:

    void Update()
    {
        if (!m_running)
            return;

        // Random steering follows cos(Time.time), swinging between -1 and 1 about every 6.3
        // seconds, with no throttle.
        switch (m_playerInput)
        {
            case InputState.None:
                m_inputSteer = 0.0f;
                m_inputAccelerate = m_finishStop ? -1.0f : 0.0f;
                break;

            case InputState.Random:
                m_inputSteer = Mathf.Cos(Time.time);
                m_inputAccelerate = 0.0f;
                break;

            case InputState.User:
                m_input.GetInput(out m_inputSteer, out m_inputAccelerate);
                break;
        }

        // The animator receives the signed value before the split, so braking animates as negative
        // acceleration.
        SetAnimParams(m_inputSteer, m_inputAccelerate);

        // Negative acceleration becomes a positive brake amount, so the throttle is never negative
        // below.
        if (m_inputAccelerate < 0.0f)
        {
            m_inputBreak = -m_inputAccelerate;
            m_inputAccelerate = 0.0f;
        }
        else
        {
            m_inputBreak = 0.0f;
        }
    }

    void FixedUpdate()
    {
        if (!m_running)
            return;

        // After a crash only the ragdoll is followed and rear particles are switched off.
        if (m_crashed)
        {
            FollowRagDoll();

            m_rearParticleEmission = 0.0f;
            return;
        }

        // Update center of gravity.
        UpdateCenterOfGravity();

        // Steps use the game's own time source, not Unity's fixed step.
        float deltaTime = Game.Instance.gameTime.fixedDeltaTime;

        m_forward = new Vector2D(transform.forward);

        // Cleared first so a missed ray leaves zero contact.
        m_wheelContactFront = 0.0f;
        m_wheelContactRear = 0.0f;

        if (Physics.Raycast(m_wheelCenterTransformFront.position + Vector3.up, Vector3.down, out m_hitFront, MAX_RAYCAST_DIST, m_groundLayerMask))
        {
            // Gap below the wheel bottom is the hit distance minus the radius and the one-unit ray
            // lift; with radius 0.5, distance 1.5 gives 1, distance 4 gives 0.5, distance 6.5 or
            // more gives 0, and distance 1.2 gives 1.06.
            m_wheelContactFront = 1.0f - Mathf.Min(1.0f, (m_hitFront.distance - m_wheelRadius - 1.0f) * 0.2f);
        }

        if (Physics.Raycast(m_wheelCenterTransformRear.position + Vector3.up, Vector3.down, out m_hitRear, MAX_RAYCAST_DIST, m_groundLayerMask))
        {
            m_wheelContactRear = 1.0f - Mathf.Min(1.0f, (m_hitRear.distance - m_wheelRadius - 1.0f) * 0.2f);
        }

        // The steering offset decays toward zero at rate 20 per second, then steering input scaled
        // by a speed curve is subtracted; only the front wheel direction turns by it.
        m_steerAngleOffset = Mathf.Lerp(m_steerAngleOffset, 0.0f, deltaTime * 20.0f) - m_inputSteer * m_inputScaleSteer.Evaluate(m_velocityXZMagnitude) * deltaTime;
        Vector2D wheelDirectionFront = Helper.Math.Vector2Rotate(m_forward, m_steerAngleOffset);

        // The front wheel's drive comes from the steering amount and speed curves, not the
        // throttle; throttle drives only the rear wheel below.
        float accelByTurn = m_accelerationByTurn.Evaluate(Mathf.Abs(m_inputSteer)) * m_accelerationByTurnScaleBySpeed.Evaluate(m_velocityXZMagnitude);

        // Braking is split evenly between the two wheels.
        Vector2D forceFront = (1.0f + m_forceBalance) * GetForceForWheel(wheelDirectionFront,   m_hitFront.normal, m_wheelCenterTransformFront.position, accelByTurn, m_inputBreak * 0.5f);
        Vector2D forceRear  = (1.0f - m_forceBalance) * GetForceForWheel(m_forward,             m_hitRear.normal,  m_wheelCenterTransformRear.position, m_inputAccelerate, m_inputBreak * 0.5f);

        // Forces are weighted by contact, so a wheel in the air adds no force or torque.
        AddForceAtPoint(m_wheelCenterTransformFront.position, forceFront, m_wheelContactFront);
        AddForceAtPoint(m_wheelCenterTransformRear.position, forceRear, m_wheelContactRear);

        // Yaw speed keeps the factor 1 - 55·dt each step (45 percent at dt 0.01) and gains the
        // step's summed torque.
        m_rotationSpeed = m_rotationSpeed * (1.0f - deltaTime * 55.0f) + m_rotationMomentum * deltaTime * m_rotationMomentumScale;
        // Summed force acts directly as acceleration; linear drag scales velocity down by
        // velocityDrag·dt per step.
        m_velocity = m_velocity * (1.0f - deltaTime * m_velocityDrag) + m_forceSum * deltaTime;
        m_velocityXZMagnitude = m_velocity.magnitude;
        m_forceSum = Vector2.zero;
        m_rotationMomentum = 0.0f;

        // Only horizontal position moves here; height is resolved against the centre ray below.
        m_position += new Vector3(m_velocity.x * deltaTime, 0.0f, m_velocity.z * deltaTime);
        m_rotation += m_rotationSpeed * deltaTime;

        bool collisionCenter = false;
        if (Physics.Raycast(m_position + Vector3.up, Vector3.down, out m_hitCenter, MAX_RAYCAST_DIST, m_groundLayerMask))
        {
            float groundHeight = m_hitCenter.point.y;
            // Height before gravity is applied, used to work out the climb speed when the body
            // ends up below ground.
            float locomotionHeight = m_position.y;

            // Above ground: gravity accelerates the fall.
            if (groundHeight < m_position.y)
            {
                m_velocityY += deltaTime * m_gravity;
                m_position.y = m_position.y + m_velocityY * deltaTime;
            }

            // Below ground: the body snaps just above the hit, and vertical speed becomes at least
            // what climbs from the old height to the ground in one step.
            if (groundHeight > m_position.y)
            {
                float oldVelocityY = m_velocityY;
                m_velocityY = Mathf.Max(m_velocityY + deltaTime * m_gravity, (groundHeight - locomotionHeight) / deltaTime);
                m_position.y = groundHeight + 0.001f;

                // Vertical gain is paid for with horizontal speed: scale = h / sqrt(h² + Δ²), so h
                // 3 and Δ 4 give scale 0.6 and speed 3 drops to 1.8.
                float deltaY = m_velocityY - oldVelocityY;
                float magnitude = Mathf.Sqrt(m_velocityXZMagnitude * m_velocityXZMagnitude + deltaY * deltaY);
                float scale = m_velocityXZMagnitude / magnitude;


                // Vertical speed is capped at the horizontal speed so a ramp cannot launch faster
                // than the rider moves.
                m_velocityY = Mathf.Min(m_velocityXZMagnitude, m_velocityY);
                m_velocity = m_velocity * scale;
                m_velocityXZMagnitude *= scale;

                collisionCenter = true;
            }

            // Check for crash conditions:
            if ( (m_wheelContactFront > 0.99f && m_hitFront.normal.y < m_cosMaxSlope) ||
                 (collisionCenter && m_hitCenter.normal.y < m_cosMaxSlope))
            {
                // Only the first steep contact starts a loss of control.
                if (!m_playerLostControl)
                {
                    LoseControl(CrashReason.ExtremSlope);
                }
            }
        }
        else if (!m_crashed)
        {
            // No ground at all below the centre counts as leaving the track.
            Crash(CrashReason.OutOfBounds);
        }

        if (m_wheelContactRear + m_wheelContactFront > 0.001f)
        {
            // Target pitch is the slope from front to rear hit: the rear one unit higher over two
            // horizontal units gives atan2(1, 2), about 26.6 degrees.
            Vector3 diffRear = m_hitRear.point - m_hitFront.point;
            float pitch = Mathf.Sqrt(diffRear.x * diffRear.x + diffRear.z * diffRear.z);
            float angleToGround = Mathf.Atan2(diffRear.y, pitch) * Mathf.Rad2Deg;
            // Blended by mean contact: both wheels at 1 use the ground angle, a mean of 0.5 lands
            // halfway to the free-fall angle.
            angleToGround = Mathf.Lerp(m_freeFallAngle, angleToGround, (m_wheelContactFront + m_wheelContactRear) * 0.5f);

            // Pitch follows slowly by default. It speeds up by about twenty times when only one
            // wheel is firmly down and the body must rotate toward the ground, and when the centre
            // has just snapped onto the ground.
            float angularSpeedBase = m_angularDragBase;

            if (m_angle > angleToGround && m_wheelContactFront > 0.999f && m_wheelContactRear < 0.989f)
            {
                angularSpeedBase *= m_wheelContactFront * 20.0f;
            }

            if (m_angle < angleToGround && m_wheelContactRear > 0.999f && m_wheelContactFront < 0.989f)
            {
                angularSpeedBase *= 20.0f * m_wheelContactRear;
            }

            if (collisionCenter)
            {
                if (m_wheelContactFront > 0.99f || m_wheelContactRear > 0.99f)
                {
                    angularSpeedBase *= 20.0f;
                }
            }

            // The step fraction is dt times the rate: base 0.3 at dt 0.02 closes 0.6 percent of
            // the gap.
            m_angle = Mathf.Lerp(m_angle, angleToGround, deltaTime * angularSpeedBase);

            // Both wheels weak means airborne; otherwise the rider has landed, and a pending loss
            // of control turns into a crash once its timeout passes.
            if (m_wheelContactFront < 0.9f && m_wheelContactRear < 0.9f)
            {
                CheckFreeFall();
            }
            else
            {
                if (m_playerLostControl && !m_crashed)
                {
                    if (Time.time > m_lostControl2CrashTimeout)
                    {
                        Crash(CrashReason.LostControl);
                    }
                }

                // Landing resets the fall so the next airborne phase starts a fresh timer and
                // height.
                m_falling = false;
            }
        }
        else
        {
            // With no contact the pitch eases toward the free-fall angle faster the faster the
            // body moves vertically.
            m_angle = Mathf.Lerp(m_angle, m_freeFallAngle, Mathf.Abs(0.5f* m_velocityY * deltaTime));
            CheckFreeFall();
        }

        // Left-pointing side vector; projecting velocity on it gives sideways slip.
        Vector2D sideDirection = new Vector2D(-m_forward.z, m_forward.x);
        float perpendicularVelocity = -(sideDirection.x * m_velocity.x + sideDirection.z * m_velocity.z);

        // Rear emission grows with speed, braking and slip, and ground contact multiplies it up to
        // fivefold: speed 10 with no brake or slip gives 1.25 at rear contact 1 but 0.25 in the
        // air.
        m_rearParticleEmission = (m_velocityXZMagnitude * (0.025f + m_inputBreak * 0.25f) + Mathf.Abs(perpendicularVelocity)) * Mathf.Max(1.0f, m_wheelContactRear  * 5.0f);
        m_rearHitGroundUV = m_hitRear.textureCoord;

        // Only drawn as a debug line.
        Vector3 mesh2Center = (m_hitFront.point + m_hitRear.point) * 0.5f - m_position;
        Debug.DrawLine(m_position, m_position + mesh2Center);

        transform.position = m_position;
        // Yaw is applied first, then pitch about the resulting local x axis.
        transform.rotation = Quaternion.Euler(0, m_rotation, 0) * Quaternion.Euler(m_angle, 0.0f, 0.0f);
    }

    void LateUpdate()
    {
        // Runs after the pose is set so suspension rays use this frame's transform.
        HandleSuspensionAnimation();
    }

    //==================================================================================================================
    // Locomotion events:

    private void CheckFreeFall()
    {
        // No checks once control is already lost.
        if (m_playerLostControl)
            return;

        // First airborne step records the deadline and start height.
        if (!m_falling)
        {
            m_freeFallLoseControlTimeout = Time.time + m_maxFreeFallTime;
            m_freeFallStartHeight = m_position.y;
            m_falling = true;
        }
        
        // Free fall has lasted too long:
        if (m_freeFallLoseControlTimeout < Time.time)
        {
            // Both limits can trip in one call; the height check then overwrites the stored
            // reason.
            LoseControl(CrashReason.FallTime);
        }

        // Falling more than the limit below the start loses control: start 10 with limit 5 trips
        // below height 5.
        if (m_freeFallStartHeight - m_maxFreeFallHeight > m_position.y)
        {
            LoseControl(CrashReason.FallHeight);
        }
    }

    private void FollowRagDoll()
    {
        // Tracks the midpoint of the ragdoll root's first two children, easing toward it by a
        // deltaTime fraction; the prefab must have at least two children.
        Vector3 locomotionTrackingPoint = 0.5f * (m_ragdollInstance.transform.GetChild(0).position + m_ragdollInstance.transform.GetChild(1).position);
        transform.position = Vector3.Lerp(transform.position, locomotionTrackingPoint, Time.deltaTime);
    }

    /// <summary>
    /// Does not crash at once: steering turns random and the crash follows half a second later,
    /// after a wheel touches ground. The position saved here is the one a LostControl crash keeps.
    /// </summary>
    private void LoseControl(CrashReason reason)
    {
        Debug.Log("Losing control because " + reason.ToString());

        m_playerLostControl = true;
        m_playerInput = InputState.Random;
        m_animator.SetBool(m_animLayerLostControl, true);

        m_lostControl2CrashTimeout = Time.time + 0.5f;
        m_crashPosition = transform.position;
        m_lostControlReason = reason;
    }

    private void Crash(CrashReason reason)
    {
        // A LostControl crash reports the original reason and keeps the position saved in
        // LoseControl; any other reason saves the current position.
        switch (reason)
        {
            case CrashReason.LostControl:
                m_crashReason = m_lostControlReason;
                break;

            case CrashReason.NoCrash:
                Debug.LogError("Crashed without specifing a reason!");
                break;

            default:
                m_crashPosition = transform.position;
                m_crashReason = reason;
                break;
        }

        Debug.Log("Crash because " + reason.ToString());

        m_playerLostControl = true;
        // Input None makes Update zero the steering while the ragdoll takes over.
        m_playerInput = InputState.None;

        // Rigidbody is frozen and the collider disabled so the body no longer collides while the
        // ragdoll moves.
        m_rigidbody.constraints = RigidbodyConstraints.FreezeAll;
        m_collider.enabled = false;

        for (int i = 0; i < m_disableWhenRagdollMode.Length; i++)
        {
            m_disableWhenRagdollMode[i].enabled = false;
        }

        // The ragdoll is created on the first crash and reused afterwards.
        if (m_ragdollInstance != null)
        {
            m_ragdollInstance.SetActive(true);
        }
        else
        {
            m_ragdollInstance = GameObject.Instantiate(m_ragdollPrefab);
            m_ragdollController = m_ragdollInstance.GetComponentsInChildren<RagdollControll>();
        }

        m_ragdollInstance.transform.position = transform.position;
        m_ragdollInstance.transform.rotation = transform.rotation;
        // Ragdoll bones start with the rider's full velocity, vertical part included.
        Vector3 ragDollVelocity = new Vector3(m_velocity.x, m_velocityY, m_velocity.z);

        for (int i = 0; i < m_ragdollController.Length; i++)
        {
            m_ragdollController[i].ResetToDefaultPose();
            m_ragdollController[i].ApplyVelocity(ragDollVelocity);
        }

        // Every collider pair where one is an ancestor of the other ignores collisions, checking
        // each pair once.
        Collider[] locomotionColliders = m_ragdollInstance.GetComponentsInChildren<Collider>();
        for (int i = 0; i < locomotionColliders.Length; i++)
        {
            for (int j = i + 1; j < locomotionColliders.Length; j++)
            {
                if (locomotionColliders[i].transform.IsChildOf(locomotionColliders[j].transform) ||
                    locomotionColliders[j].transform.IsChildOf(locomotionColliders[i].transform) )
                {
                    Physics.IgnoreCollision(locomotionColliders[i], locomotionColliders[j], true);
                }
            }
        }

        // Set last; from the next fixed step FixedUpdate only follows the ragdoll.
        m_crashed = true;
        Game.Instance.OnCrash();
    }

    //==================================================================================================================
    // Forces and torque:

    private void UpdateCenterOfGravity()
    {
        // World point shifted along local forward; FixedUpdate calls this every step and the gizmo
        // code calls it in the editor.
        m_centerOfGravity = transform.TransformPoint(Vector3.forward * m_centerOfGravityShift);
    }

    /// <summary>
    /// Returns the planar sum of slide drag across the wheel, a downhill push along it and drive or
    /// brake along it.
    /// </summary>
    private Vector2D GetForceForWheel(Vector2D rollDirection, Vector3 normal, Vector3 center, float accelerateStrength, float breakStrength)
    {
        // Slide drag.
        Vector2D normalVecForward = new Vector2D(-rollDirection.z, rollDirection.x);
        // Sideways velocity relative to the wheel; the drag along the wheel's normal scales with
        // it and with a speed-based curve.
        float distanceFromVelocityVector = -(normalVecForward.x * m_velocity.x + normalVecForward.z * m_velocity.z);

        float slideDrag = m_slideDragForVelocity.Evaluate(m_velocityXZMagnitude);
        Vector2D slideDragForce = distanceFromVelocityVector * normalVecForward * slideDrag;

        // Downhill.
        Vector2D downhillForce = Vector2D.Dot(normal, rollDirection) * rollDirection * -m_gravity * m_downhillForceScale;

        // Wheel on ground:
        bool movingForward = Vector2D.Dot(m_velocity, rollDirection) > 0.0f;
        // Braking opposes current motion along the wheel: moving backward, a brake pushes forward.
        Vector2D wheelForce = (rollDirection) * (m_inputScaleAcceleration.Evaluate(m_velocityXZMagnitude) * accelerateStrength + m_inputScaleBreak.Evaluate(m_velocityXZMagnitude) * breakStrength * (movingForward ? -1.0f : 1.0f));

        Debug.DrawLine(center, center + downhillForce * 10.0f, Color.yellow);

        return slideDragForce + downhillForce + wheelForce;
    }

    /// <summary>
    /// Signed perpendicular distance from point to the line, from the x-z cross product divided by
    /// the line length; the sign sets the turning direction.
    /// </summary>
    private float DistanceToLine(Vector2D origin, Vector2D direction, float directionMagnitude, Vector2D point)
    {
        Vector2D lineA = direction;
        Vector2D lineB = origin - point;

        return (lineA.x * lineB.z - lineA.z * lineB.x) / directionMagnitude;
    }

    bool alternate;

    void AddForceAtPoint(Vector2D point, Vector2D force, float contact)
    {
        alternate = !alternate;

        if (contact < 0.000001f)
        {
            return;
        }

        // A zero force adds nothing and would divide by zero in DistanceToLine.
        float magnitude = force.magnitude;
        if (magnitude > -0.000001f && magnitude < 0.000001f)
        {
            return;
        }

        // Torque is signed arm times force magnitude, weighted by contact like the force.
        float distance = DistanceToLine(point, force, magnitude, m_centerOfGravity);

        m_forceSum = m_forceSum + force * contact;
        m_rotationMomentum += distance * magnitude * contact;

    }

    //==================================================================================================================
    // Animation
    private void HandleSuspensionAnimation()
    {
        // Purely visual: only joint transforms change, not the simulation.
        RaycastHit hit;

        if (m_frontSuspension)
        {
            // Front ray runs along the parent's negative right axis for up to 3 units; with rest
            // distance 1.0, a hit at 0.6 shortens the joint offset to 60 percent.
            if (Physics.Raycast(m_wheelSuspensionJointFront.parent.position, -m_wheelSuspensionJointFront.parent.right, out hit, 3.0f, m_groundLayerMask) && hit.distance < m_suspensionFrontDefaultDist)
            {
                m_wheelSuspensionJointFront.localPosition = m_suspensionFrontDefault * (hit.distance / m_suspensionFrontDefaultDist);
            }
            else
            {
                m_wheelSuspensionJointFront.localPosition = m_suspensionFrontDefault;
            }
        }

        if (m_rearSuspension)
        {
            // Rear joint tilts up to 40 degrees about z as the ground closes in under one radius:
            // a hit at half a radius gives 20 degrees.
            if (Physics.Raycast(m_wheelCenterTransformRear.position, -m_wheelCenterTransformRear.up, out hit, 2.0f, m_groundLayerMask) && hit.distance < m_wheelRadius)
            {
                m_wheelSuspensionJointRear.localRotation = m_suspensionRearDefault;
                m_wheelSuspensionJointRear.Rotate(0.0f, 0.0f, -40.0f * (1.0f - hit.distance / m_wheelRadius));
            }
            else
            {
                m_wheelSuspensionJointRear.localRotation = m_suspensionRearDefault;
            }
        }
    }

    /// <summary>
    /// Inputs are smoothed at a rate of responsiveness times frame time; the velocity parameter is
    /// scaled so speed 30 is about 1.
    /// </summary>
    private void SetAnimParams(float steering, float acceleration)
    {
        m_smoothAnimSteer = Mathf.Lerp(m_smoothAnimSteer, steering, Game.Instance.gameTime.deltaTime * m_animResponsivenss);
        m_smoothAnimAccel = Mathf.Lerp(m_smoothAnimAccel, acceleration, Game.Instance.gameTime.deltaTime * m_animResponsivenss);

        m_animator.SetFloat(m_animLayerSteering, m_smoothAnimSteer);
        m_animator.SetFloat(m_animLayerAcceleration, m_smoothAnimAccel);
        m_animator.SetFloat(m_animLayerVelocity, m_velocityXZMagnitude * 0.033f);
    }

    //==================================================================================================================
    // Gizmo & debug:
    private Color GetHitColor(RaycastHit hit)
    {
        // Averages the vertex colours of the hit triangle; transparent magenta means no hit,
        // opaque magenta means no mesh colour data.
        if (hit.collider == null)
        {
            return new Color(1.0f, 0.0f, 1.0f, 0.0f);
        }
        
        MeshFilter meshFilter = hit.collider.GetComponent<MeshFilter>();

        if (meshFilter != null)
        {
            Mesh mesh = meshFilter.sharedMesh;
            int[] triangles = mesh.triangles;

            // Each triangle has three indices in the triangles array.
            int vertexIndex = hit.triangleIndex * 3;
            int tri0 = triangles[vertexIndex];
            int tri1 = triangles[vertexIndex + 1];
            int tri2 = triangles[vertexIndex + 2];

            if (mesh.colors == null || mesh.colors.Length < tri2)
            {
                return Color.magenta;
            }

            Color c0 = mesh.colors[tri0];
            Color c1 = mesh.colors[tri1];
            Color c2 = mesh.colors[tri2];

            Color averageHit = new Color((c0.r + c1.r + c2.r) * 0.33333f,
                                         (c0.g + c1.g + c2.g) * 0.33333f,
                                         (c0.b + c1.b + c2.b) * 0.33333f,
                                         (c0.a + c1.a + c2.a) * 0.33333f);
            return averageHit;
        }
            

        return Color.magenta;
    }

    /// <summary>
    /// Hit points come from the last fixed step; the centre of gravity is recomputed so it shows in
    /// the editor too.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        DrawWheelGizmo(m_wheelCenterTransformFront.position, m_wheelContactFront);
        DrawWheelGizmo(m_wheelCenterTransformRear.position, m_wheelContactRear);
        
        Gizmos.color = Color.blue;
        UpdateCenterOfGravity();
        Gizmos.DrawSphere(m_centerOfGravity, 0.05f);

        Gizmos.color = Color.green;
        Gizmos.DrawSphere(transform.position, 0.08f);

        Gizmos.color = Color.red;
        Gizmos.DrawSphere(m_hitCenter.point, 0.1f);

        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(m_hitFront.point, 0.08f);

        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(m_hitRear.point, 0.08f);

        Gizmos.color = Color.white;
    }

    private void DrawWheelGizmo(Vector3 center, float contact)
    {
        Gizmos.color = WHEEL_GIZMO_COLOR;
        Gizmos.DrawLine(center, center + Vector3.down * m_wheelRadius);
        Gizmos.DrawWireSphere(center, m_wheelRadius * 0.1f);
        // Colour runs from blue at no contact to red at full contact.
        Gizmos.color = new Color(contact, 0.0f, 1.0f - contact);
        Gizmos.DrawWireSphere(center + Vector3.down * m_wheelRadius, m_wheelRadius * 0.75f);
    }
}
