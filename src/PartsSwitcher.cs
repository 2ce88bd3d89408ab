using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


// Uses VehiclePart: Use to switch between parts
public class PartsSwitcher : MonoBehaviour
{
	[SerializeField]
	RectTransform m_rowPrefab;

	VehicleParameter m_vp;
	VehicleParameterMeter m_vpMeter;

	/// <summary>
	/// Rows are built once; later Setup calls only swap in a new parameter set and refresh the
	/// meter.
	/// </summary>
	bool m_initialized;


	class PartRow
	{
		public PartsSwitcherRow row;

		public int partTypeIndex;
		public int partIndex;
	}
	
	List<PartRow> m_partRows = new List<PartRow>();


	// Create a new row
	PartsSwitcherRow CreateRow(string title)
	{
		RectTransform newRow = Instantiate(m_rowPrefab);
		newRow.gameObject.name = title + "_partSelection";
		newRow.SetParent(m_rowPrefab.transform.parent, false);

		newRow.gameObject.SetActive(true);

		PartsSwitcherRow row = newRow.GetComponent<PartsSwitcherRow>();
		row.Initialize(title);

		return row;
	}

	
	public void Setup(VehicleParameterMeter vpMeter, VehicleParameter vp)
	{
		// Hide the original (and visual debugging) row
		m_rowPrefab.gameObject.SetActive(false);

		m_vp = vp;
		m_vpMeter = vpMeter;

		// Create needed meters
		if(!m_initialized)
		{
			// One row for each of the parts (superpipe, wheels, etc)
			for(int i = 0; i < Database.PartTypeCount; i++)
			{
				PartRow pr = new PartRow();
				pr.row = CreateRow(Database.PartTypes[i]);
				pr.partTypeIndex = i;
				PartList parts = Database.PartLists(pr.partTypeIndex);
				// Stored index must match the part the vehicle currently has, so the first press
				// steps from it.
				pr.partIndex = parts.GetIndex(vp.GetPart(i));
				
				// We need a local copy so we don't reference this loop int by behalf
				int index = i;
				pr.row.OnNextButton = () =>
				{
					// Move forward part (e.g. fork1 -> fork2)
					OnSwitchButton(pr, index, 1);
				};
				
				pr.row.OnPrevButton = () =>
				{
					// Move back part (e.g. wheels3 -> wheels2)
					OnSwitchButton(pr, index, -1);
				};
				
				// After the first Setup, names and partIndex are not refreshed from a new vp.
				pr.row.UpdatePartName(vp.GetPart(i));
				
				m_partRows.Add(pr);
			}

			m_initialized = true;
		}

		// Refresh
		m_vpMeter.UpdateGraphics(m_vp);
	}

	
	void OnSwitchButton(PartRow pr, int typeIndex, int offset)
	{
		// Wraps around: stepping past the last part goes to 0, before 0 goes to Count-1.
		pr.partIndex = pr.partIndex + offset;

		if(pr.partIndex >= Database.PartLists(pr.partTypeIndex).Count)
		{
			pr.partIndex = 0;
		}
		else if(pr.partIndex < 0)
		{
			pr.partIndex = Database.PartLists(pr.partTypeIndex).Count - 1;
		}

		string name = Database.PartLists(pr.partTypeIndex).GetByIndex(pr.partIndex).name;
		m_vp.SetPart(typeIndex, name);
		
		// Update Player instance
		Game.Instance.player.CreateOrUpdateInstance();

		// Update Graphics
		pr.row.UpdatePartName(name);
		m_vpMeter.UpdateGraphics(m_vp);
	}
}
