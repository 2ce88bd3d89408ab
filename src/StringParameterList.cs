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
	/// Entries are joined by single spaces, so parsing the output back gives the same entries.
	/// </summary>
	public override string ToString(){
		string output = string.Empty;
		for(int i = 0; i < Count; i++){
			output = output + (i > 0 ? " " : string.Empty) + this[i];
		}
		return output;
	}
}
