/*
 * Holds one row of seven numeric stats: price, speed, accelerate, brake, handling, grip and
 * weight. It has no prefab or default column. The constructor parses each text cell with
 * invariant-culture rules and logs any cell that fails, leaving that field at zero. Values are
 * read back as text by 0-based index, by exact column name, or all together through ToString.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Google2u
{
/// <summary>
/// Stat row with the same parsing and read-back rules as the part rows, minus the first two
/// columns.
/// </summary>
[Serializable]
public class StatisticsRow : IGoogle2uRow
{
	public int _Price;
	public float _Speed;
	public float _Accelerate;
	public float _Brake;
	public float _Handling;
	public float _Grip;
	public float _Weight;

 	/// <summary>
 	/// Column names with 1-based numbers; Price is 1 here but index 0 in GetStringDataByIndex.
 	/// </summary>
 	static Dictionary<string,int> schema =  new Dictionary<string,int>()
	{
		{"Price",1},
		{"Speed",2},
		{"Accelerate",3},
		{"Brake",4},
		{"Handling",5},
		{"Grip",6},
		{"Weight",7},
		{"",8},
	};



	/// <summary>
	/// Every cell comes in as text after the row id. Each field is parsed on its own, so one bad
	/// cell does not block the others.
	/// </summary>
	public StatisticsRow(string __GOOGLEFU_ID, string __Price,string __Speed,string __Accelerate,string __Brake,string __Handling,string __Grip,string __Weight)
	{
		int _PriceTmp;
		// Accepts forms such as "1,000" (1000) or "(5)" (-5). A non-zero fraction such as "9.5"
		// fails and leaves _Price at 0.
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
	/// Seven columns, one for each switch case below.
	/// </summary>
	public int Length
	{
		get{ return 7; }
	}
	
	
	public string this[int i]
	{
		get{ return GetStringDataByIndex(i); }
	} 

	/// <summary>
	/// Index 0 is Price and 6 is Weight; any other index returns an empty string. Floats are
	/// formatted with the current culture.
	/// </summary>
	public string GetStringDataByIndex(int index)
	{
		string _Value = string.Empty;
		switch (index) 
		{
		case 0:
			_Value = _Price.ToString();
			break;
		case 1:
			_Value = _Speed.ToString();
			break;
		case 2:
			_Value = _Accelerate.ToString();
			break;
		case 3:
			_Value = _Brake.ToString();
			break;
		case 4:
			_Value = _Handling.ToString();
			break;
		case 5:
			_Value = _Grip.ToString();
			break;
		case 6:
			_Value = _Weight.ToString();
			break;
		}
		return _Value;
	}

	/// <summary>
	/// Matches the exact, case-sensitive name; an unknown name returns an empty string.
	/// </summary>
	public string GetStringData(string colID)
	{
		string _Value = string.Empty;
		switch (colID) 
		{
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
	/// Lists all seven columns as "{Name : value} " pairs in index order, ending with a trailing
	/// space.
	/// </summary>
	public override string ToString()
	{
		string outString = string.Empty;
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
}
