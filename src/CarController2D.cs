using UnityEngine;
using UnityEngine.UI;
using Rewired;

/// <summary>
/// Shared physics for every car. Subclasses override only GetInput; the wheel order 0 front-left, 1
/// front-right, 2 rear-left, 3 rear-right is used by wheels, groundstates, wheelstates and WheelPos
/// alike.
/// </summary>
public abstract class CarController2D : MonoBehaviour {
    public Wheel2D frontLeftWheel;
    public Wheel2D frontRightWheel;
    public Wheel2D rearLeftWheel;
    public Wheel2D rearRightWheel;
    public GameObject cog;
    public GameObject body;
    public GameObject renderables;

    public Renderer[] _CarRenderers;

    // Handling
    [Header("Handling")]
    // Power
    [Header("Power")]
    public float carPower;
    public float lowEndPowerMultiplier;
    /// <summary>
    /// Scaled by CarPower, then by how closely velocity lines up with the nose, so a car sliding
    /// fully sideways gets none of it.
    /// </summary>
    public float maintainSpeed;     // force that allows the car to maintain speed while drifting
    public float carspeed;
    public float highSpeed;

    // Steering
    [Header("Steering")]
    public float lowSpeedTurnLock;
    public float highSpeedTurnLock;
    public float maxSpeedTurning;

    // Drifting
    [Header("Drifting")]
    public bool drift = false;
    public float intoDriftSpeed;
    public float outDriftSpeed;
    public float driftHelper;
    public float turningHelper;
    public float counterSteerHelper;
    public float noSteeringFactor;
    public float intoDriftFactor;
    public float outOfDriftFactor;

    // Friction Curves
    public AnimationCurve straightLine;
    /// <summary>
    /// Each friction curve has a base copy filled once in Awake and a working copy rebuilt from it
    /// every physics step, so grip changes never build up over time.
    /// </summary>
    WheelFrictionCurve baseStraightLineCurve = new WheelFrictionCurve();
    WheelFrictionCurve straightLineCurve = new WheelFrictionCurve();

    public AnimationCurve frontWheelRegular;
    WheelFrictionCurve baseFrontWheelRegularCurve = new WheelFrictionCurve();
    WheelFrictionCurve frontWheelRegularCurve = new WheelFrictionCurve();

    public AnimationCurve frontWheelDrift;
    WheelFrictionCurve frontWheelDriftCurve = new WheelFrictionCurve();
    WheelFrictionCurve baseFrontWheelDriftCurve = new WheelFrictionCurve();

    public AnimationCurve rearWheelRegular;
    WheelFrictionCurve rearWheelRegularCurve = new WheelFrictionCurve();
    WheelFrictionCurve baseRearWheelRegularCurve = new WheelFrictionCurve();

    public AnimationCurve rearWheelDrift;
    WheelFrictionCurve baseRearWheelDriftCurve = new WheelFrictionCurve();
    WheelFrictionCurve rearWheelDriftCurve = new WheelFrictionCurve();


    // Body Roll
    [Header("Body Roll")]
    public float _MaxBodyRollAngle = 10.0f;
    public float _BodyRollSmoothing = 0.1f;

    // Catchup
    [Header("Catchup")]
    public BoolDebugVariable _UseDebugLerpAmount;
    [Percentage]
    public float _DebugLerpAmount;
    public float _MinTrackDistance;
    public float _MaxTrackDistance;
    [ReadOnly]
    public float _CurrentLerpAmount;
    [ReadOnly]
    public float _DistanceFromLeader;

    // Grip
    [Header("Grip")]
    public float _FrontGripMultiplier = 1.0f;
    public float _RearGripMultiplier = 1.0f;
    public float _CatchUpFrontGripMultipler = 1.0f;
    public float _CatchUpRearGripMultipler = 1.0f;
    public float _CatchUpPower = 3500.0f;

    public float _CollisionDragAmount = 1.0f;
    public float _CollisionDragIncreaseDuration = 0.3f;
    
    // Misc
    WheelCollider[] wheels = new WheelCollider[NUM_WHEELS];
    [Header("Misc")]
    SoundController2D soundController;
    public RespotPoint _DebugRepotPoint;

    /// <summary>
    /// Interpolates toward the catch-up grip as the car falls further behind; with a lerp value of
    /// 0 this is just _FrontGripMultiplier.
    /// </summary>
    private float FrontGripMultiplier
    {
        get
        {
            return Mathf.Lerp(_FrontGripMultiplier, _CatchUpFrontGripMultipler, CatchUpLerpValue);
        }
    }

    private float RearGripMultiplier
    {
        get
        {
            return Mathf.Lerp(_RearGripMultiplier, _CatchUpRearGripMultipler, CatchUpLerpValue);
        }
    }

