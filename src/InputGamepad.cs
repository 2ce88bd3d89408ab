using UnityEngine;

public partial class InputGamepad : InputMethod
{
    [SerializeField] float m_filterStrength = 10.0f;

    float m_filteredSteer;
    float m_filteredAcceleration;

    #region MonoBehaviour
    void Update()
    {
        // The lerp factor 10·deltaTime exceeds 1 below 10 fps, and then the filter jumps straight
        // to the raw value.
        m_filteredSteer = Mathf.Lerp(m_filteredSteer, Input.GetAxis("Horizontal"), m_filterStrength * Time.deltaTime);
        m_filteredAcceleration = Mathf.Lerp(m_filteredAcceleration, Input.GetAxis("Vertical"), m_filterStrength * Time.deltaTime);
    }
    #endregion //MonoBehaviour

    #region public interface
    public override void GetInput(out float steering, out float acceleration)
    {
        steering = m_filteredSteer;
        acceleration = m_filteredAcceleration;
    }
    #endregion //public interface
}
