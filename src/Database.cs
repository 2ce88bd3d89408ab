/*
 * Lazily builds a part catalogue on first access to any static member, reading Google2u row tables
 * by reflection. LoadParts turns each table into a PartList named after its row type and stores it
 * in m_partLists. The name goes at the same index in m_partTypes, so lookups by name and by index
 * agree. The CUSTOM_MAX and CUSTOM_MIN statistics rows are then read as the maximum and minimum
 * locomotion configurations. Row types must expose public fields _Default, _Prefab, _Price and the
 * six stat fields, each with the exact type read.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;       //needed for FieldInfo
using Google2u;

public class Database
{
    private static Database s_instance;

    private LocomotionParameter m_maximumConfiguration;
    private LocomotionParameter m_minimumConfiguration;
    private List<PartList> m_partLists = new List<PartList>();
    private List<string> m_partTypes = new List<string>();

    /// <summary>
    /// The null check means loading runs only on the first call.
    /// </summary>
    private static void Initialize()
    {
        if (s_instance == null)
        {
            s_instance = new Database();
            s_instance.LoadParts();
        }
    }

    private static Database Instance
    {
        get
        {
            Initialize();
            return s_instance;
        }
    }

    [System.Obsolete("old explicit way...")]
    public static PartList    Frames { get; set;}
    [System.Obsolete("old explicit way...")]
    public static PartList    Wheels { get; set;}
    [System.Obsolete("old explicit way...")]
    public static PartList    Gear { get; set;}
    [System.Obsolete("old explicit way...")]
    public static PartList    Brakes { get; set;}

    public static PartList PartLists(string type)
    {
        return Instance.TryGetPartList(type);
    }

    public static PartList PartLists(int index)
    {
        return Instance.TryGetPartList(index);
    }

    public static int PartTypeCount
    {
        get
        {
            return Instance.m_partLists.Count;
        }
    }

    public static List<string> PartTypes 
    {
        get
        {
            return Instance.m_partTypes;
        }
    }

    public static LocomotionParameter MaxiumConfiguration
    {
        get
        {
            return Instance.m_maximumConfiguration;
        }
    }

    public static LocomotionParameter MinimumConfiguration
    {
        get
        {
            return Instance.m_minimumConfiguration;
        }
    }

    private PartList TryGetPartList(int index)
    {
        try
        {
            // A bad index makes the list indexer throw, and that is rethrown as
            // IndexOutOfRangeException naming the index.
            return m_partLists[index];
        }
        catch
        {
            throw new System.IndexOutOfRangeException("Index '" + index + "' is not valid for getting a PartList from DB");
        }
    }

    private PartList TryGetPartList(string type)
    {
        try
        {
            // IndexOf gives -1 for an unknown name, which makes the indexer throw; the catch turns
            // that into an ArgumentException naming the type.
            int index = m_partTypes.IndexOf(type);
            return m_partLists[index];
        }
        catch
        {
            throw new System.ArgumentException("No part list with name '" + type + "' in DB");
        }

    }

    //this may be refactored to also initialize the partNames in the Bike class
    private void LoadParts()
    {
        // Load order fixes each list's index for PartLists(int): Frame first, Suspension last.
        LoadPartList(Google2u.Frame.Instance.Rows);
        LoadPartList(Google2u.Wheels.Instance.Rows);
        LoadPartList(Google2u.Brakes.Instance.Rows);
        LoadPartList(Google2u.Gear.Instance.Rows);
        LoadPartList(Google2u.Suspension.Instance.Rows);
 
        CalculateMinMaxConfiguration();
    }

    private void LoadPartList<T>(List<T> list)
    {
        // The list name is the row type name without "Row", so a type named FrameRow would give
        // Frame.
        PartList partList = new PartList(typeof(T).Name.Replace("Row",string.Empty),list.Count);

        for (int i = 0; i < list.Count; i++)
        {
            T element = list[i];

            Part part = new Part();
            // Parts are named from the table's rowIds fields by position, not from the row object.
            part.name = GetID(element, i);
            part.isDefault = GetValue<bool>("_Default", element);
            part.prefabName = GetValue<string>("_Prefab", element);
            part.price = GetValue<int>("_Price", element);
            part.locomotionParameter = GetLocomotionParameter<T>(element);

            partList.Add(part);
        }

        Debug.Log("Loaded " + partList.Count + " parts in " + typeof(T).Name.Replace("Row", string.Empty) + " DB");
        m_partTypes.Add(partList.Name);
        m_partLists.Add(partList);
    }


    private void CalculateMinMaxConfiguration()
    {
        m_maximumConfiguration = GetLocomotionParameter<StatisticsRow>(Statistics.Instance.GetRow("CUSTOM_MAX"));
        m_minimumConfiguration = GetLocomotionParameter<StatisticsRow>(Statistics.Instance.GetRow("CUSTOM_MIN"));
    }

    private LocomotionParameter GetLocomotionParameter<T>(T item)
    {
        return new LocomotionParameter(GetValue<float>("_Speed", item), GetValue<float>("_Accelerate", item), GetValue<float>("_Brake", item), GetValue<float>("_Handling", item), GetValue<float>("_Grip", item), GetValue<float>("_Weight", item));
    }

    /// <summary>
    /// Reads a public instance field by exact name. The cast unboxes, so the field must be exactly
    /// T: an int field read as float throws InvalidCastException. A missing field makes GetField
    /// return null, and the call then throws.
    /// </summary>
    private T GetValue<T>(string name, object target)
    {
        return (T)target.GetType().GetField(name).GetValue(target);
    }

    private string GetID(object target, int index)
    {
        string name = target.GetType().FullName;
        // Drops the last three characters ("Row") and appends "+rowIds", the reflection name of a
        // nested rowIds type; Google2u.FrameRow would become Google2u.Frame+rowIds.
        name = name.Remove(name.Length - 3) + "+rowIds";

        System.Type systemType = System.Type.GetType(name);
        System.Reflection.FieldInfo[] info = systemType.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);

        // Takes the public static field at the row's position and strips "Row" from its name, so
        // field order must match row order.
        return info[index].Name.Replace("Row", string.Empty);
    }
}
