/*
 * Holds three updater flags and saves them as XML to AddinUpdaterOptions.xml directly in the local
 * application data folder; Addin.LoadAddinOptions reads the same path back. A new instance has
 * startup update checks on and both renewal suppression and patches off.
 */
using System;
using System.IO;
using System.Xml;
using SelsaRen.Enforce.Gui.Utils;
using SelsaRen.Common.Logging;
using SelsaRen.Common.UI;

namespace SelsaRen.Enforce.Addin
{
    public class AddinUpdaterOptions : IUpdaterOptions
    {
        private bool m_dontShowRenewal = false;
        private bool m_checkForUpdatesAtStartup = true;
        private bool m_showPatches = false;

        public static readonly string OptionsPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        public static readonly string OptionsFileName = "AddinUpdaterOptions.xml";

        public bool CheckForUpdatesAtStartup
        {
            get
            {
                return this.m_checkForUpdatesAtStartup;
            }
            set
            {
                this.m_checkForUpdatesAtStartup = value;
            }
        }

        public bool DontShowRenewal
        {
            get
            {
                return this.m_dontShowRenewal;
            }
            set
            {
                this.m_dontShowRenewal = value;
            }
        }

        public bool ShowPatches
        {
            get
            {
                return this.m_showPatches;
            }
            set
            {
                this.m_showPatches = value;
            }
        }

        public void SaveUpdaterOptions()
        {
            try
            {
                // The serialized text is parsed into an XmlDocument before saving, so text that is
                // not well-formed XML throws and is logged instead of being written.
                string xmlString = OptionsSerializer.Serialize<AddinUpdaterOptions>(this);
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xmlString);

                string foldername = OptionsPath;

                string pathString = Path.Combine(foldername, OptionsFileName);

                // Creates the folder when it is missing; XmlDocument.Save overwrites any existing
                // file at that path.
                if (!Directory.Exists(foldername))
                {
                    Directory.CreateDirectory(foldername);
                }
                xmlDoc.Save(pathString);
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so the caller gets no sign that saving
                // failed.
                Logger.Error("Error saving updater options file", ex);
            }
        }
    }
}
