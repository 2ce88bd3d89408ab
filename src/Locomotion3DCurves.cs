using UnityEngine;

public class Locomotion3DCurves
{
    // should maybe only exist once, but for now it's here. Used to be in Player
    // - moved to here to make it more universal / usable for enemies ...

    //these constants are basically used used to scale curves for different vehicles with various attributes
    private const float TOP_SPEED_MAX = 25.0f;
    private const float TOP_SPEED_MIN = 12.0f;
    private const float TOP_ACCELERATION_MAX = 400.0f;
    private const float TOP_ACCELERATION_MIN = 200.0f;
    private const float TOP_HANDLING_MAX = 450.0f;
    private const float TOP_HANDLING_MIN = 400.0f;
    private const float LOW_HANDLING_MAX = 200.0f;
    private const float LOW_HANDLING_MIN = 50.0f;
    private const float TOP_BRAKE_MAX = 22.0f;
    private const float TOP_BRAKE_MIN = 13.0f;
    private const float LOW_BRAKE_MAX = 3.0f;
    private const float LOW_BRAKE_MIN = 1.0f;
    private const float TOP_SLIDE_DRAG_MAX = 1.0f;
    private const float TOP_SLIDE_DRAG_MIN = 0.999f;
    private const float LOW_SLIDE_DRAG_MAX = 0.95f;      //will result in continuous deceleration
    private const float LOW_SLIDE_DRAG_MIN = 0.8f;       //will stop rigid body from moving forward

    private LocomotionParameter m_parameter;

    public Locomotion3DCurves(LocomotionParameter parameter)
    {
        m_parameter = parameter;
    }

    public AnimationCurve InputScaleAcceleration
    {
        get {

            Keyframe[] keys = new Keyframe[5];

            // Top speed grows linearly with the speed stat, e.g. speed 0.5 gives 0.5 * 13 + 12 =
            // 18.5.
            float maxSpeed = m_parameter.speed * (TOP_SPEED_MAX - TOP_SPEED_MIN) + TOP_SPEED_MIN;
            // Phase sits between 0.2 and 0.8 when both stats are 0..1, e.g. acceleration 0.5 and
            // speed 0.5 give 0.5 * 0.6 + 0.2 = 0.5.
            float phase = ((m_parameter.acceleration + m_parameter.speed) * 0.5f) * 0.6f + 0.2F;
            float pInc = phase * maxSpeed;
            // The first drop point lies at 30% of the way to pInc, so full thrust holds only
            // briefly at low speed.
            float pInc2 = Mathf.Lerp(0.0f, pInc, 0.3f);
            float pDec = Mathf.Lerp(pInc, maxSpeed, 0.5f);
            // Peak force runs from 200 at acceleration 0 to 400 at acceleration 1.
            float max = TOP_ACCELERATION_MIN + m_parameter.acceleration * (TOP_ACCELERATION_MAX - TOP_ACCELERATION_MIN);
            float gInf = Mathf.Sqrt(m_parameter.grip) * 0.3f + 0.7f;    //say grip influence on acceleration between 1.0-0.7
            //as it's all about torque levering, low speed top acceleration

            keys[0] = new Keyframe(0, max*gInf, 0.0f, 0.0f);
            // Keys must keep rising times; with phase above zero, 0 < pInc2 < pInc < pDec <
            // maxSpeed always holds.
            keys[1] = new Keyframe(pInc2, max * 0.90f, 0.0f, 0.0f);
            keys[2] = new Keyframe(pInc, max * 0.50f, 0.0f, 0.0f);
            keys[3] = new Keyframe(pDec, max * 0.125f, 0.0f, 0.0f);
            // Force reaches zero exactly at top speed, which caps the reachable speed.
            keys[4] = new Keyframe(maxSpeed, 0, 0.0f, 0.0f);

            AnimationCurve curve = new AnimationCurve(keys);

            // Only inner keys are smoothed; the flat zero tangents on the end keys stay as set.
            curve.SmoothTangents(1, 0.0f);
            curve.SmoothTangents(2, 0.0f);
            curve.SmoothTangents(3, 0.0f);

            return curve;
        }
    }

    public AnimationCurve InputScaleSteer
    {
        get
        {
            Keyframe[] keys = new Keyframe[5];

            // Steering spans a narrower speed range than acceleration, e.g. speed 0.5 gives (2.0 *
            // 13 * 0.5) + 12 = 25.
            float maxSpeed = (m_parameter.speed + 1.5f) * (TOP_SPEED_MAX - TOP_SPEED_MIN) * 0.5f + TOP_SPEED_MIN;
            float phase = (m_parameter.handling) * 0.6f + 0.2F;

            float pInc = phase * maxSpeed;
            float pInc2 = Mathf.Lerp(0.0f, pInc, 0.5f);
            float pDec = Mathf.Lerp(pInc, maxSpeed, 0.5f);
            // Low-speed floor of steering, 50 at handling 0 up to 200 at handling 1.
            float max = LOW_HANDLING_MIN + m_parameter.handling * (LOW_HANDLING_MAX - LOW_HANDLING_MIN);
            // Delta lifts the start value to 400 + handling * 50, so the curve falls from 400..450
            // down to max at top speed.
            float delta = TOP_HANDLING_MIN + m_parameter.handling * (TOP_HANDLING_MAX - TOP_HANDLING_MIN) - max;

            keys[0] = new Keyframe(0, max + delta, 0.0f, 0.0f);
            keys[1] = new Keyframe(pInc2, max + delta*0.9f, 0.0f, 0.0f);
            keys[2] = new Keyframe(pInc, max + delta * 0.5f, 0.0f, 0.0f);
            keys[3] = new Keyframe(pDec, max + delta * 0.125f, 0.0f, 0.0f);
            keys[4] = new Keyframe(maxSpeed, max, 0.0f, 0.0f);

            AnimationCurve curve = new AnimationCurve(keys);

            curve.SmoothTangents(1, 0.0f);
            curve.SmoothTangents(2, 0.0f);
            curve.SmoothTangents(3, 0.0f);

            return curve;
        }
    }

