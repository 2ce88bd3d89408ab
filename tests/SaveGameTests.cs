/*
 * Saves settings, a driver and a vehicle through SaveManager, restarts with the same data folder
 * and checks what loads back. Saving and loading run under a culture whose decimal separator is a
 * comma, so stored numbers must read back the same whatever the current culture. A last test
 * writes malformed PlayerPrefs entries directly. Each bad field must be logged with its name, type
 * and text and left at its default, while the good fields still load.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

public class SaveGameTests : World
{
	/// <summary>Runs the action where numbers are written with a decimal comma.</summary>
	static void InDecimalCommaCulture(Action action)
	{
		CultureInfo old = CultureInfo.CurrentCulture;
		// The invariant culture is cloned because it is read-only; the clone differs only in its
		// decimal separator.
		CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		CultureInfo.CurrentCulture = comma;
		// The finally puts the old culture back even when an assertion inside the action throws,
		// so later tests are unaffected.
		try { action(); } finally { CultureInfo.CurrentCulture = old; }
	}

	[Fact]
	public void SettingsComeBackAfterRestart()
	{
		// This is the input mode on a fresh data folder, before anything is saved.
		Assert.Equal(InputUI.UIControlMode.DragBikeCentered, SaveManager.Settings.Current.inputMode);
		SaveManager.Settings.Current.inputMode = InputUI.UIControlMode.ConstantInverse;
		SaveManager.Settings.Current.position = new Vector3(1.5f, -2.25f, 30f);
		InDecimalCommaCulture(SaveManager.Settings.Save);
		Restart();
		InDecimalCommaCulture(() => Assert.Equal(InputUI.UIControlMode.ConstantInverse, SaveManager.Settings.Current.inputMode));
		Assert.Equal(new Vector3(1.5f, -2.25f, 30f), SaveManager.Settings.Current.position);
	}

	[Fact]
	public void DriverComesBackAfterRestart()
	{
		Assert.Null(SaveManager.Driver.Load());
		DriverParameter driver = new DriverParameter(true);
		driver.name = "Ada Rider";
		driver.gender = Gender.Female;
		driver.skinColor = new Color(0.25f, 0.5f, 0.875f, 0.125f);
		driver.fame = 42;
		driver.hitpoints = 3;
		InDecimalCommaCulture(() => SaveManager.Driver.Save(driver));
		Restart();
		DriverParameter back = null;
		InDecimalCommaCulture(() => back = SaveManager.Driver.Load());
		Assert.Equal(driver.name, back.name);
		Assert.Equal(driver.gender, back.gender);
		Assert.Equal(driver.skinColor, back.skinColor);
		Assert.Equal(driver.fame, back.fame);
		Assert.Equal(driver.hitpoints, back.hitpoints);

		// Clearing the flag first makes isDirty depend only on the gender change.
		back.ClearDirtyFlag();
		back.gender = Gender.Male;
		Assert.True(back.isDirty, "a changed gender is saved with the driver");
	}

	[Fact]
	public void VehicleKeepsItsPartsOverSaveLoadCycles()
	{
		VehicleParameter vehicle = new VehicleParameter(0);
		vehicle.SetPart(0, "FR_RACE");
		for (int i = 0; i < 3; i++)
		{
			SaveManager.Vehicle.Save(vehicle);
			Restart();
			vehicle = SaveManager.Vehicle.Load(0);
		}
		Assert.Equal("FR_RACE", vehicle.GetPart(0));
		// Database.PartTypeCount is one past the last valid part type, so reading it must throw.
		Assert.Throws<IndexOutOfRangeException>(() => vehicle.GetPart(Database.PartTypeCount));
	}

	[Fact]
	public void BrokenStoredValueIsLoggedAndSkipped()
	{
		// The savers' keys and their "field=value<tab>" entries, as stored.
		PlayerPrefs.SetString("usr_driver", "nm=Ada\tfm=lots\thp=3\t");
		// The mode comes back as ConstantInverse from inMode=1, while pos has a non-numeric middle
		// field, so the whole Vector3 stays zero.
		PlayerPrefs.SetString("usr_settings", "inMode=1\tpos=1,x,3\t");
		DriverParameter driver = null;
		SettingsParameter settings = null;
		string log = Editor.Printed(() => { driver = SaveManager.Driver.Load(); settings = SaveManager.Settings.Current; });
		Assert.Contains("fm(Int32): lots", log);
		Assert.Contains("pos(Vector3): 1,x,3", log);
		Assert.Equal("Ada", driver.name);
		Assert.Equal(0, driver.fame);
		Assert.Equal(3, driver.hitpoints);
		Assert.Equal(InputUI.UIControlMode.ConstantInverse, settings.inputMode);
		Assert.Equal(Vector3.zero, settings.position);
	}
}
