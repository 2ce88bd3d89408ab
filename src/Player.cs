/*
 * Owns the driver and vehicle parameters and the player object spawned from them. The constructor
 * restores the driver and consecutive vehicle slots through SaveManager, falling back to defaults.
 * CreateOrUpdateInstance rebuilds only when the driver or the active vehicle is dirty: it unloads
 * and destroys the old object, spawns a new one through Factory.Player, clears both flags and
 * points the follow camera at the new transform.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Player {
    public Transform transform { get { return m_transform; } }
    private Transform m_transform;

    public ILocomotion locomotion { get { return m_locomotion; } }
    private ILocomotion m_locomotion;

    public bool isDirty {
        get { return activeVehicleParams.isDirty || driverParams.isDirty; }
    }

    private int m_activeVehicle = 0;

    public VehicleParameter activeVehicleParams { get { return vehicleParams[m_activeVehicle]; } }

    public List<VehicleParameter> vehicleParams { get; private set; }
    public DriverParameter driverParams { get; private set; }

    public void CreateOrUpdateInstance() {
        if (isDirty) {
            CleanPlayerInstance();
            CreatePlayerInstance();
            // Flags are cleared only after a rebuild, so later calls do nothing until a setter
            // marks a parameter dirty again.
            driverParams.ClearDirtyFlag();
            activeVehicleParams.ClearDirtyFlag();
            Game.Instance.followCamera.SetTarget(transform);
        }
    }

    void CreatePlayerInstance() {
        GameObject player = Factory.Player(driverParams, activeVehicleParams);
        m_transform = player.transform;
        m_locomotion = player.GetComponent<ILocomotion>();
    }

    void CleanPlayerInstance() {
        if (m_locomotion != null) m_locomotion.Unload();
        if (m_transform != null) UnityEngine.Object.Destroy(m_transform.gameObject);
    }

    public Player() {
        DriverParameter_LoadOrCreateDefault();
        VehicleParameter_LoadOrCreateDefault();
    }

    void DriverParameter_LoadOrCreateDefault() {
        driverParams = SaveManager.Driver.Load();
        if (driverParams == null) driverParams = new DriverParameter(true);
    }

    void VehicleParameter_LoadOrCreateDefault() {
        vehicleParams = new List<VehicleParameter>();

        int i = 0;
        // Stops at the first slot for which Load returns null, so with slots 0, 1 and 3 saved only
        // 0 and 1 are loaded.
        while (true) {
            VehicleParameter res = SaveManager.Vehicle.Load(i);
            if (res != null) vehicleParams.Add(res);
            else break;
            i++;
        }

        if (vehicleParams.Count < 1) {
            vehicleParams.Add(new VehicleParameter(0));
        }
    }
}