    public AnimationCurve InputScaleBrake
    {
        get {

            Keyframe[] keys = new Keyframe[4];

            // Speed at which braking reaches its full strength, e.g. speed 0 gives 13 * 0.5 + 12 =
            // 18.5.
            float stop = (1.0f + m_parameter.speed) * (TOP_SPEED_MAX - TOP_SPEED_MIN) * 0.5f + TOP_SPEED_MIN;
            // Higher braking and handling pull the phase down, from 0.4 at both zero to 0.2 at
            // both one.
            float phase = (2.0f - (m_parameter.braking + m_parameter.handling)) * 0.5f * 0.2f + 0.2f;

            // Lower grip pushes the knee to higher speeds; grip 1 halves to 0.75 of phase * stop.
            float pInc = phase * stop * (2.5f - m_parameter.grip) * 0.5f;    //once a vehicle gets instable it's hard to increase.. although it would be more logical
            float pInc2 = Mathf.Lerp(0.0f, pInc, 0.5f);
            float max = m_parameter.grip * 0.5f +0.5f;                      //base brake always contains grip influence, also visible in the slope between 0f..0.1f
            // Base brake rate at standstill, scaled by grip and up to three times by the braking
            // stat.
            float maxRate = max * (LOW_BRAKE_MIN + m_parameter.braking * (LOW_BRAKE_MAX - LOW_BRAKE_MIN));
            float delta = max * (TOP_BRAKE_MIN + m_parameter.braking * (TOP_BRAKE_MAX - TOP_BRAKE_MIN)) - maxRate;

            keys[0] = new Keyframe(0, maxRate, 0.0f, 0.0f);
            keys[1] = new Keyframe(pInc2, maxRate + delta * 0.9f, 0.0f, 0.0f);
            keys[2] = new Keyframe(pInc, maxRate + delta * 0.85f, 0.0f, 0.0f);
            keys[3] = new Keyframe(stop, maxRate + delta, 0.0f, 0.0f);

            // Linear tangents on the first segment are set by hand so low-speed braking ramps
            // straight rather than being smoothed.
            keys[0].outTangent = (keys[1].value - keys[0].value) / (keys[1].time - keys[0].time);
            keys[1].outTangent = (keys[2].value - keys[1].value) / (keys[2].time - keys[1].time);
            // Matching in and out tangents keeps key 1 free of a kink.
            keys[1].inTangent = keys[1].outTangent;

            AnimationCurve curve = new AnimationCurve(keys);

            // Only key 2 is smoothed; keys 0, 1 and 3 keep their explicit tangents.
            curve.SmoothTangents(2, 0.0f);

            return curve;
        }
    }

    public AnimationCurve SlideDragBasedOnSpeed  //LINEAR
    {
        get
        {
            Keyframe[] keys = new Keyframe[3];

            //need to figure out how grip and speed can influence the deceleration during 'sliding', which could happen from different propellings, like steering
            float stop = m_parameter.speed * (TOP_SPEED_MAX - TOP_SPEED_MIN) + TOP_SPEED_MIN;
            // Grip moves the midpoint between 30% and 70% of the speed range.
            float pInc = stop * (0.3f + m_parameter.grip * 0.4f);   //grip always defines the dection, the higher the speed - the bigger the slope, same for the grip...

            // Drag factor at top speed runs from 0.8 to 0.95 with grip; lower values slow a slide
            // harder.
            float maxLow = LOW_SLIDE_DRAG_MIN + m_parameter.grip * (LOW_SLIDE_DRAG_MAX - LOW_SLIDE_DRAG_MIN);
            // At standstill the factor stays near 1, from 0.999 to about 1.0 with grip, so slow
            // slides barely lose speed.
            float maxHigh = TOP_SLIDE_DRAG_MIN + m_parameter.grip * (TOP_SLIDE_DRAG_MAX - TOP_SLIDE_DRAG_MIN);  //remaining speed gets added up, but it's good for making high speeds a bit more drifty...
            float delta = maxHigh - maxLow;

            keys[0] = new Keyframe(0, maxLow + delta, 0.0f, 0.0f);
            keys[1] = new Keyframe(pInc, maxLow + delta*0.5f, 0.0f, 0.0f);
            keys[2] = new Keyframe(stop, maxLow, 0.0f, 0.0f);

            // The middle slope is 2.5 times the straight-line average, which steepens the drop
            // around pInc.
            keys[1].outTangent = (2.5f * (keys[2].value - keys[0].value) / (keys[2].time - keys[0].time));
            keys[1].inTangent = keys[1].outTangent;

            AnimationCurve curve = new AnimationCurve(keys);

            return curve;            
        }
    }
}
