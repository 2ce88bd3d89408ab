/*
 * Settings with the input mode kept as an int field and a position vector; setters mark the object
 * dirty, and the bool constructor applies defaults only when passed true.
 */
using UnityEngine;

public class SettingsParameter : BaseParameter {
    private int inMode;
    private Vector3 pos;

    public SettingsParameter() { }

    public SettingsParameter(bool applyDefaultValues) {
        if (applyDefaultValues) {
            inputMode = InputUI.UIControlMode.DragBikeCentered;
            position = Vector3.zero;
        }
    }

    public InputUI.UIControlMode inputMode {
        get { return (InputUI.UIControlMode)inMode; }
        set { inMode = (int)value; FlagAsDirty(); }
    }

    public Vector3 position {
        get { return pos; }
        set { pos = value; FlagAsDirty(); }
    }
}
