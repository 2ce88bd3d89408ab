/*
 * Describes one saved vehicle: its slot and one part name per part type, held in a
 * StringParameterList so the names save as space-separated text. Every setter goes through
 * FlagAsDirty, whose UpdateParameterInternal override sums the locomotion values of the chosen
 * parts. When every part type has a name, it also normalizes those totals against the database's
 * minimum and maximum configurations. The parameterless constructor leaves names empty for the
 * loader to fill, while the slot constructor picks each type's default part.
 */
using System;

public class VehicleParameter : VehicleProtectedParameter {
	private int slot;

    private StringParameterList m_parts = new StringParameterList();

    public VehicleParameter() {
		InitPartsList(false);
	}

	public VehicleParameter(int slot) {
		InitPartsList(true); // with default vehicle models
		// Set after the parts list is filled, because the setter's FlagAsDirty runs
		// UpdateParameterInternal, which reads every part.
		vehicleSlot = slot;
	}

	public int vehicleSlot {
		get { return slot; }
		set { slot = value; FlagAsDirty(); }
	}

	public void SetPart(int typeIndex, string name){
		// Valid indices run from 0 to Count - 1; anything else throws with a message naming the
		// index.
		if(typeIndex >= m_parts.Count || typeIndex < 0) throw new IndexOutOfRangeException("Index " + typeIndex + " is out of range while setting VehicleParameter part."); 
		m_parts[typeIndex] = name;
		FlagAsDirty();
	}

	public string GetPart(int typeIndex){
		if(typeIndex >= m_parts.Count || typeIndex < 0) throw new IndexOutOfRangeException("Index " + typeIndex + " is out of range while getting VehicleParameter part."); 
		return m_parts[typeIndex];
	}

	private void InitPartsList(bool addDefaultParts){
		for (int typeIndex = 0; typeIndex < Database.PartTypes.Count; typeIndex++) {
			m_parts.Add(addDefaultParts ? Database.PartLists(typeIndex).GetDefault.name : string.Empty);
		}
	}

	#region RefreshedValues

	public LocomotionParameter LocomotionParam {
		get { return m_locomotionParameter; }
	}
	
	public LocomotionParameter NormalizedLocomotionParam {
		get { return m_normalizedLocomotionParameter; }
	}

	public bool ConfigurationValid{
		get { return m_configurationValid; }
	}

	protected override void UpdateParameterInternal(){

		//  accumulated parameter for this configuration
		if(m_locomotionParameter == null){
			m_locomotionParameter = new LocomotionParameter();
		}
		// The same object is reused and zeroed, so a LocomotionParam reference held elsewhere sees
		// the new totals.
		m_locomotionParameter.ResetValues();
		m_configurationValid = true;
		for(int typeIndex = 0; typeIndex < Database.PartTypeCount; typeIndex++){

			string input = GetPart(typeIndex);
			Database.PartLists(typeIndex).ValidatePart(input);
			if(!string.IsNullOrEmpty(input)){
				m_locomotionParameter.AddPartValues(Database.PartLists(typeIndex).GetByName(input).locomotionParameter);
			} else {
				// An empty part name marks the configuration invalid, though the remaining parts
				// are still summed.
				m_configurationValid = false;
			}
		}

		if(!m_configurationValid){
			return;	// can't refresh any other values - parameters are invalid
		}

		// normalize and calculate relative values
		CalculateNormalizedParameter();
		
		m_configurationValid = true;
    }

	private void CalculateNormalizedParameter() {
		// Each stat becomes (total - minimum) / maximum, e.g. speed 12 with minimum 4 and maximum
		// 20 gives 0.4.
		m_normalizedLocomotionParameter = new LocomotionParameter(	(m_locomotionParameter.speed 		- Database.MinimumConfiguration.speed) 		/ Database.MaxiumConfiguration.speed, 
																	(m_locomotionParameter.acceleration - Database.MinimumConfiguration.acceleration) 	/ Database.MaxiumConfiguration.acceleration, 
																	(m_locomotionParameter.braking 		- Database.MinimumConfiguration.braking) 		/ Database.MaxiumConfiguration.braking, 
																	(m_locomotionParameter.handling 	- Database.MinimumConfiguration.handling) 		/ Database.MaxiumConfiguration.handling,  
																	(m_locomotionParameter.grip 		- Database.MinimumConfiguration.grip)			/ Database.MaxiumConfiguration.grip,
																	(m_locomotionParameter.weight 		- Database.MinimumConfiguration.weight) 		/ Database.MaxiumConfiguration.weight);
    }
    #endregion
}