    /// <summary>
    /// Reading this property has side effects: it overwrites _CurrentLerpAmount and, in races,
    /// _DistanceFromLeader. Outside race mode and with the debug flag off it returns 0, so catch-up
    /// has no effect.
    /// </summary>
    private float CatchUpLerpValue
    {
        get
        {
            _CurrentLerpAmount = 0;
            if (_UseDebugLerpAmount.Value)
            {
                _CurrentLerpAmount = _DebugLerpAmount;
            }
            else if(EventConfig._ActiveGameMode == GameMode.Race)
            {
                _DistanceFromLeader = RaceEventLogic.Instance.DistanceFromLeader(this);
                // InverseLerp clamps to 0..1. With min 50 and max 150, a car 100 behind the leader
                // gets 0.5, and one 200 behind gets 1.
                _CurrentLerpAmount = Mathf.InverseLerp(_MinTrackDistance, _MaxTrackDistance, _DistanceFromLeader);
            }
            return _CurrentLerpAmount;
        }
    }

    private float _startDrag;
    private float _collisionDragTimer;

    public const int NUM_WHEELS = 4;

    // INPUTS
    protected float steerInput;
    protected float brakeInput;
    protected float throttleInput;

    [HideInInspector]
    public int handbrakeInput;
    [HideInInspector]
    public int clutchInput;
    public bool EngineOff { get; set; }

    public bool disableInputs = false;


    // ANTI FLIP
    public bool controlAttitude = false;

    public float antiPitchFactor;
    public float stabilityFactor;
    public float antiLaunchFactor;
    public float antiLandFactor;
    public float antiAirFactor;

    [HideInInspector]
    public int numWheelsOnGround;
    public float inAirTimer = 0.0f;


    //INPUTS
    Rewired.Player _playerInput;
    public int playerNum;
    public Rewired.Player PlayerInput
    {
        get { return _playerInput; }
    }
    public int PlayerNum
    {
        get { return playerNum; }
        set 
        { 
            playerNum = value;
            // Setting the number also rebinds the Rewired player. UpdateInput reads _playerInput,
            // so this setter must run before the first Update.
            _playerInput = ReInput.players.GetPlayer(value);
        }
    }

    public float forceDriftDot;

    public bool[] wheelstates = new bool[] { false, false, false, false };
    public bool[] groundstates = new bool[] { false, false, false, false };


    // differentiating between jumpable surface or not
    //    when we hit a jump
    //       we need to know that we hit the jump
    //       end the physics like we would if we were on solid ground
    //       then keep driving in the direction we're going to hit the ramp until we hit it
    //    when we hit the ramp
    //       advance our position vector-wise in the car controller at a decent rate
    //           that rate might be our velocity magnitude * waaaaay slower
    //       get our position next to the landing spot, moving horizontally and vertically the same*(to be gentle on the cars*)
    //       then when we're back down on the ground continue as before
    public enum eJumpBoxState
    { 
        NOT_IN_JUMPBOX,
        IN_JUMPBOX,
        LANDING,
    }

    eJumpBoxState jumpboxState = eJumpBoxState.NOT_IN_JUMPBOX;
    Vector3 landingSpot;

    /// <summary>
    /// Fraction of velocity kept when a LANDING guide ends. With 0.7, a car doing 20 m/s touches
    /// down at 14 m/s.
    /// </summary>
    public float stickTheLanding = 0.7f;
    
    public void Awake()
    {
        // Copy the friction curve values so we can modify the propert for drifting as elegantly possible :)
        PushCurve(ref baseStraightLineCurve, ref straightLine);
        PushCurve(ref baseFrontWheelRegularCurve, ref frontWheelRegular);
        PushCurve(ref baseFrontWheelDriftCurve, ref frontWheelDrift);
        PushCurve(ref baseRearWheelRegularCurve, ref rearWheelRegular);
        PushCurve(ref baseRearWheelDriftCurve, ref rearWheelDrift);

        // Remembered so that collision drag can fade back to this value in Update.
        _startDrag = GetComponent<Rigidbody>().angularDrag;

        wheels[0] = frontLeftWheel.GetComponent<WheelCollider>();
        wheels[1] = frontRightWheel.GetComponent<WheelCollider>();
        wheels[2] = rearLeftWheel.GetComponent<WheelCollider>();
        wheels[3] = rearRightWheel.GetComponent<WheelCollider>();

        for(int i = 0;i < wheels.Length;i++)
        {
            // A tiny non-zero torque is set on each wheel; the drive force itself is added at the
            // rear wheel positions in EngineForce.
            wheels[i].motorTorque = 0.000001f;
        }

        PushCurves();

        // The centre of mass comes from the cog object's local position, so moving that object
        // changes the handling.
        GetComponent<Rigidbody>().centerOfMass = cog.transform.localPosition;
        soundController = gameObject.GetComponent<SoundController2D>();
        // Throws if the car has no SoundController2D component.
        soundController.enabled = true;
    }

    public void Init()
    {
        disableInputs = false;
        TyreTracks[] tt = GetComponentsInChildren<TyreTracks>();
        for(int i = 0;i < tt.Length;i++)
        {
            tt[i].ResetMesh();
        }
    }

