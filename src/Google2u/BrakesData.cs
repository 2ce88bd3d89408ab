/*
 * Builds a fixed table of four brake rows from string literals and serves it through one shared
 * Brakes object. Each BrakesRow constructor turns its text cells into typed fields using
 * invariant-culture number rules, and logs instead of throwing when a cell does not parse. Brakes
 * fills its Rows list once, in rowIds order, the first time Instance is read. Callers then fetch a
 * row by enum value or by the enum's name, and read single cells back as text by position or by
 * column name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Google2u
{
/// <summary>
/// One row of brake data. The nine public fields are set only in the constructor, and a field whose
/// cell fails to parse keeps its type default (false, 0 or 0f).
/// </summary>
[Serializable]
public class BrakesRow : IGoogle2uRow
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
 	/// Maps column names to 1-based positions, so each entry is one more than the index
 	/// GetStringDataByIndex uses for that column: Prefab is 1 here and 0 there.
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
	/// Takes every cell as text, in column order after the row id. Each field is parsed on its own,
	/// so one bad cell leaves only that field at its default while the rest still load.
	/// </summary>
	public BrakesRow(string __GOOGLEFU_ID, string __Prefab,string __Default,string __Price,string __Speed,string __Accelerate,string __Brake,string __Handling,string __Grip,string __Weight)
	{
		// Strips surrounding whitespace from the prefab name. A null argument throws here, before
		// any other field is set.
		_Prefab = __Prefab.Trim();
		bool _DefaultTmp;
		// Boolean.TryParse ignores case, so the table's "TRUE" and "FALSE" become true and false.
		if(Boolean.TryParse(__Default, out _DefaultTmp))
		{
			_Default = _DefaultTmp;
		}
		else
		{
			Debug.LogError("Failed To Convert _Default string: " + __Default + " to bool");
		}
		int _PriceTmp;
		// NumberStyles.Any with the invariant culture accepts "1,000" as 1000 and "(5)" as -5. It
		// accepts a decimal point only when the fraction is zero, so "10.5" fails and is logged.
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
	/// Fixed at nine, matching cases 0 to 8 in GetStringDataByIndex.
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
	/// Turns a 0-based column index into that field's text; any index outside 0 to 8 returns an
	/// empty string. Numbers are formatted with the current culture, unlike the invariant parsing
	/// above, and bools come out as "True" or "False".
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
	/// Matches the exact, case-sensitive column name, so "price" or an unknown name returns an
	/// empty string.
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
	/// Writes every column as "{Name : value} ", for example "{Prefab : discBrakes} {Default :
	/// False} {Price : 100} ...", ending with a trailing space.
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

public sealed class Brakes : IGoogle2uDB
{

	#region Singleton Pattern
	private class NestedBrakes
		{ internal static readonly Brakes instance =  new Brakes(); }
	#endregion
	
	/// <summary>
	/// Each value is also the index of its row in Rows, so the constructor must add rows in this
	/// order.
	/// </summary>
	public enum rowIds
	{
		BR_CANTILEVER = 0,
		BR_VBRAKE = 1,
		BR_DISC = 2,
		BR_DISC_HYDRAULIC = 3,
	};

	public string[] rowNames = new string[] 
	{ 
		"BR_CANTILEVER",
		"BR_VBRAKE",
		"BR_DISC",
		"BR_DISC_HYDRAULIC",
	};

	public List<BrakesRow> Rows = new List<BrakesRow>();

	private Brakes()
	{
		Rows.Add(new BrakesRow("BR_CANTILEVER", "cantileverBrakes", "TRUE", "10", "0", "0", "3", "0", "0", "1"));
		Rows.Add(new BrakesRow("BR_VBRAKE", "cantileverBrakes", "FALSE", "30", "0", "0", "6", "0", "0", "1"));
		Rows.Add(new BrakesRow("BR_DISC", "discBrakes", "FALSE", "100", "0", "0", "12", "0", "0", "3"));
		Rows.Add(new BrakesRow("BR_DISC_HYDRAULIC", "discBrakes", "FALSE", "160", "0", "0", "15", "0", "0", "4"));

	}
	

	public static Brakes Instance
	{
		get { return Brakes.NestedBrakes.instance; }
	}



	public IGoogle2uRow GetGenRow(string in_RowString)
	{
		IGoogle2uRow outVal = null;
		try 
		{
			// Enum.Parse also accepts digits. "3" gives BR_DISC_HYDRAULIC, while "9" gives an
			// undefined value; the list then throws ArgumentOutOfRangeException, an
			// ArgumentException subtype, which the catch below handles by logging and returning
			// null.
			outVal= Rows[(int)System.Enum.Parse(typeof(rowIds),(in_RowString))];
		} 
		catch (System.ArgumentException) 
		{
			UnityEngine.Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
		}
		return outVal;
	}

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

	public BrakesRow GetRow(rowIds in_RowID)
	{
		BrakesRow outVal = null;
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

	public BrakesRow GetRow(string in_RowString)
	{
		BrakesRow outVal = null;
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
