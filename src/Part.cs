/*
 * Holds one part's name, prefab name, default flag, price and stats.
 */
using UnityEngine;

public class Part{

    public Part()
    {
    }

    public string name;
    public string prefabName;
    public bool isDefault;
    public int price;
    public LocomotionParameter locomotionParameter;
}
