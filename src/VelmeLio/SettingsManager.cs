/*
 * Keeps per-user settings for the app under HKCU\Software\<DataProvider.AppName>, exposed through
 * a lazily created singleton. Construction loads the stored values, then generates and stores an
 * app id and an OS version/architecture string when they are missing. BindCommmandArgs later fills
 * AP, Vid and AvastUrl from ProgramArgs only while each is still empty, so stored values outrank
 * arguments. Vid and AvastUrl are written back, while AP and ProgID stay in memory only. Every
 * registry access goes through OpenAppRootKey, which creates the app key when it is absent.
 */
using System;
using Microsoft.Win32;
using RenvaZa;
using VelmeLio.Entities;

namespace VelmeLio
{
    internal class SettingsManager
    {
        #region static
        private const string AppIdParam = "appId";
        private const string APParam = "ap";
        private const string ArchitectureParam = "arch";
        private const string VidParam = "vid";
        private const string AvastUrlParam = "aurl";


        /// <summary>
        /// Created on the first read of Instance, so the registry is first touched at that moment.
        /// </summary>
        private static SettingsManager instance;
        #endregion        

        #region public props
        public string AppId { get; private set; }
        public string AP { get; private set; }
        public string Architecture { get; private set; }
        public string Vid { get; private set; }
        public string AvastUrl { get; private set; }
        public uint ProgID { get; private set; }

        #endregion public

        public static SettingsManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SettingsManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// ReadAllParams must run before the empty checks so that a stored AppId or Architecture is
        /// reused rather than regenerated on every start.
        /// </summary>
        private SettingsManager()
        {
            this.ProgID = 0;
            this.ReadAllParams();
            if (String.IsNullOrEmpty(this.AppId))
            {
                this.DefineAppId();
            }
            if (String.IsNullOrEmpty(this.Architecture))
            {
                this.DefineArchitecture();
            }
        }

        /// <summary>
        /// Only non-empty argument values reach the setters, and ProgID is replaced only when
        /// greater than zero, so a 0 keeps the current value.
        /// </summary>
        public void BindCommmandArgs(string[] args)
        {
            ProgramArgs progArgs = new ProgramArgs();
            progArgs.DefineInnerArgs();
            progArgs.DefineCommandLineArgs(args);

            if(!String.IsNullOrEmpty(progArgs.AP))
            {
                this.SetAP(progArgs.AP);
            }
            if (!String.IsNullOrEmpty(progArgs.Vid))
            {
                this.SetVid(progArgs.Vid);
            }
            if (!String.IsNullOrEmpty(progArgs.AvastUrl))
            {
                this.SetAvastUrl(progArgs.AvastUrl);
            }
            if (progArgs.ProgID > 0)
            {
                this.ProgID = progArgs.ProgID;
            }
        }       
        #region private methods
        private void DefineAppId()
        {
            // The "B" format gives a braced, hyphenated GUID, e.g.
            // {00000000-0000-0000-0000-000000000000} in shape.
            this.AppId = Guid.NewGuid().ToString("B");
            this.WriteParam(SettingsManager.AppIdParam, this.AppId);
        }

        private void DefineArchitecture()
        {
            // ToString(2) keeps only major.minor, so version 6.1.7601 becomes "6.1" and
            // Architecture becomes "6.1/" plus the arch name.
            string ver = Environment.OSVersion.Version.ToString(2);
            string arh = SystemInfo.OSArchName();
            this.Architecture = string.Format("{0}/{1}", ver, arh);

            this.WriteParam(SettingsManager.ArchitectureParam, this.Architecture);
        }

        /// <summary>
        /// The first non-empty value wins, and it is not persisted, so it lasts for this process
        /// only.
        /// </summary>
        private void SetAP(string val)
        {
            if (String.IsNullOrEmpty(this.AP))
            {
                this.AP = val;
            }
        }

        /// <summary>
        /// Once written, the stored Vid is loaded by ReadAllParams on later runs, so later
        /// arguments cannot replace it.
        /// </summary>
        private void SetVid(string val)
        {
            if (String.IsNullOrEmpty(this.Vid))
            {
                this.Vid = val;
                this.WriteParam(SettingsManager.VidParam, this.Vid);
            }
        }

        private void SetAvastUrl(string val)
        {
            if (String.IsNullOrEmpty(this.AvastUrl))
            {
                this.AvastUrl = val;
                this.WriteParam(SettingsManager.AvastUrlParam, this.AvastUrl);
            }
        }

        /// <summary>
        /// A value stored as a non-string kind turns into null through "as string", which the
        /// constructor's IsNullOrEmpty checks treat as missing. AP is not read here.
        /// </summary>
        private void ReadAllParams()
        {
            RegistryKey appKey = this.OpenAppRootKey(false);
            this.AppId = appKey.GetValue(SettingsManager.AppIdParam, string.Empty) as string;
            this.Architecture = appKey.GetValue(SettingsManager.ArchitectureParam, string.Empty) as string;
            this.Vid = appKey.GetValue(SettingsManager.VidParam, string.Empty) as string;
            this.AvastUrl = appKey.GetValue(SettingsManager.AvastUrlParam, string.Empty) as string;
            appKey.Close();
        }

        private string ReadParam(string name)
        {
            try
            {
                RegistryKey appKey = this.OpenAppRootKey(false);
                string val = appKey.GetValue(name, string.Empty) as string;
                appKey.Close();
                return val;
            }
            catch (Exception)
            {
                
                return String.Empty;
            }
        }

        /// <summary>
        /// Failures are swallowed, so the in-memory property keeps its new value even if the
        /// registry write fails.
        /// </summary>
        private void WriteParam(string name, string value)
        {
            try
            {
                RegistryKey appKey = this.OpenAppRootKey(true);
                appKey.SetValue(name, value);
                appKey.Close();
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// The caller owns the returned key and must Close it.
        /// </summary>
        private RegistryKey OpenAppRootKey(bool writeable)
        {
            RegistryKey user = Registry.CurrentUser;
            RegistryKey soft = user.OpenSubKey("Software", true);
            RegistryKey app = soft.OpenSubKey(DataProvider.AppName, writeable);
            if (app == null)
            {
                // CreateSubKey's result is closed and the key opened afresh so the caller gets the
                // access it asked for.
                soft.CreateSubKey(DataProvider.AppName).Close();
                app = soft.OpenSubKey(DataProvider.AppName, writeable);
            }

            soft.Close();
            return app;
        }
        #endregion private methods

    }
}