    public void DisableInputs()
    {
        steerInput = 0;
        throttleInput = 0;
        // The brake value 1 stays in place because UpdateInput skips all input reading while
        // disableInputs is true.
        brakeInput = 1;
        for(int i = 0;i < wheels.Length;i++)
        {
            // Re-enabling through Init does not clear this brake torque.
            wheels[i].brakeTorque = 1;
        }
        disableInputs = true;
    }

    // Use the base line values to create a new curve that we can modify
    // so we're not directly affecting the base curve
    public void PushCurves()
    {
        CopyAndMultiplyCurve(ref straightLineCurve, ref baseStraightLineCurve, FrontGripMultiplier);
        CopyAndMultiplyCurve(ref frontWheelRegularCurve, ref baseFrontWheelRegularCurve, FrontGripMultiplier);
        CopyAndMultiplyCurve(ref frontWheelDriftCurve, ref baseFrontWheelDriftCurve, FrontGripMultiplier);
        CopyAndMultiplyCurve(ref rearWheelRegularCurve, ref baseRearWheelRegularCurve, RearGripMultiplier);
        CopyAndMultiplyCurve(ref rearWheelDriftCurve, ref baseRearWheelDriftCurve, RearGripMultiplier);

        // push the curve into the wheels if there aren't any nulls
        if (wheels != null && wheels.Length > 0 && wheels[0] != null)
        {
            wheels[0].forwardFriction = straightLineCurve;
            wheels[1].forwardFriction = straightLineCurve;
            wheels[2].forwardFriction = straightLineCurve;
            wheels[3].forwardFriction = straightLineCurve;
            // if we're not drifting, use regular friction curve
            if (!drift)
            {
                wheels[0].sidewaysFriction = frontWheelRegularCurve;
                wheels[1].sidewaysFriction = frontWheelRegularCurve;
                wheels[2].sidewaysFriction = rearWheelRegularCurve;
                wheels[3].sidewaysFriction = rearWheelRegularCurve;
            }
            // otherwise use the drift curve
            else
            {
                // While drifting, the front wheels also swap to the drift curve for forward
                // friction. The rear wheels keep the straight-line curve.
                wheels[0].forwardFriction = frontWheelDriftCurve;
                wheels[1].forwardFriction = frontWheelDriftCurve;
                wheels[0].sidewaysFriction = frontWheelDriftCurve;
                wheels[1].sidewaysFriction = frontWheelDriftCurve;
                wheels[2].sidewaysFriction = rearWheelDriftCurve;
                wheels[3].sidewaysFriction = rearWheelDriftCurve;
            }
        }
    }

    public void PushCurve(ref WheelFrictionCurve curve, ref AnimationCurve anim)
    {
        // Key 1 gives the extremum point and key 2 the asymptote; key 0 is ignored. Stiffness
        // starts at 1 and is later replaced by the grip multiplier.
        curve.extremumSlip = anim.keys[1].time;
        curve.extremumValue = anim.keys[1].value;
        curve.asymptoteSlip = anim.keys[2].time;
        curve.asymptoteValue = anim.keys[2].value;
        curve.stiffness = 1.0f;
    }

    public void CopyAndMultiplyCurve(ref WheelFrictionCurve newCurve, ref WheelFrictionCurve baseCurve, float multiplier)
    {
        // WheelFrictionCurve is a struct, so this copies it and leaves the base curve unchanged.
        newCurve = baseCurve;
        newCurve.stiffness = multiplier;
    }

    public void SetSteering(int zsteer)
    {
        steerInput = zsteer;
    }

    public void UpdateSteering()          // steers the wheels based on the steering axis + other bits and pieces...
    {
        float vel = GetComponent<Rigidbody>().velocity.magnitude;
        // Speed as a fraction of maxSpeedTurning, capped at 1. At half of maxSpeedTurning the turn
        // lock is halfway between the low-speed and high-speed values.
        float aNormalized = vel / maxSpeedTurning;
        if (aNormalized > 1.0f)
        {
            aNormalized = 1.0f;
        }

        float turnLock = Mathf.Lerp(lowSpeedTurnLock, highSpeedTurnLock, aNormalized);

        wheels[0].steerAngle = steerInput * turnLock;
        wheels[1].steerAngle = steerInput * turnLock;
    }

    public void SetThrottle(int zthrottle)
    {
        throttleInput = zthrottle;
    }

	public void Update()
	{
        UpdateInput();

        Rigidbody rb = GetComponent<Rigidbody>();

        // The timer counts down to 0, so drag eases from _CollisionDragAmount back to _startDrag
        // over _CollisionDragIncreaseDuration seconds.
        _collisionDragTimer -= Time.deltaTime;
        if (_collisionDragTimer < 0)
        {
            _collisionDragTimer = 0;
        }

        // Dividing by zero here gives NaN or infinity if _CollisionDragIncreaseDuration is 0.
        rb.angularDrag = Mathf.Lerp(_startDrag, _CollisionDragAmount, _collisionDragTimer / _CollisionDragIncreaseDuration);
	}

