/*
 * Driver settings whose values live in short private fields that the save code writes and reads
 * back by field name through reflection, so renaming a field orphans its stored value. Each
 * property setter stores the value and marks the object dirty.
 */
using UnityEngine;

public class DriverParameter : BaseParameter {
    private int gndr;
    private string nm;
    private Color sC;
    private int fm;
    private int hp;

    public DriverParameter() { }

    /// <summary>
    /// The flag is ignored. Defaults are applied either way.
    /// </summary>
    public DriverParameter(bool applyDefaultSettings) {
        // Assigning through the properties leaves a new default driver dirty, so Player builds it
        // on its first update.
        fame = 0;
        gender = Gender.Male;
        hitpoints = 1;
        name = "Anonymous Driver";
        skinColor = new Color(1f, 0.875f, 0.75f);
    }

    public Gender gender {
        get { return (Gender)gndr; }
        set { gndr = (int)value; FlagAsDirty(); }
    }

    public string name {
        get { return nm; }
        set { nm = value; FlagAsDirty(); }
    }

    public Color skinColor {
        get { return sC; }
        set { sC = value; FlagAsDirty(); }
    }

    public int fame {
        get { return fm; }
        set { fm = value; FlagAsDirty(); }
    }

    public int hitpoints {
        get { return hp; }
        set { hp = value; FlagAsDirty(); }
    }
}
