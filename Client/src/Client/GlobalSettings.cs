using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Client
{
    /// <summary>
    /// The client's settings, kept in Settings.dat in the per-user folder. Every setting has a
    /// default; the file holds the values last saved.
    /// </summary>
    public class GlobalSettings
    {
        /// <summary>
        /// How the server pauses the application; the value is sent as TimeOverrideMode.
        /// </summary>
        public enum TimeSpoofingTechnique
        {
            None = 0,   //!< the application keeps running; only a capture pauses it
            Freeze = 1, //!< the application's time stops
            SloMo = 2   //!< the application's time runs at speed 0 without a real pause
        }

        private static GlobalSettings instance;
        private Dictionary<string, object> settings;

        private GlobalSettings()
        {
            settings = new Dictionary<string, object>
            {
                { "ServerPath", Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/Server/bin/Debug/net48/Server.exe")) },
                { "LocalServerPort", 8080 },
                { "ConnectionTimeout", 10000 },
                { "MessageTimeout", 10000 },
                { "ProfileTimeout", 60000 },
                { "SDTimeout", 60000 },
                { "TimeOverrideMode", (int)TimeSpoofingTechnique.Freeze },
                { "CaptureOnPause", false },
                { "PauseDelay", 100 },
                { "AutocaptureEnabled", false },
                { "AutocaptureFramesToSkip", 10 },
                { "FilterDrawCalls", 0 },
                { "CopyMappedBuffersUsingCPU", false },
                { "FlattenCommandLists", false },
                { "NumFramesToCapture", 1 },
                { "GPUTimeBarScale", 1 },
                { "UpdateDrawCallListOnUpdate", false },
                { "RestoreStateOnDisconnect", true },
                { "HUDForceClear", false },
                { "HUDWireFrameOverlay", false },
                { "HUDAutoRenderTarget", false },
                { "ProfilerAutoAnalysis", true },
                { "ProfilerShowToolTips", true },
                { "ConnectionDialogWidth", 0 },
                { "RecentConnection", new ConnectionData() },
                { "UserLayoutNames", new Dictionary<string, List<string>>() },
                { "DefaultLayoutNames", new Dictionary<string, string>() },
                { "SASourceUser", string.Empty },
                { "SASourceFolder", string.Empty },
                { "SASourceUserNoExt", string.Empty },
                { "SASourceWorkNoExt", string.Empty },
                { "SASourceUserExtOnly", string.Empty },
                { "SATarget", string.Empty },
                { "SAEntryPoint", string.Empty },
                { "SANumPanels", string.Empty },
                { "SATempFolder", string.Empty },
                { "SACompilerPath", Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/ShaderCompiler/bin/Debug/net48/ShaderCompiler.exe")) },
                { "SAHorizontalSplitMain", 0.0f },
                { "SAHorizontalSplit2nd", 0.0f },
                { "SAVerticalSplit", 0.0f }
            };

            // Saved values replace the defaults; a missing or unreadable file leaves the defaults.
            try
            {
                using (FileStream stream = File.OpenRead(SettingsFileName))
                {
                    foreach (KeyValuePair<string, object> saved in (Dictionary<string, object>)new BinaryFormatter().Deserialize(stream))
                    {
                        settings[saved.Key] = saved.Value;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public static GlobalSettings Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GlobalSettings();
                }
                return instance;
            }
        }

        /// <summary>
        /// The file the settings are saved to.
        /// </summary>
        public static string SettingsFileName
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + MainForm.GetLANLETRAPerfStudioFolderName() + "\\Settings.dat";
            }
        }

        /// <summary>
        /// Capture the frame when pausing.
        /// </summary>
        public bool CaptureOnPause
        {
            get { return GetBoolData("CaptureOnPause"); }
            set { settings["CaptureOnPause"] = value; }
        }

        /// <summary>
        /// The names of all settings.
        /// </summary>
        public IEnumerable<string> Keys
        {
            get { return settings.Keys; }
        }

        public int GetIntData(string key)
        {
            return (int)settings[key];
        }

        public bool GetBoolData(string key)
        {
            return (bool)settings[key];
        }

        public bool GetIntData(string key, ref int value, ref string reason)
        {
            return GetData(key, ref value, ref reason);
        }

        public bool GetBoolData(string key, ref bool value, ref string reason)
        {
            return GetData(key, ref value, ref reason);
        }

        public bool GetFloatData(string key, ref float value, ref string reason)
        {
            return GetData(key, ref value, ref reason);
        }

        public bool GetStringData(string key, ref string value, ref string reason)
        {
            return GetData(key, ref value, ref reason);
        }

        /// <summary>
        /// Gets the stored object itself, so changes to it are saved by SerializeSettings.
        /// </summary>
        public bool GetAnyData(string key, ref object value, ref string reason)
        {
            return GetData(key, ref value, ref reason);
        }

        public void SetIntData(string key, int value)
        {
            settings[key] = value;
        }

        public void SetFloatData(string key, float value)
        {
            settings[key] = value;
        }

        public void SetStringData(string key, string value)
        {
            settings[key] = value;
        }

        /// <summary>
        /// Stores the object itself (it must be serializable), so later changes to it are saved
        /// by SerializeSettings.
        /// </summary>
        public bool SetAnyData(string key, object value)
        {
            settings[key] = value;
            return true;
        }

        /// <summary>
        /// Saves all settings to the settings file.
        /// </summary>
        public void SerializeSettings()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFileName));
            using (FileStream stream = File.Create(SettingsFileName))
            {
                new BinaryFormatter().Serialize(stream, settings);
            }
        }

        /// <summary>
        /// Sets the folder the shader analyzer keeps its temporary files in; "" clears it.
        /// </summary>
        public void SAClearRefreshTempFolder(string folder)
        {
            settings["SATempFolder"] = folder;
        }

        /// <summary>
        /// Sets a switch of the server's HUD, e.g. "/FD/forceclear", when send is true.
        /// </summary>
        public void UpdateHUD(string url, bool value, bool send)
        {
            if (send)
            {
                HUDSwitchData hudSwitch = new HUDSwitchData(url);
                hudSwitch.Show = value;
                hudSwitch.UpdateHUD();
            }
        }

        private bool GetData<T>(string key, ref T value, ref string reason)
        {
            object stored;
            if (settings.TryGetValue(key, out stored) && stored is T)
            {
                value = (T)stored;
                return true;
            }
            reason = "The setting '" + key + "' does not exist or is not a " + typeof(T).Name + ".";
            return false;
        }
    }
}
