/*
 * Builds a fixed table of five bicycle-frame rows and serves it through one shared Frame object.
 * Each FrameRow parses its text cells into typed fields; a cell that does not parse is logged and
 * that field keeps its default. Frame creates its rows in rowIds order when Instance is first
 * read, so each enum value doubles as a list index. Lookups by enum or by name return the matching
 * row, typed as FrameRow or as IGoogle2uRow.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Google2u
{
/// <summary>
/// One frame row with the same nine columns and parsing rules as the other part tables.
/// </summary>
[Serializable]
public class FrameRow : IGoogle2uRow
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



	public FrameRow(string __GOOGLEFU_ID, string __Prefab,string __Default,string __Price,string __Speed,string __Accelerate,string __Brake,string __Handling,string __Grip,string __Weight)
	{
		_Prefab = __Prefab.Trim();
		bool _DefaultTmp;
		if(Boolean.TryParse(__Default, out _DefaultTmp))
		{
			_Default = _DefaultTmp;
		}
		else
		{
			Debug.LogError("Failed To Convert _Default string: " + __Default + " to bool");
		}
		int _PriceTmp;
		// Price is parsed as an integer with the invariant culture; a float-looking cell such as
		// "250.5" fails and leaves _Price at 0.
		if(Int32.TryParse(__Price, NumberStyles.Any ,CultureInfo.InvariantCulture.NumberFormat, out _PriceTmp))
		{
			_Price = _PriceTmp;
		}
		else
		{
			Debug.LogError("Failed To Convert _Price string: " + __Price + " to int");
		}
		float _SpeedTmp;
		// The stat columns parse as floats with invariant rules, so "2.5" gives 2.5 on any machine
		// locale.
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

	public int Length
	{
		get{ return 9; }
	}
	
	
	/// <summary>
	/// Delegates to GetStringDataByIndex, so row[2] returns the price as text, for example "250"
	/// for FR_RACE.
	/// </summary>
	public string this[int i]
	{
		get{ return GetStringDataByIndex(i); }
	} 

	/// <summary>
	/// Index 0 is the prefab and 8 is the weight. Any other index returns an empty string rather
	/// than throwing.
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
	/// Case-sensitive name lookup; an unmatched name returns an empty string.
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
	/// Lists all nine columns in index order as "{Name : value} " pairs.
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
/// Singleton table of frame rows; the private constructor leaves Instance as the only way to reach
/// it.
/// </summary>
public sealed class Frame : IGoogle2uDB
{

	#region Singleton Pattern
	/// <summary>
	/// The runtime initializes this nested class once, and only when Instance is first read, so the
	/// table is built lazily.
	/// </summary>
	private class NestedFrame
		{ internal static readonly Frame instance =  new Frame(); }
	#endregion
	
	/// <summary>
	/// These values must stay equal to the rows' positions in Rows; reordering either side changes
	/// which row each id returns.
	/// </summary>
	public enum rowIds
	{
		FR_OLDSCHOOL = 0,
		FR_TOURING = 1,
		FR_RACE = 2,
		FR_CROSS = 3,
		FR_MTB = 4,
	};

	public string[] rowNames = new string[] 
	{ 
		"FR_OLDSCHOOL",
		"FR_TOURING",
		"FR_RACE",
		"FR_CROSS",
		"FR_MTB",
	};

	/// <summary>
	/// Public and mutable, and lookups index it by enum value, so inserting or removing rows shifts
	/// every later id.
	/// </summary>
	public List<FrameRow> Rows = new List<FrameRow>();

	/// <summary>
	/// Arguments follow FrameRow's column order: id, prefab, default, price, speed, accelerate,
	/// brake, handling, grip, weight. Only FR_OLDSCHOOL is marked default, and three rows share the
	/// prefab "frame_a".
	/// </summary>
	private Frame()
	{
		Rows.Add(new FrameRow("FR_OLDSCHOOL", "frame_a", "TRUE", "50", "1", "0", "0", "3", "0", "20"));
		Rows.Add(new FrameRow("FR_TOURING", "frame_b", "FALSE", "120", "3", "1", "0", "6", "0", "15"));
		Rows.Add(new FrameRow("FR_RACE", "frame_c", "FALSE", "250", "5", "2", "0", "1", "0", "6"));
		Rows.Add(new FrameRow("FR_CROSS", "frame_a", "FALSE", "250", "3", "1", "0", "11", "2", "10"));
		Rows.Add(new FrameRow("FR_MTB", "frame_a", "FALSE", "400", "2", "1", "0", "15", "4", "12"));

	}
	

	public static Frame Instance
	{
		get { return Frame.NestedFrame.instance; }
	}



	/// <summary>
	/// Parses a row name into its enum value and returns that row. For example, "FR_RACE" gives
	/// Rows[2], with prefab "frame_c", price 250 and weight 6. An unknown name is logged and
	/// returns null.
	/// </summary>
	public IGoogle2uRow GetGenRow(string in_RowString)
	{
		IGoogle2uRow outVal = null;
		try 
		{
			// Names are matched case-sensitively. A numeric string such as "4" also parses, giving
			// FR_MTB, while "5" indexes past the five rows and the resulting exception is caught
			// below.
			outVal= Rows[(int)System.Enum.Parse(typeof(rowIds),(in_RowString))];
		} 
		catch (System.ArgumentException) 
		{
			UnityEngine.Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
		}
		return outVal;
	}

	/// <summary>
	/// Uses the enum's numeric value as the list index, returning the row through the interface
	/// type.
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
	/// Typed counterpart of the enum overload of GetGenRow, so fields such as _Handling can be read
	/// without a cast; FR_MTB gives handling 15 and grip 4.
	/// </summary>
	public FrameRow GetRow(rowIds in_RowID)
	{
		FrameRow outVal = null;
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
	/// String overload with the same parsing and null-on-failure rules as GetGenRow(string).
	/// </summary>
	public FrameRow GetRow(string in_RowString)
	{
		FrameRow outVal = null;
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
