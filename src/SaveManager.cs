/*
 * A lazily created single instance owns one saver each for vehicles, the driver and settings. The
 * static Vehicle, Driver and Settings properties create it on first access, so all callers share
 * those savers and the cached state inside them.
 */
using UnityEngine;

public class SaveManager {

    #region Singleton
    private static SaveManager s_instance = null;

    private SaveManager() {
        m_vehicle = new SaveGame.VehicleSaver();
        m_driver = new SaveGame.DriverSaver();
        m_settings = new SaveGame.SettingsSaver();
    }

    private static SaveManager GetInstance() {
        if (s_instance == null) {
            s_instance = new SaveManager ();
        }
        return s_instance;
    }
    #endregion

    private SaveGame.SettingsSaver m_settings;
    public static SaveGame.SettingsSaver Settings {
        get { return GetInstance().m_settings; }
    }

    private SaveGame.VehicleSaver m_vehicle;
    public static SaveGame.VehicleSaver Vehicle {
        get { return GetInstance().m_vehicle; }
    }

    private SaveGame.DriverSaver m_driver;
    public static SaveGame.DriverSaver Driver {
        get { return GetInstance().m_driver; }
    }
}
