/*
 * Converts parameter objects to and from tab-separated name=value text kept in PlayerPrefs.
 * Params2String walks the fields found by reflection on the object's runtime type, private ones
 * included, and String2Params writes parsed values straight back into those fields, so the stored
 * names are field names. Subclasses pair these with SaveData and LoadData under their own keys;
 * DriverSaver below keeps a single driver.
 */
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
namespace SaveGame {
    // abstract class for saving
    public abstract class BaseSave {

        protected BaseSave() {
        }

        /// <summary>
        /// Writes through PlayerPrefs under the given key, replacing whatever was stored there.
        /// </summary>
        protected void SaveData(string key, string data) {
            PlayerPrefs.SetString(key, data);
        }

        /// <summary>
        /// A missing key yields an empty string, which CreateParameter turns into null so callers
        /// can fall back to defaults.
        /// </summary>
        protected string LoadData(string key) {
            return PlayerPrefs.GetString(key, string.Empty);
        }

        /// <summary>
        /// Builds T with its parameterless constructor and overwrites its fields from data; null or
        /// empty data returns null rather than an empty object.
        /// </summary>
        protected T CreateParameter<T>(string data) where T : BaseParameter, new() {
            if (string.IsNullOrEmpty(data)) {
                return null;
            }

            BaseParameter obj = new T();
            // Fields are set directly, not through property setters, so FlagAsDirty and
            // UpdateParameterInternal do not run and the loaded object starts clean.
            String2Params(data, ref obj);
            return (T)obj;
        }

        /// <summary>
        /// Splits data on tabs into entries and, for every field of the runtime type, converts each
        /// entry that starts with the field's name according to the name of the field's type.
        /// </summary>
        void String2Params(string data, ref BaseParameter parameter) {
            string[] temp = data.Split(new char[] { '\t' }, StringSplitOptions.RemoveEmptyEntries);
            FieldInfo[] fields = parameter.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            for (int i = 0; i < fields.Length; i++) {
                for (int j = 0; j < temp.Length; j++) {
                    // Matches by prefix, e.g. entry hp=1 matches field hp; a field whose name
                    // begins another field's name would also match that field's entry.
                    if (temp[j].StartsWith(fields[i].Name)) {
                        string val = temp[j].Substring(fields[i].Name.Length + 1); // skip = sign too
                        System.Type t = fields[i].FieldType;

                        try {
                            switch (t.Name) {
                                case "String":
                                case "string":
                                    fields[i].SetValue(parameter, val);
                                    break;
                                case "Int32":
                                case "int":
                                    fields[i].SetValue(parameter, int.Parse(val));
                                    break;
                                case "Single":
                                case "float":
                                    fields[i].SetValue(parameter, float.Parse(val));
                                    break;
                                case "Boolean":
                                case "bool":
                                    fields[i].SetValue(parameter, bool.Parse(val));
                                    break;
                                case "Char":
                                case "char":
                                    fields[i].SetValue(parameter, char.Parse(val));
                                    break;
                                case "Color":
                                    // Components are written in the invariant culture, so the comma only ever
                                    // separates them.
                                    string[] colorTemp = val.Split(',');
                                    Color col = new Color(float.Parse(colorTemp[0], CultureInfo.InvariantCulture), float.Parse(colorTemp[1], CultureInfo.InvariantCulture), float.Parse(colorTemp[2], CultureInfo.InvariantCulture), float.Parse(colorTemp[3], CultureInfo.InvariantCulture));
                                    fields[i].SetValue(parameter, col);
                                    break;
                                case "Vector3":
                                    string[] vectorTemp = val.Split(',');
                                    Vector3 vec = new Vector3(float.Parse(vectorTemp[0], CultureInfo.InvariantCulture), float.Parse(vectorTemp[1], CultureInfo.InvariantCulture), float.Parse(vectorTemp[2], CultureInfo.InvariantCulture));
                                    fields[i].SetValue(parameter, vec);
                                    break;
                                case "StringParameterList":
                                    fields[i].SetValue(parameter, new StringParameterList(val));
                                    break;
                                default:
                                    // Unhandled types are logged, and the field keeps its
                                    // constructor value.
                                    Debug.LogError("Unable to recreate type " + t.Name + " from string. Add explicit conversion!");
                                    break;
                            }
                        } catch (Exception exc) {
                            // A failed parse is logged and skipped, leaving the field as its
                            // constructor set it.
                            Debug.LogException(new Exception("Error converting data while loading parameter: " + fields[i] + "(" + t.Name + "): " + val, exc));
                            continue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes every field as name=value followed by a tab, e.g. a hitpoints field holding 1
        /// gives hp=1, producing the text that String2Params reads back.
        /// </summary>
        protected string Params2String(BaseParameter parameter) {
            string output = string.Empty;
            FieldInfo[] fields = parameter.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            for (int i = 0; i < fields.Length; i++) {
                System.Type t = fields[i].FieldType;
                string val = string.Empty;
                try {
                    switch (t.Name) {
                        case "Color":
                            Color col = (Color)fields[i].GetValue(parameter);
                            // Uses three fixed decimals in the invariant culture: colour (1,
                            // 0.875, 0.75) with alpha 1 is written 1.000,0.875,0.750,1.000.
                            val = col.r.ToString("0.000", CultureInfo.InvariantCulture) + "," + col.g.ToString("0.000", CultureInfo.InvariantCulture) + "," + col.b.ToString("0.000", CultureInfo.InvariantCulture) + "," + col.a.ToString("0.000", CultureInfo.InvariantCulture);
                            break;
                        case "Vector3":
                            Vector3 vec = (Vector3)fields[i].GetValue(parameter);
                            val = vec.x.ToString(CultureInfo.InvariantCulture) + "," + vec.y.ToString(CultureInfo.InvariantCulture) + "," + vec.z.ToString(CultureInfo.InvariantCulture);
                            break;
                        default:
                            // Other types rely on ToString, e.g. ints and StringParameterList's
                            // space-joined text; a null field throws here and ends up in the
                            // catch.
                            val = fields[i].GetValue(parameter).ToString();
                            break;
                    }
                } catch (Exception e) {
                    Debug.LogException(new Exception("Failed to convert parameter to string (Type: " + t.Name + ", Field: " + fields[i].Name, e));
                }
                // The entry is written even after a conversion error, with an empty value in that
                // case.
                output += fields[i].Name + "=" + val + "\t";
            }
            return output;
        }

        private string EncodeParameter(string shortID, string value) {
            return shortID + "=" + value + "\t";
        }

        private void DecodeParameter(string input, out string shortID, out string value) {
            string[] parts = input.Split('=');
            if (parts.Length != 2) Debug.LogError("Error parsing part string: " + input);

            shortID = parts[0];
            value = parts[1];
        }
    }

    /// <summary>
    /// Stores one driver under a fixed PlayerPrefs key; each Save overwrites the previous one.
    /// </summary>
    public class DriverSaver : BaseSave {
        private bool m_initialized = false;

        const string c_driverKey = "usr_driver";

        public DriverSaver() {
        }

        public void Save(DriverParameter parameter) {
            Initialize();

            string output = Params2String(parameter);
            SaveData(c_driverKey, output);
        }

        public DriverParameter Load() {
            Initialize();

            string input = LoadData(c_driverKey);
            return CreateParameter<DriverParameter>(input);
        }

        /// <summary>
        /// Only sets the flag; nothing is cached, because Load reads PlayerPrefs on every call.
        /// </summary>
        void Initialize() {
            if (!m_initialized) {
                m_initialized = true;
            }
        }
    }
}
