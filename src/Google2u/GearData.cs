/*
 * Builds a fixed table of eight gear rows and serves it through one shared Gear object. GearRow
 * converts each text cell to a typed field with invariant-culture parsing; a failed cell is logged
 * and that field keeps its default. Gear adds its rows in rowIds order when Instance is first
 * read, so an enum value's number is its row's index in Rows. Rows can then be fetched by enum or
 * by name, and their cells read back as text by index or by column name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Google2u
{
/// <summary>
/// One gear row; it shares its column layout and parsing with the brake and frame rows.
/// </summary>
[Serializable]
public class GearRow : IGoogle2uRow
{
	public string _Prefab;
	public bool _Default;
	public int _Price;
	public float _Speed;
	public float _Accelerate;
	public float _Brake;
	public float _Handling;
	public float _Grip;
	public float _Weight;

 	/// <summary>
 	/// Column names with 1-based numbers, one higher than the 0-based indices the indexer and
 	/// GetStringDataByIndex use.
 	/// </summary>
 	static Dictionary<string,int> schema =  new Dictionary<string,int>()
	{
		{"Prefab",1},
		{"Default",2},
		{"Price",3},
		{"Speed",4},
		{"Accelerate",5},
		{"Brake",6},
		{"Handling",7},
		{"Grip",8},
		{"Weight",9},
		{"",10},
	};



	/// <summary>
	/// Takes all cells as text. Fields are parsed one after another, and a parse failure only logs,
	/// so construction always finishes, with the failed field left at 0, 0f or false.
	/// </summary>
	public GearRow(string __GOOGLEFU_ID, string __Prefab,string __Default,string __Price,string __Speed,string __Accelerate,string __Brake,string __Handling,string __Grip,string __Weight)
	{
		_Prefab = __Prefab.Trim();
		bool _DefaultTmp;
		// Case-insensitive, so "TRUE" yields true; text such as "yes" fails and leaves _Default
		// false.
		if(Boolean.TryParse(__Default, out _DefaultTmp))
		{
			_Default = _DefaultTmp;
		}
		else
		{
			Debug.LogError("Failed To Convert _Default string: " + __Default + " to bool");
		}
		int _PriceTmp;
		// NumberStyles.Any lets "1,000" parse as 1000 with the invariant group separator, whatever
		// the current culture is.
		if(Int32.TryParse(__Price, NumberStyles.Any ,CultureInfo.InvariantCulture.NumberFormat, out _PriceTmp))
		{
			_Price = _PriceTmp;
		}
		else
		{
			Debug.LogError("Failed To Convert _Price string: " + __Price + " to int");
		}
		float _SpeedTmp;
		if(float.TryParse(__Speed, NumberStyles.Any ,CultureInfo.InvariantCulture.NumberFormat, out _SpeedTmp))
		{
			_Speed = _SpeedTmp;
		}
		else
		{
			Debug.LogError("Failed To Convert _Speed string: " + __Speed + " to float");
		}
		float _AccelerateTmp;
		if(float.TryParse(__Accelerate, NumberStyles.Any ,CultureInfo.InvariantCulture.NumberFormat, out _AccelerateTmp))
		{
			_Accelerate = _AccelerateTmp;
		}
		else
		{
			Debug.LogError("Failed To Convert _Accelerate string: " + __Accelerate + " to float");
		}
		float _BrakeTmp;
		if(float.TryParse(__Brake, NumberStyles.Any ,CultureInfo.InvariantCulture.NumberFormat, out _BrakeTmp))
		{
			_Brake = _BrakeTmp;
		}
		else
		{
			Debug.LogError("Failed To Convert _Brake string: " + __Brake + " to float");
		}
		float _HandlingTmp;
		if(float.TryParse(__Handling, NumberStyles.Any ,CultureInfo.InvariantCulture.NumberFormat, out _HandlingTmp))
		{
			_Handling = _HandlingTmp;
		}
		else
		{
			Debug.LogError("Failed To Convert _Handling string: " + __Handling + " to float");
		}
		float _GripTmp;
		if(float.TryParse(__Grip, NumberStyles.Any ,CultureInfo.InvariantCulture.NumberFormat, out _GripTmp))
		{
			_Grip = _GripTmp;
		}
		else
		{
			Debug.LogError("Failed To Convert _Grip string: " + __Grip + " to float");
		}
		float _WeightTmp;
		if(float.TryParse(__Weight, NumberStyles.Any ,CultureInfo.InvariantCulture.NumberFormat, out _WeightTmp))
		{
			_Weight = _WeightTmp;
		}
		else
		{
			Debug.LogError("Failed To Convert _Weight string: " + __Weight + " to float");
		}

	}

	/// <summary>
	/// Column count for the indexer; it equals the nine switch cases below.
	/// </summary>
	public int Length
	{
		get{ return 9; }
	}
	
	
	public string this[int i]
	{
		get{ return GetStringDataByIndex(i); }
	} 

	/// <summary>
	/// Maps 0 to 8 onto the columns in declaration order. For GR_HUB14, index 2 gives "500" and
	/// index 4 gives "10". Any other index returns an empty string.
	/// </summary>
	public string GetStringDataByIndex(int index)
	{
		string _Value = string.Empty;
		switch (index) 
		{
		case 0:
			_Value = _Prefab.ToString();
			break;
		case 1:
			_Value = _Default.ToString();
			break;
		case 2:
			_Value = _Price.ToString();
			break;
		case 3:
			_Value = _Speed.ToString();
			break;
		case 4:
			_Value = _Accelerate.ToString();
			break;
		case 5:
			_Value = _Brake.ToString();
			break;
		case 6:
			_Value = _Handling.ToString();
			break;
		case 7:
			_Value = _Grip.ToString();
			break;
		case 8:
			_Value = _Weight.ToString();
			break;
		}
		return _Value;
	}

	/// <summary>
	/// Exact, case-sensitive match on the column name; anything else returns an empty string.
	/// </summary>
	public string GetStringData(string colID)
	{
		string _Value = string.Empty;
		switch (colID) 
		{
		case "Prefab":
			_Value = _Prefab.ToString();
			break;
		case "Default":
			_Value = _Default.ToString();
			break;
		case "Price":
			_Value = _Price.ToString();
			break;
		case "Speed":
			_Value = _Speed.ToString();
			break;
		case "Accelerate":
			_Value = _Accelerate.ToString();
			break;
		case "Brake":
			_Value = _Brake.ToString();
			break;
		case "Handling":
			_Value = _Handling.ToString();
			break;
		case "Grip":
			_Value = _Grip.ToString();
			break;
		case "Weight":
			_Value = _Weight.ToString();
			break;
		}
		return _Value;
	}

	/// <summary>
	/// Concatenates every column as a "{Name : value} " pair, ending with a trailing space.
	/// </summary>
	public override string ToString()
	{
		string outString = string.Empty;
		outString += "{Prefab : " + _Prefab.ToString() + "} "; 
		outString += "{Default : " + _Default.ToString() + "} "; 
		outString += "{Price : " + _Price.ToString() + "} "; 
		outString += "{Speed : " + _Speed.ToString() + "} "; 
		outString += "{Accelerate : " + _Accelerate.ToString() + "} "; 
		outString += "{Brake : " + _Brake.ToString() + "} "; 
		outString += "{Handling : " + _Handling.ToString() + "} "; 
		outString += "{Grip : " + _Grip.ToString() + "} "; 
		outString += "{Weight : " + _Weight.ToString() + "} "; 

		return outString;
	}

}

/// <summary>
/// Singleton holding the eight gear rows.
/// </summary>
public sealed class Gear : IGoogle2uDB
{

	#region Singleton Pattern
	/// <summary>
	/// The nested class's static field is created once, the first time Instance is read, and that
	/// builds all eight rows.
	/// </summary>
	private class NestedGear
		{ internal static readonly Gear instance =  new Gear(); }
	#endregion
	
	/// <summary>
	/// Numeric values double as indices into Rows, so the enum and the constructor's Add calls must
	/// stay in the same order.
	/// </summary>
	public enum rowIds
	{
		GR_SINGLE_SLOW = 0,
		GR_SINGLE_FAST = 1,
		GR_HUB3 = 2,
		GR_HUB7 = 3,
		GR_HUB14 = 4,
		GR_DERAILLEUR_SLOW = 5,
		GR_DERAILLEUR_MEDIUM = 6,
		GR_DERAILLEUR_FAST = 7,
	};

	/// <summary>
	/// Mirrors rowIds name for name and in the same order.
	/// </summary>
	public string[] rowNames = new string[] 
	{ 
		"GR_SINGLE_SLOW",
		"GR_SINGLE_FAST",
		"GR_HUB3",
		"GR_HUB7",
		"GR_HUB14",
		"GR_DERAILLEUR_SLOW",
		"GR_DERAILLEUR_MEDIUM",
		"GR_DERAILLEUR_FAST",
	};

	/// <summary>
	/// Filled only by the constructor, but public, so outside changes to it shift the rows that the
	/// lookups return.
	/// </summary>
	public List<GearRow> Rows = new List<GearRow>();

	/// <summary>
	/// Each call passes id, prefab, default, price, speed, accelerate, brake, handling, grip and
	/// weight as text. GR_HUB3, GR_HUB7 and GR_HUB14 share the prefab "gearHub", and only
	/// GR_SINGLE_SLOW is marked default.
	/// </summary>
	private Gear()
	{
		Rows.Add(new GearRow("GR_SINGLE_SLOW", "gearSingleSlow", "TRUE", "10", "1", "8", "0", "0", "0", "1"));
		Rows.Add(new GearRow("GR_SINGLE_FAST", "gearSingleFast", "FALSE", "10", "8", "1", "0", "0", "0", "1"));
		Rows.Add(new GearRow("GR_HUB3", "gearHub", "FALSE", "30", "5", "3", "0", "0", "0", "7"));
		Rows.Add(new GearRow("GR_HUB7", "gearHub", "FALSE", "50", "5", "4", "0", "0", "0", "7"));
		Rows.Add(new GearRow("GR_HUB14", "gearHub", "FALSE", "500", "6", "10", "0", "0", "0", "5"));
		Rows.Add(new GearRow("GR_DERAILLEUR_SLOW", "gearSlow", "FALSE", "200", "4", "10", "0", "0", "0", "3"));
		Rows.Add(new GearRow("GR_DERAILLEUR_MEDIUM", "gearMedium", "FALSE", "200", "6", "8", "0", "0", "0", "3"));
		Rows.Add(new GearRow("GR_DERAILLEUR_FAST", "gearFast", "FALSE", "200", "8", "6", "0", "0", "0", "3"));

	}
	

	public static Gear Instance
	{
		get { return Gear.NestedGear.instance; }
	}



	/// <summary>
	/// Returns the row whose rowIds name matches. For example, "GR_HUB7" parses to 3 and gives the
	/// row priced 50. A name outside the enum is logged and returns null.
	/// </summary>
	public IGoogle2uRow GetGenRow(string in_RowString)
	{
		IGoogle2uRow outVal = null;
		try 
		{
			// Enum.Parse combines comma-separated names, so "GR_HUB3, GR_SINGLE_FAST" gives 2|1 =
			// 3, which is GR_HUB7. A digit string such as "8" parses but falls past the eight
			// rows, and the list's exception is caught below.
			outVal= Rows[(int)System.Enum.Parse(typeof(rowIds),(in_RowString))];
		} 
		catch (System.ArgumentException) 
		{
			UnityEngine.Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
		}
		return outVal;
	}

	/// <summary>
	/// Indexes Rows by the enum's numeric value and returns the row as IGoogle2uRow.
	/// </summary>
	public IGoogle2uRow GetGenRow(rowIds in_RowID)
	{
		IGoogle2uRow outVal = null;
		try 
		{
			outVal= Rows[(int)in_RowID];
		} 
		catch (KeyNotFoundException e) 
		{
			UnityEngine.Debug.LogError(in_RowID + " not found: " + e.Message);
		}
		return outVal;
	}

	/// <summary>
	/// Typed version of the enum lookup. GR_DERAILLEUR_FAST gives Rows[7], with speed 8 and
	/// accelerate 6.
	/// </summary>
	public GearRow GetRow(rowIds in_RowID)
	{
		GearRow outVal = null;
		try 
		{
			outVal= Rows[(int)in_RowID];
		} 
		catch (KeyNotFoundException e) 
		{
			UnityEngine.Debug.LogError(in_RowID + " not found: " + e.Message);
		}

		return outVal;
	}

	/// <summary>
	/// String lookup returning GearRow, with the same parsing and null result on failure as
	/// GetGenRow(string).
	/// </summary>
	public GearRow GetRow(string in_RowString)
	{
		GearRow outVal = null;
		try 
		{
			outVal= Rows[(int)System.Enum.Parse(typeof(rowIds),(in_RowString))];
		} 
		catch (System.ArgumentException) 
		{
			UnityEngine.Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
		}
		return outVal;
	}

}
}