    public void FixedUpdate()              // physics update
    {
        UpdateSteering();
        UpdateWheels();

        numWheelsOnGround = 0;
        groundstates[0] = frontLeftWheel.OnGround();
        groundstates[1] = frontRightWheel.OnGround();
        groundstates[2] = rearLeftWheel.OnGround();
        groundstates[3] = rearRightWheel.OnGround();

        for (int i = 0; i < NUM_WHEELS; i++)
        {
            numWheelsOnGround += groundstates[i] ? 1 : 0;
        }

        // safety for getting onto bumpy terrain
        // if any more than two wheels are on the ground we're not in the jumpbox anymore
        if (numWheelsOnGround >= 3)
        {
            SetJumpBoxState(eJumpBoxState.NOT_IN_JUMPBOX);
        }

        if (jumpboxState == eJumpBoxState.NOT_IN_JUMPBOX)
        {
            // Do we have any wheels on the ground 
            if (numWheelsOnGround >= 1)
            {
                EngineForce();
                Drift();
            }
            if (controlAttitude)
            {
                Attitude();
            }
        }
        // if we're landing, guide us just horizontally to a point on the ground 
        // after a while we'll be close to the landing spot and ok to get back to grounded physics
        else if( jumpboxState == eJumpBoxState.LANDING)
        {
            // move position to a position just under the landing spot
            Vector3 pathDir = landingSpot - GetComponent<Rigidbody>().position;
            // Below 1 unit from the landing spot, normal physics resumes. If the raycast found
            // nothing, landingSpot keeps its previous value, starting at zero.
            if (pathDir.magnitude < 1.0f)
            {
                Debug.Log("close enough, land");
                SetJumpBoxState(eJumpBoxState.NOT_IN_JUMPBOX);
            }
            else
            {
                Vector3 curVelocity = GetComponent<Rigidbody>().velocity;
                pathDir.Normalize();
                // The car is moved along the path at its current speed, added directly to position
                // on top of the normal physics motion.
                pathDir *= curVelocity.magnitude;

                GetComponent<Rigidbody>().position += pathDir * Time.fixedDeltaTime;
                Debug.Log("guide her in");
            }
        }

        if( numWheelsOnGround == 0)
        {
            // Time.deltaTime here returns the fixed timestep because it is read inside
            // FixedUpdate.
            inAirTimer += Time.deltaTime;
        }
        else
        {
            inAirTimer = 0;
        }

        carspeed = GetComponent<Rigidbody>().velocity.magnitude;

        // Super basicaly annoying way of getting cars back on the race track without walls >.>
        float forwardVel = Vector3.Dot(GetComponent<Rigidbody>().velocity, GetComponent<Rigidbody>().transform.forward);
        // Slow or reversing cars with no throttle lose 10% of their speed each physics step, but
        // gravity-driven vertical speed is kept.
        if (forwardVel < 2 && throttleInput == 0)
        {
            float yVel = GetComponent<Rigidbody>().velocity.y;
            Vector3 vel = GetComponent<Rigidbody>().velocity;
            vel *= 0.9f;
            vel.y = yVel;
            GetComponent<Rigidbody>().velocity = vel;
        }

        // properly updates the friction curves based on our grip and CatchUp Properties
        PushCurves();
    }

    private void UpdateWheels()
    {
        frontLeftWheel.UpdateWheel();
        frontRightWheel.UpdateWheel();
        rearLeftWheel.UpdateWheel();
        rearRightWheel.UpdateWheel();
    }

    private void EngineForce()             // perform forward force at specified wheel locations
    {
        float vel = GetEngineForce();
        float forceDot = Vector3.Dot(GetComponent<Rigidbody>().velocity.normalized, base.transform.forward);
        if (forceDot < 0)
        {
            // Force is halved when the car moves backwards relative to its nose. This includes
            // braking while reversing, since throttle is negative then.
            vel *= 0.5f;
        }

        Vector3 force = rearLeftWheel.transform.forward * vel;
        Vector3 force2 = rearRightWheel.transform.forward * vel;
        GetComponent<Rigidbody>().AddForceAtPosition(force, rearLeftWheel.transform.position);
        GetComponent<Rigidbody>().AddForceAtPosition(force2, rearRightWheel.transform.position);
    }

