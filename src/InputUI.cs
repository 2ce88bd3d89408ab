/*
 * Turns on-screen touch input into steering and acceleration values between -1 and 1 for the
 * player's bike, with four control modes. GetInput runs the calculation for the current mode,
 * clamps the result and updates the touch visualization. Each calculation moves the persistent
 * filtered steer and acceleration toward a new target. The constant modes use the horizontal drag
 * distance and two hold buttons. The drag modes project the touch into the world and steer the
 * bike toward that point. The mode is loaded from saved settings on awake and saved again whenever
 * InputMode is set.
 */
using UnityEngine;

public class InputUI : InputMethod
{
    public enum UIControlMode { Constant, ConstantInverse, DragTouchCentered, DragBikeCentered };

    [SerializeField]
    private UIControlMode m_controlMode;
    [SerializeField]
    private bool m_useBrakeButton = true;
    [SerializeField]
    private bool m_useAccelerateButton = true;
    /// <summary>
    /// Setting either button flag refreshes which controls are shown, but the flags only hide
    /// buttons in the two drag modes.
    /// </summary>
    public bool AccelerateButton { get { return m_useAccelerateButton; } set { m_useAccelerateButton = value; UpdateGUIForCurrentControlMode(); } }
    public bool BrakeButton { get { return m_useBrakeButton; } set { m_useBrakeButton = value; UpdateGUIForCurrentControlMode(); } }

    [SerializeField]
    private InputUIDragField m_steerInputField;
    [SerializeField]
    private InputUIHoldButton m_accelerationButton;
    [SerializeField]
    private InputUIHoldButton m_decelerationButton;

    [SerializeField]
    private float m_steerInputScale = 1f;
    [SerializeField]
    private float m_filterStrength = 1f;
    [SerializeField]
    private AnimationCurve m_minInputDistance;
    [SerializeField]
    private AnimationCurve m_maxInputDistance;
    [SerializeField]
    private AnimationCurve m_accelerationMapping;
    [SerializeField]
    private AnimationCurve m_steerMapping;
    [SerializeField]
    private float m_accelerationScale = 0.1f;
    [SerializeField]
    private float m_steerScale = 0.01f;

    /// <summary>
    /// Smoothed outputs kept between frames; they are clamped only when GetInput reads them, not
    /// where they are stored.
    /// </summary>
    private float m_filteredSteer;
    private float m_filteredAcceleration;
    /// <summary>
    /// Cached on the first drag-mode calculation, so it stays null while only the constant modes
    /// have run.
    /// </summary>
    private Transform m_bikeTransform;

    private InputUIPushButton m_jumpButton;
    private TouchVisualization m_touchVis;

    /// <summary>
    /// Besides refreshing the controls, the setter writes the mode into the current settings and
    /// saves them at once.
    /// </summary>
    public UIControlMode InputMode { get { return m_controlMode; } set { m_controlMode = value; UpdateGUIForCurrentControlMode(); SaveManager.Settings.Current.inputMode = m_controlMode; SaveManager.Settings.Save(); } }

    protected override void OnAwake()
    {
        m_jumpButton = m_steerInputField.GetComponent<InputUIPushButton>();
        m_touchVis = GetComponent<TouchVisualization>();

        m_filteredSteer = 0f;
        m_filteredAcceleration = 0f;

        // The saved setting replaces whatever mode was serialized on the component.
        m_controlMode = SaveManager.Settings.Current.inputMode;
        UpdateGUIForCurrentControlMode();
    }

    public override bool InputActive()
    {
        // Uses the digital press, so a released button whose analog value is still falling no
        // longer counts as active.
        return m_steerInputField.isDragging || (m_useAccelerateButton && m_accelerationButton.GetDigitalPress()) || (m_useBrakeButton && m_decelerationButton.GetDigitalPress());
    }

    public override void GetInput(out float steering, out float acceleration)
    {
        switch (m_controlMode)
        {
            case UIControlMode.Constant:
            case UIControlMode.ConstantInverse:
                CalculateConstantMode();
                break;
            case UIControlMode.DragTouchCentered:
                Calculate2DDragInput(true);
                break;
            case UIControlMode.DragBikeCentered:
                Calculate2DDragInput(false);
                break;
        }

        steering = Mathf.Clamp(m_filteredSteer, -1f, 1f);
        acceleration = Mathf.Clamp(m_filteredAcceleration, -1f, 1f);

        // The third argument is false only in DragBikeCentered, and the fifth is true in both drag
        // modes.
        m_touchVis.UpdateVisualization(m_steerInputField.isDragging, m_steerInputField.GetCurrentPosition(), m_controlMode != UIControlMode.DragBikeCentered, true, m_controlMode == UIControlMode.DragTouchCentered || m_controlMode == UIControlMode.DragBikeCentered);
    }

