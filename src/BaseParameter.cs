/// <summary>
/// FlagAsDirty sets isDirty and runs the overridable UpdateParameterInternal hook; ClearDirtyFlag
/// resets the flag afterwards.
/// </summary>
public abstract class BaseParameter {

	public bool isDirty { get; private set; }
	
	protected BaseParameter(){
	}
	
	public void ClearDirtyFlag(){
		isDirty = false;
	}
	
	protected void FlagAsDirty(){
		isDirty = true;
		UpdateParameterInternal();
	}
	
	protected virtual void UpdateParameterInternal(){
		// do nothing
	}

}