    public void Drift()                    // this where all the magic happens :)
    {
        if (drift)           // let's execute a drift!
        {
            // left and right atractions forces
            Vector3 leftAttraction = new Vector3(0, 0, 0);
            Vector3 leftTorqueForce = new Vector3(0, 0, 0);

            // positions to apply the left and right attraction forces
            Vector3 leftAttractionPos = new Vector3(0, 0, 0);
            Vector3 rightAttractionPos = new Vector3(0, 0, 0);

            // Positive means the car is sliding toward its right side.
            float dotProduct = Vector3.Dot(GetComponent<Rigidbody>().velocity.normalized, base.transform.right.normalized);
            if (dotProduct > 0)             // drifting to the right, need to pull left
            {
                rightAttractionPos = frontRightWheel.transform.position;
                leftAttractionPos = rearLeftWheel.transform.position;

                if (steerInput < 0)
                {
                    // These three branches set the push depending on whether the player steers
                    // into the slide, counter-steers, or does not steer; noSteeringFactor scales
                    // the no-steer case.
                    leftAttraction = -base.transform.right * CarPower() * driftHelper;
                    leftTorqueForce = -base.transform.right * CarPower() * turningHelper;
                }
                else if (steerInput > 0)
                {
                    leftAttraction = base.transform.right * CarPower() * driftHelper;
                    leftTorqueForce = base.transform.right * CarPower() * counterSteerHelper;
                }
                else
                {
                    leftAttraction = -base.transform.right * CarPower() * driftHelper * noSteeringFactor;
                    leftTorqueForce = -base.transform.right * CarPower() * turningHelper * noSteeringFactor;
                }
            }
            else                                      // drifting to the left, need to pull right
            {
                rightAttractionPos = frontLeftWheel.transform.position;
                leftAttractionPos = rearRightWheel.transform.position;

                if (steerInput > 0)
                {
                    leftAttraction = base.transform.right * CarPower() * driftHelper;
                    leftTorqueForce = base.transform.right * CarPower() * turningHelper;
                }
                else if (steerInput < 0)
                {
                    leftAttraction = -base.transform.right * CarPower() * driftHelper;
                    leftTorqueForce = -base.transform.right * CarPower() * counterSteerHelper;
                }
                else
                {
                    leftAttraction = base.transform.right * CarPower() * driftHelper * noSteeringFactor;
                    leftTorqueForce = base.transform.right * CarPower() * turningHelper * noSteeringFactor;
                }
            }


            float magnitudeOfForwardVelDot = Mathf.Abs(Vector3.Dot(base.transform.forward.normalized, GetComponent<Rigidbody>().velocity.normalized));
            // Used for rolling the visible body when drifting
            BodyRoll(magnitudeOfForwardVelDot, dotProduct);
            // Dampen force when player not accelerating
            if (throttleInput < 0)
            {
                leftTorqueForce *= 0.25f;
            }

            float torqueMult = magnitudeOfForwardVelDot;

            leftTorqueForce *= torqueMult;
            
            // how many wheels are on the ground determines how hard it'll be to initiate a drift
            switch (numWheelsOnGround)
            {
                case 0:
                    leftTorqueForce *= 0;
                    break;
                case 1:
                    leftTorqueForce *= 0.015f;
                    break;
                case 2:
                    leftTorqueForce *= 0.1f;
                    break;
                case 3:
                    leftTorqueForce *= 0.50f;
                    break;
            }
            leftTorqueForce *= numWheelsOnGround / 4f;
            

            GetComponent<Rigidbody>().AddForce(leftAttraction);

            // Equal and opposite halves at a front wheel and the diagonal rear wheel make a
            // turning couple with no net push.
            GetComponent<Rigidbody>().AddForceAtPosition(leftTorqueForce / 2, rightAttractionPos);
            GetComponent<Rigidbody>().AddForceAtPosition(-leftTorqueForce / 2, leftAttractionPos);

            // Forward force to allow player to maintain speed when drifting
            Vector3 forwardMaintainForce = base.transform.forward;

            forwardMaintainForce *= maintainSpeed * CarPower();

            // If we lost most of our speed, scale this force so we don't suddenly get jetted forward
            if (throttleInput > 0)
            {
                // Do nothing, we're already at full power
            }
            else if (throttleInput < 0)     // Braking powers
            {
                // Braking turns the maintain force backwards at half strength.
                forwardMaintainForce *= -0.5f;
            }
            else        // Coasting
            {
                forwardMaintainForce *= 0.5f;
            }

            forwardMaintainForce *= magnitudeOfForwardVelDot;

            GetComponent<Rigidbody>().AddForce(forwardMaintainForce);
        }
        else              // no drifting...
        {
            BodyRoll(1, 0);
        }

        bool FLDrift = frontLeftWheel.Drift(GetComponent<Rigidbody>().GetPointVelocity(frontLeftWheel.transform.position), intoDriftFactor, outOfDriftFactor);
        bool FRDrift = frontRightWheel.Drift(GetComponent<Rigidbody>().GetPointVelocity(frontRightWheel.transform.position), intoDriftFactor, outOfDriftFactor);
        bool RLDrift = rearLeftWheel.Drift(GetComponent<Rigidbody>().GetPointVelocity(rearLeftWheel.transform.position), intoDriftFactor, outOfDriftFactor);
        bool RRDrift = rearRightWheel.Drift(GetComponent<Rigidbody>().GetPointVelocity(rearRightWheel.transform.position), intoDriftFactor, outOfDriftFactor);


        wheelstates[0] = FLDrift;
        wheelstates[1] = FRDrift;
        wheelstates[2] = RLDrift;
        wheelstates[3] = RRDrift;

        float tempCurSpeed = GetComponent<Rigidbody>().velocity.magnitude;
        // A drift ends if the car is too slow, either rear wheel stops sliding, or the car is
        // moving almost straight backwards.
        if (drift)           // currently drifting, let's try to lose it
        {
            float fVelDotDir = Vector3.Dot(GetComponent<Rigidbody>().velocity.normalized, transform.forward);
            if( tempCurSpeed < outDriftSpeed || 
                RRDrift == false || 
                RLDrift == false ||
                fVelDotDir < -0.95f)
            {
                drift = false;

                frontLeftWheel.NoDrift();
                frontRightWheel.NoDrift();
                rearLeftWheel.NoDrift();
                rearRightWheel.NoDrift();
            }
        }
        else                // currently not drifting, can we start?
        {
            frontLeftWheel.NoDrift();        // Reset the wheel friction coefficients (non drifting friction)
            frontRightWheel.NoDrift();
            rearLeftWheel.NoDrift();
            rearRightWheel.NoDrift();

            // only start drifting if we're going fast enough and the two rear wheels are drifting
            if ( RLDrift && RRDrift && tempCurSpeed > intoDriftSpeed)
            {
                drift = true;
            }
        }
    }