    public override void RegisterJumpEventReceiver(System.Action callback)
    {
        // Registers the callback for double clicks only, on the push button that shares a
        // GameObject with the steer field.
        m_jumpButton.RegisterEventReceiver(callback, false, true);
    }

    private void UpdateGUIForCurrentControlMode()
    {
        switch (m_controlMode)
        {
            case UIControlMode.Constant:
            case UIControlMode.ConstantInverse:
                // Constant modes always show both buttons, whatever the button flags say.
                m_accelerationButton.gameObject.SetActive(true);
                m_decelerationButton.gameObject.SetActive(true);
                m_steerInputField.gameObject.SetActive(true);
                break;
            case UIControlMode.DragTouchCentered:
            case UIControlMode.DragBikeCentered:
                m_accelerationButton.gameObject.SetActive(m_useAccelerateButton);
                m_decelerationButton.gameObject.SetActive(m_useBrakeButton);
                m_steerInputField.gameObject.SetActive(true);
                break;
        }
    }

    private void CalculateConstantMode()
    {
        // The drag is negated, and negated again in ConstantInverse. With a drag of 0.2 and scale
        // 1, the target is -0.2, or +0.2 inverted. Mathf.Lerp clamps t, so with strength 1 at 0.02
        // s per frame the value covers 2% of the gap each frame.
        m_filteredSteer = Mathf.Lerp(m_filteredSteer, -m_steerInputField.GetCurrentDragX() * m_steerInputScale * (m_controlMode == UIControlMode.ConstantInverse ? -1f : 1f), m_filterStrength * Time.deltaTime);

        float acceleration = m_accelerationButton.GetAnalogPress();
        float deceleration = m_decelerationButton.GetAnalogPress();

        float combinedAcceleration = acceleration - deceleration;
        // With neither button held the sum becomes 0.01, which stays above zero and skips the turn
        // penalty below.
        combinedAcceleration += 0.01f;  // minimalizing deceleration on low hold values
        // For example, a brake value of 0.3 gives -0.29, and with a filtered steer of 0.4 the
        // total becomes -0.29 - 0.08 = -0.37.
        if (combinedAcceleration <= 0f)
        {
            //apply additional deceleration on turns
            combinedAcceleration -= m_filteredSteer * m_filteredSteer * 0.5f;
        }

        m_filteredAcceleration = Mathf.Lerp(m_filteredAcceleration, combinedAcceleration, m_filterStrength * Time.deltaTime);
    }

    private void Calculate2DDragInput(bool touchCentered)
    {
        // If no bike transform can be found, the method returns before the filters are updated, so
        // the last filtered values stay as they are.
        if(m_bikeTransform == null)
        {
            m_bikeTransform = Game.Instance.player.transform;
            if (m_bikeTransform == null)
                return;
        }

        float accInput = 0f;
        if(m_useBrakeButton)
        {
            accInput -= m_decelerationButton.GetAnalogPress();
        }

        if(m_useAccelerateButton)
        {
            accInput += m_accelerationButton.GetAnalogPress();
        }

        float steerInput = 0f;
        // Without a drag the steer target stays 0, so the filtered steer eases back to straight.
        if (m_steerInputField.isDragging)
        {
            Vector3 targetPosition = Vector3.zero;
            // Both screen points are projected at the camera-to-bike distance, so the drag is
            // measured roughly at the bike's depth.
            float camToBikeDist = (mainCamera.transform.position - m_bikeTransform.position).magnitude;

            Vector2 dragPosition = m_steerInputField.GetCurrentPosition();
            Vector3 currPosition = mainCamera.ScreenToWorldPoint(new Vector3(dragPosition.x, dragPosition.y, camToBikeDist));

            if (touchCentered)
            {
                Vector2 dragStart = m_steerInputField.GetDragStartPosition();
                Vector3 startPosition = mainCamera.ScreenToWorldPoint(new Vector3(dragStart.x, dragStart.y, camToBikeDist));

                // The world-space drag from the touch start is scaled by 1.5 and applied from the
                // bike's position, so the point where the finger started stands for the bike.
                targetPosition = m_bikeTransform.position + (currPosition - startPosition) * 1.5f;
            }
            else
            {
                // Follows the ray from the camera through the touched point to where it reaches
                // the bike's height, and takes X and Z there. The same scale factor is used for
                // both coordinates.
                float physicalX = mainCamera.transform.position.x + (currPosition.x - mainCamera.transform.position.x) / (currPosition.y - mainCamera.transform.position.y) * (m_bikeTransform.position.y - mainCamera.transform.position.y);
                float physicalZ = mainCamera.transform.position.z + (currPosition.z - mainCamera.transform.position.z) / (currPosition.y - mainCamera.transform.position.y) * (m_bikeTransform.position.y - mainCamera.transform.position.y);
                targetPosition = new Vector3(physicalX, m_bikeTransform.position.y, physicalZ);
            }

            float calculatedSteerInput, calculatedAccInput;
            CalculateInputFromTargetPosition(targetPosition, out calculatedAccInput, out calculatedSteerInput);

            steerInput += calculatedSteerInput;

            // Drag acceleration only counts when the accelerate button is off. If the brake button
            // is also off, the full signed value is used. If the brake button is on, only the
            // positive part is used, and braking is left to that button.
            if (!m_useAccelerateButton)
            {
                if (!m_useBrakeButton)
                {
                    accInput += calculatedAccInput;
                }
                else
                {
                    accInput += Mathf.Max(0f, calculatedAccInput);
                }
            }
        }

        m_filteredSteer = Mathf.Lerp(m_filteredSteer, steerInput, m_filterStrength * Time.deltaTime);
        m_filteredAcceleration = Mathf.Lerp(m_filteredAcceleration, accInput, m_filterStrength * Time.deltaTime);
    }

