/// <summary>
/// Protected storage for summed and normalized locomotion values plus a validity flag.
/// </summary>
public class VehicleProtectedParameter : BaseParameter {
	protected LocomotionParameter m_locomotionParameter;
	protected LocomotionParameter m_normalizedLocomotionParameter;
	protected bool m_configurationValid;
}
