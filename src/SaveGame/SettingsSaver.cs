/*
 * Keeps one lazily loaded SettingsParameter. The first Save, Current or ForceReload reads the
 * stored text, and if none exists, defaults are created and saved at once. Create throws when
 * settings are already held.
 */
using System;
using UnityEngine;

namespace SaveGame {
	public class SettingsSaver : BaseSave {
		private bool m_initialized = false;

		const string c_settingsKey = "usr_settings";
		
		private SettingsParameter m_settingsParameter;
		
		public SettingsSaver(){
		}

		public void Save(){
			Initialize();
			
			string output = Params2String(m_settingsParameter);
			SaveData(c_settingsKey, output);
		}

		public void Create(SettingsParameter settingsParameter){
			if(m_settingsParameter != null){
				throw new ApplicationException("Cannot create new settings. Settings already exist.");
			}
			// Set before Save, whose Initialize call would otherwise re-enter the load path and
			// call Create recursively.
			m_initialized = true;
			m_settingsParameter = settingsParameter;
			Save();
		}

		public SettingsParameter Current {
			get { Initialize(); return m_settingsParameter; }
		}

		/// <summary>
		/// Force Settings be reloaded from PlayerPres, which rereads the CTRL settings.
		/// Type or amount of controls may have changed.
		/// </summary>
		public void ForceReload(){
			// Clearing the flag makes Initialize reread PlayerPrefs and replace the held object.
			m_initialized = false;
			Initialize();
		}

		void Initialize(){
			if(!m_initialized){

				string input = LoadData(c_settingsKey);
				m_settingsParameter = CreateParameter<SettingsParameter>(input);

				if(m_settingsParameter == null){
					Create(new SettingsParameter(true));
				}

				m_initialized = true;
			}
		}
	}
}