    /// <summary>
    /// Gives a signed steer value from the angle between the bike's facing and the target on the XZ
    /// plane, and an acceleration value from the distance. Both are shaped by curves sampled at the
    /// current speed.
    /// </summary>
    private void CalculateInputFromTargetPosition(Vector3 bikeLevelPosition, out float accelerationInput, out float steerInput)
    {
        // The distance is measured in 3D, while the direction below ignores height.
        float dist = (bikeLevelPosition - m_bikeTransform.position).magnitude;

        Vector2 vecToTarget = (new Vector2(bikeLevelPosition.x - m_bikeTransform.position.x, bikeLevelPosition.z - m_bikeTransform.position.z)).normalized;

        Vector2 vecFwd = (new Vector2(m_bikeTransform.forward.x, m_bikeTransform.forward.z)).normalized;
        Vector2 vecRight = (new Vector2(m_bikeTransform.right.x, m_bikeTransform.right.z)).normalized;

        float accCos = Vector2.Dot(vecFwd, vecToTarget);
        float steerCos = Vector2.Dot(vecRight, vecToTarget);

        // The clamp keeps Asin within its domain despite rounding. The angle runs from -90 to 90
        // degrees and is positive when the target lies to the bike's right.
        steerCos = Mathf.Clamp(steerCos, -1f, 1f);
        float steerAngle = Mathf.Asin(steerCos) * Mathf.Rad2Deg;

        float currentSpeed = Game.Instance.player.locomotion.CurrentSpeed();
        float minDist = m_minInputDistance.Evaluate(currentSpeed);
        float maxDist = m_maxInputDistance.Evaluate(currentSpeed);

        // For example, with min 2, max 6 and dist 4, this gives 0.5. Distances below min give 0,
        // and distances beyond max give 1.
        float distNormalized = Mathf.Clamp01((dist - minDist) / (maxDist - minDist));

        // For example, 30 degrees with a curve value of 1 and a scale of 0.01 gives a steer of
        // 0.3.
        steerInput = steerAngle * m_steerMapping.Evaluate(distNormalized) * m_steerScale;
        accelerationInput = m_accelerationMapping.Evaluate(distNormalized) * m_accelerationScale;

        // Positive acceleration is scaled by how far the target lies ahead, and a target behind
        // the bike gives none. Negative values from the curve are left unscaled.
        if (accelerationInput > 0f)
        {
            accelerationInput *= Mathf.Max(0f, accCos);
        }
    }

    private void OnDrawGizmosSelected()
    {
        // Draws the minimum distance ring in red and the maximum distance ring in green around the
        // bike, for the current speed.
        if (Application.isPlaying && m_controlMode == UIControlMode.DragBikeCentered)
        {
            if (m_bikeTransform == null)
                return;

            float currentSpeed = Game.Instance.player.locomotion.CurrentSpeed();
            Gizmos.color = new Color(1f, 0f, 0f, 0.5f);
            Gizmos.DrawWireSphere(m_bikeTransform.position, m_minInputDistance.Evaluate(currentSpeed));

            Gizmos.color = new Color(0f, 1f, 0f, 0.5f);
            Gizmos.DrawWireSphere(m_bikeTransform.position, m_maxInputDistance.Evaluate(currentSpeed));
        }
    }
}