    public void BodyRoll(float velDotForward, float velDotRight)
    {
        Vector3 newEulerAngle = body.transform.localEulerAngles;
        // for readability we've spread out these lerp or constants
        float maxBodyRollAngle = _MaxBodyRollAngle;
        float bodyRollSmoothing = _BodyRollSmoothing;
        float newEulerZ = 0;
        // get euler into ease of to work only with positive angles (do not modify this)
        if (newEulerAngle.z > 180)
        {
            newEulerAngle.z -= 360;
        }

        // this controls direction of roll only when drifting
        if (velDotRight < 0)
        {
            // factoring in below the velocity direction relative to car untilt upon easing
            // the lower the velocity's dot product the quicker it returns to untilt
            // the higher the dot product the higher the roll remains
            // NOTE: i'm making the assumption here that the body roll will be at a higher rotation than another direction when drifting (e.g. hard left will usually have higher dot product than slightly left turn)
            newEulerZ = velDotForward * maxBodyRollAngle;
            // Each call moves a set fraction of the way toward the target, so how fast the roll
            // settles depends on how often this is called.
            newEulerZ = Mathf.Lerp(newEulerAngle.z, newEulerZ, bodyRollSmoothing);
        }
        else if (velDotRight > 0)
        {
            newEulerZ = -velDotForward * maxBodyRollAngle;
            newEulerZ = Mathf.Lerp(newEulerAngle.z, newEulerZ, bodyRollSmoothing);
        }
        else
        {
            // when not drifting body is untilted
            newEulerZ = 0;
            newEulerZ = Mathf.Lerp(newEulerAngle.z, newEulerZ, bodyRollSmoothing);
        }
        newEulerAngle.z = newEulerZ;
        body.transform.localEulerAngles = newEulerAngle;
    }

    /// <summary>
    /// Override to update the controls based on the type of inputs you're accepting
    /// </summary>
    /// <param name="throttleInput">The throttle input between 0 and 1</param>
    /// <param name="brakeInput">The brake input between 0 and 1</param>
    /// <param name="steerInput">The steering input between -1 and 1 where -1 is left</param>
    protected virtual void GetInput(out float throttleInput, out float brakeInput, out float steerInput)
    {
        throttleInput = 0;
        brakeInput = 0;
        steerInput = 0;
    }

    public void UpdateInput()
    {
        if (!disableInputs)
        {
            // These are cleared before GetInput because the out parameters overwrite the fields
            // anyway; the base version returns all zeros.
            throttleInput = 0;
            brakeInput = 0;
            steerInput = 0;

            GetInput(out throttleInput, out brakeInput, out steerInput);

            // braking is simply negative throttle
            if (brakeInput > 0)
                throttleInput -= 1;

            if (_playerInput.GetAxis("Digital Steering") > 0)    // Right Arrow
                steerInput += 1;
            else if (_playerInput.GetAxis("Digital Steering") < 0)               // Left arrow
                steerInput -= 1;

            // Digital and analog steering add together, so steerInput can go beyond the -1..1
            // range before it is multiplied by the turn lock.
            steerInput += _playerInput.GetAxis("Analog Steering");

            throttleInput += _playerInput.GetAxis("Throttle");

            // DEBUG RESPAWN FUNC, NOT FOR RETAIL
            // Moves the car in slot 1 of ConnectedPlayers, so only with two players or more.
            if (Input.GetKeyDown(KeyCode.V) && playerNum == 0 && PlayerManager.Instance.ConnectedPlayers.Count > 1)
            {
                Car player = PlayerManager.Instance.ConnectedPlayers[1]._Car;
                player.transform.position = _DebugRepotPoint.transform.position;
                player.transform.rotation = _DebugRepotPoint.transform.rotation;
                player.GetComponent<Rigidbody>().velocity = player.transform.forward * _DebugRepotPoint._Speed;
            }
        }
    }

