/*
 * Keeps every saved vehicle as serialized text in a slot-keyed dictionary that is restored from
 * one PlayerPrefs key on first use and rewritten whole on each Save. The stored string holds
 * slot:data pairs each ended by a semicolon, so slot 0 holding X becomes 0:X;. Load returns null
 * for an unknown slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SaveGame {
	public class VehicleSaver : BaseSave {
		private bool m_initialized = false;
		
		const string c_vehicleKey = "usr_vehicles";

		private Dictionary<int, string> m_vehicles = new Dictionary<int, string>(); //how the vehicle configuration is stored by the saver

		public VehicleSaver(){
		}

		void Initialize(){
			if(!m_initialized){
				RestoreVehicles();
				m_initialized = true;
			}
		}

		public void Save(VehicleParameter parameter){
			Initialize();
			string output = Params2String(parameter);

			// Saving replaces any vehicle already held for the same vehicleSlot.
			if(m_vehicles.ContainsKey(parameter.vehicleSlot)){
				m_vehicles[parameter.vehicleSlot]= output;
			} else {
				m_vehicles.Add(parameter.vehicleSlot, output);
			}

			StoreVehicles();
		}

		public VehicleParameter Load(int slot){
			Initialize();

			if(m_vehicles.ContainsKey(slot)){
				return CreateVehicleParameter(slot);
			}
			return null;
		}

		void StoreVehicles(){
			string output = string.Empty;
			foreach(KeyValuePair<int, string> pair in m_vehicles){
				output += pair.Key + ":" + pair.Value + ";";
			}

			SaveData(c_vehicleKey, output);
		}

		void RestoreVehicles(){

			string input = LoadData(c_vehicleKey);

			string[] rawVehicles = input.Split(new char[]{';'}, StringSplitOptions.RemoveEmptyEntries);
			m_vehicles.Clear();

			for(int i = 0; i < rawVehicles.Length; i++){
				// The text before the first ':' is the slot and the next piece is the data, so
				// serialized vehicles must hold neither ':' nor ';'.
				string[] temp = rawVehicles[i].Split(':');
				int slot = int.Parse(temp[0]);
				m_vehicles.Add(slot, temp[1]);
			}
		}

		VehicleParameter CreateVehicleParameter(int slot){
			VehicleParameter vehicle = CreateParameter<VehicleParameter>(m_vehicles[slot]);
			return vehicle;
		}
	}
}
