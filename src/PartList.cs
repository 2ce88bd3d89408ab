/*
 * Named, ordered list of parts with lookups by index and by name. Name lookups use exact string
 * equality and take the first match when names repeat.
 */
using UnityEngine;
using System.Collections.Generic;       //need Lists

public class PartList {

    private List<Part> m_parts;

    public PartList()
    {
        Name = "default";
        m_parts = new List<Part>();
    }

    public PartList(string name, int capacity)
    {
        Name = name;
        m_parts = new List<Part>(capacity);
    }

    public string Name { get; private set; }

    public int Count
    {
        get
        {
            return m_parts.Count;
        }
    }

    public void Add(Part part)
    {
        m_parts.Add(part);
    }

    public Part GetByIndex(int index)
    {
        return m_parts[index];
    }

    public int GetIndex(string name)
    {
        // Returns -1 when no part has the name.
        return m_parts.FindIndex(part => part.name == name);
    }

    public void ValidatePart(string name)
    {
        // Null or empty names pass; any other unknown name throws through GetPartByName.
        if(string.IsNullOrEmpty(name))
            return;

        GetPartByName(name);
    }

    public Part GetByName(string name)
    {
        return GetPartByName(name);
    }

    private Part GetPartByName(string name)
    {
        Part result = m_parts.Find(part => part.name == name);

        if(result == null)
        {
            throw new System.ArgumentException("No part with name \"" + name + "\" found in " + Name + "-PartList");
        }

        return result;
    }

    public Part GetDefault
    {
        get
        {
            // Returns null when no part is marked default, and the first one when several are.
            return m_parts.Find(part => part.isDefault == true);
        }
    }
}