    public void Stability()   // stabilises the car based on its relative angle to the floor
    {
        Vector3 torqueVec = new Vector3(0, 0, 0);
        float sensitivity = 20.0f;
        float sensitivityPitch = 10.0f;
        float pitch = transform.localEulerAngles.x;
        float roll = transform.localEulerAngles.z;

        if (pitch > 180)
            pitch -= 360;

        if (roll > 180)
            roll -= 360;

        // Pitch within ±10° and roll within ±20° get no correcting torque. Beyond that, the torque
        // grows linearly with the angle divided by 180.
        if (pitch > sensitivityPitch)
            torqueVec.x = -pitch / 180;
        else if (pitch < -sensitivityPitch)
            torqueVec.x = -pitch / 180;

        if (roll > sensitivity)
            torqueVec.z = -roll / 180;
        else if (roll < -sensitivity)
            torqueVec.z = -roll / 180;

        float width = 3.0f;
        float height = 1.5f;
        float length = 1.5f;
        // Each axis is scaled by a box moment of inertia, mass/12 × (a² + b²), using fixed 3 × 1.5
        // × 1.5 dimensions, then by stabilityFactor.
        torqueVec.x = (torqueVec.x * 1.0f / 12.0f) * GetComponent<Rigidbody>().mass * (width * width + height * height) * stabilityFactor;
        torqueVec.z = (torqueVec.z * 1.0f / 12.0f) * GetComponent<Rigidbody>().mass * (length * length + height * height) * stabilityFactor;

        Vector3 cumNormals = rearLeftWheel.groundNormal + rearRightWheel.groundNormal + frontLeftWheel.groundNormal + frontRightWheel.groundNormal;
        cumNormals.Normalize();

        float aDot = Vector3.Dot(cumNormals, transform.up);
        // Added due to more reliable and smaller range with which 
        // we are able to distinguish wall hits
        // using normal check in this case
        if (!(aDot > 0.99f && numWheelsOnGround > 2))
            GetComponent<Rigidbody>().AddRelativeTorque(torqueVec);

        Vector3 eulerRotFixed = transform.localEulerAngles;
        Vector3 angVelFixed = GetComponent<Rigidbody>().angularVelocity;
        float sensitivityFix = 35.0f;
        bool hit = false;
        // Past 35° the angle is snapped back to 35° and a small counter-rotation is set; 360 - 35
        // is the same limit on the negative side.
        if (pitch > sensitivityFix)
        {
            eulerRotFixed.x = sensitivityFix;
            angVelFixed.x = -1.0f;
            hit = true;
        }
        else if (pitch < -sensitivityFix)
        {
            eulerRotFixed.x = 360 - sensitivityFix;
            angVelFixed.x = 1.0f;
            hit = true;
        }

        if (roll > sensitivityFix)
        {
            eulerRotFixed.z = sensitivityFix;
            angVelFixed.z = -1.0f;
            hit = true;
        }
        else if (roll < -sensitivityFix)
        {
            eulerRotFixed.z = 360 - sensitivityFix;
            angVelFixed.z = 1.0f;
            hit = true;
        }

        if (hit)
        {
            transform.localEulerAngles = eulerRotFixed;
            GetComponent<Rigidbody>().angularVelocity = angVelFixed;
        }
    }

    void Attitude()        // this would be the "in air control" for the car 
    {
        Vector3 euler = transform.localEulerAngles;
        float pitch = euler.x;
        bool frontNotOnGround = (frontLeftWheel.OnGround() == false && frontRightWheel.OnGround() == false);
        bool rearNotOnGround = (rearLeftWheel.OnGround() == false && rearRightWheel.OnGround() == false);

        Vector3 cumNormals = rearLeftWheel.groundNormal +
            rearRightWheel.groundNormal +
            frontLeftWheel.groundNormal +
            frontRightWheel.groundNormal;
        cumNormals.Normalize();

        // With at least one front and one rear wheel down, gravity is cancelled and replaced by an
        // equal force pressing the car along the averaged ground normal.
        if (!frontNotOnGround && !rearNotOnGround)
        {
            Vector3 airForce = GetComponent<Rigidbody>().mass * Physics.gravity;
            GetComponent<Rigidbody>().AddForce(-airForce);
            GetComponent<Rigidbody>().AddForce(-cumNormals * airForce.magnitude);
        }
        else if (frontNotOnGround && !rearNotOnGround)
        {
            Vector3 newTorque = new Vector3(GetComponent<Rigidbody>().mass * antiLaunchFactor, 0, 0);
            GetComponent<Rigidbody>().AddRelativeTorque(newTorque);
        }
        else if (rearNotOnGround && !frontNotOnGround)
        {
            Vector3 newTorque = new Vector3(-GetComponent<Rigidbody>().mass * antiLandFactor, 0, 0);
            GetComponent<Rigidbody>().AddRelativeTorque(newTorque);
        }
        else if (frontNotOnGround && rearNotOnGround)
        {
            GetComponent<Rigidbody>().AddForce(-cumNormals * GetComponent<Rigidbody>().mass * antiAirFactor);
        }

        // If one whole side is in the air, a fixed roll torque of 3000 is applied regardless of
        // mass.
        bool leftNotOnGround = !frontLeftWheel.OnGround() && !rearLeftWheel.OnGround();
        bool rightNotOnGround = !frontRightWheel.OnGround() && !rearRightWheel.OnGround();
        if (leftNotOnGround && !rightNotOnGround)
        {
            Vector3 newTorque = new Vector3(0, 0, 3000);
            GetComponent<Rigidbody>().AddRelativeTorque(newTorque);
        }
        else if (rightNotOnGround && !leftNotOnGround)
        {
            Vector3 newTorque = new Vector3(0, 0, -3000);
            GetComponent<Rigidbody>().AddRelativeTorque(newTorque);
        }

        // Sloppy hack to stop spinning out
        if (numWheelsOnGround < NUM_WHEELS)
        {
            Vector3 angVelocity = GetComponent<Rigidbody>().angularVelocity;
            Vector3 newaV = angVelocity;
            newaV.y = newaV.y * 0.5f;
            GetComponent<Rigidbody>().angularVelocity = newaV;
        }
    }

