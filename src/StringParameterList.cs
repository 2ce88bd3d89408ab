using System.Collections.Generic;

public class StringParameterList : List<string> {
	public StringParameterList(){
	}

	/// <summary>
	/// Splitting on spaces means part names must not contain spaces.
	/// </summary>
	public StringParameterList(string valuesSeperatedBySpace) {
        string[] values = valuesSeperatedBySpace.Split(' ');
		for(int i = 0; i < values.Length; i++){
			Add(values[i]);
		}
	}
	
	/// <summary>
	/// Every entry gets a trailing space, so the output ends in ' '. Parsing it back yields an
	/// extra empty last entry.
	/// </summary>
	public override string ToString(){
		string output = string.Empty;
		for(int i = 0; i < Count; i++){
			output = output + this[i] + ' ';
		}
		return output;
	}
}