    public float GetEngineForce()
    {
        float engine = throttleInput * CarPower();

        // The force is split between the two rear wheels that EngineForce pushes on.
        engine /= 2.0f; // 4WD -> 2WD

        return engine;
    }

    public float CarPower()
    {
        // Determine whether we use regular power or CatchUpPower
        float tempCarPower = Mathf.Lerp(carPower, _CatchUpPower, CatchUpLerpValue);
        float torque = tempCarPower * lowEndPowerMultiplier;
        float highSpeedTorque = tempCarPower;

        float carspeed = GetComponent<Rigidbody>().velocity.magnitude;
        // Below 6 m/s the low-end torque gets a further 1.5× boost.
        if (carspeed < 6)               // Make our low end a bit more powerful to get moving when flipped upside down
        {
            torque *= 1.5f;
        }

        float aNormalized = carspeed / highSpeed; 
        if (aNormalized > 1.0f)
        {
            // Above highSpeed the blend folds back toward low-end torque. At 1.2 × highSpeed it
            // gives 0.8, and past 2 × highSpeed it goes negative, which the lerp clamps to 0.
            aNormalized = 1.0f - (aNormalized - 1.0f);
        }

        return Mathf.Lerp(torque, highSpeedTorque, aNormalized);
    }

    public float RevProp()
    {
        float carspeed = GetComponent<Rigidbody>().velocity.magnitude;
        float rev = carspeed / highSpeed;
        float forwardVel = Vector3.Dot(GetComponent<Rigidbody>().velocity, base.transform.forward);

        if (forwardVel > 0)
            return rev;

        // In reverse the rev fraction is capped at 0.4. Going forward it is not clamped and can go
        // above 1.
        rev = Mathf.Clamp(rev, 0, 0.4f);

        return rev;
    }

    public float GetSteering()
    {
        return steerInput;
    }

    public float GetThrottle()
    {
        return throttleInput;
    }

    public Vector3 WheelPos(int index)
    {
        switch (index)
        {
            case 0:
                return frontLeftWheel.GetGroundContactPos();
            case 1:
                return frontRightWheel.GetGroundContactPos();
            case 2:
                return rearLeftWheel.GetGroundContactPos();
            case 3:
                return rearRightWheel.GetGroundContactPos();
            default:
                return Vector3.zero;
        }
    }

    public void SetJumpBoxState( eJumpBoxState zState)
    {
        if (jumpboxState == zState)
            return;

        if( zState == eJumpBoxState.LANDING)
        {
            RaycastHit aHit;
            // The ray aims along the velocity bent downward, reaching at most 40 units. On a miss
            // the previous landingSpot is kept.
            if( Physics.Raycast( GetComponent<Rigidbody>().position, GetComponent<Rigidbody>().velocity - Vector3.up * 10.0f, out aHit, 40.0f))
            {
                landingSpot = aHit.point;
            }
        }

        // Leaving LANDING keeps stickTheLanding of the speed, stops all spin and levels pitch and
        // roll while keeping the heading.
        if (jumpboxState == eJumpBoxState.LANDING && 
            zState == eJumpBoxState.NOT_IN_JUMPBOX)
        {
            Vector3 curVelocity = GetComponent<Rigidbody>().velocity;
            curVelocity *= stickTheLanding;
            GetComponent<Rigidbody>().velocity = curVelocity;
            GetComponent<Rigidbody>().angularVelocity = Vector3.zero;

            Vector3 eulerRotation = GetComponent<Rigidbody>().rotation.eulerAngles;
            eulerRotation.x = 0;
            eulerRotation.z = 0;
            GetComponent<Rigidbody>().rotation = Quaternion.Euler(eulerRotation);
        }

        jumpboxState = zState;
    }

    public Vector3 GetVelocity()
    {
        return GetComponent<Rigidbody>().velocity;
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Hard car-to-car hits, with an impulse over 1000, start the extra angular drag.
        if (collision.collider.gameObject.layer == LayerMask.NameToLayer("Cars"))
        {
            if (collision.impulse.magnitude > 1000.0f)
            {
                _collisionDragTimer = _CollisionDragIncreaseDuration;
            }
        }
    }
}
