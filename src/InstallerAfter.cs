/*
 * After installation, registers a fixed set of ActiveX controls from the install target directory
 * by launching regsvr32 silently for each one. Install reads the target directory from the
 * installer context and builds each control's file name and license file name. It calls
 * RegisterServer only when both files exist. Any error is shown in a message box and installation
 * continues.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace SetupLibrary
{
    /// <summary>
    /// RunInstaller(true) lets installer tools find and run this class as a custom action.
    /// </summary>
    [RunInstaller(true)]
    public class InstallerAfter : Installer
    {
        private IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }

        /// <summary>
        /// Base names only; Install appends the control and license file suffixes to each.
        /// </summary>
        private string[] ocxNames = new string[] { "Codejock.Calendar",
                "Codejock.CommandBars",
                "Codejock.Controls",
                "Codejock.ReportControl",
                "Codejock.ShortcutBar",
                "Codejock.SkinFramework"};
        private string m_localPath = "";

        public InstallerAfter()
        {
            InitializeComponent();
        }

        public override void Install(IDictionary stateSaver)
        {
            try
            {
                m_localPath = Context.Parameters["targetdir"];
                //获取文件注册路径
                if (m_localPath.Substring(m_localPath.Length - 1, 1) != "\\")
                {
                    m_localPath += "\\";
                }
                string ocxFile = "";
                string licenseFile = "";
                foreach (var ocxName in ocxNames)
                {
                    ocxFile = m_localPath + ocxName + ".Unicode.v13.2.1.ocx";
                    licenseFile = m_localPath + ocxName + ".v13.2.1.lic";
                    // A control without its license file is skipped without any message.
                    if (File.Exists(ocxFile) && File.Exists(licenseFile))
                    {
                        RegisterServer(ocxFile);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            // Reached even after an error, so a failed registration never stops the install.
            base.Install(stateSaver);
        }

        /// <param name="path">Ocx文件路径</param>
        private bool RegisterServer(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    using (Process process = new Process())
                    {
                        process.StartInfo.FileName = "Regsvr32.exe";
                        process.StartInfo.Arguments = string.Format("/s \"{0}\"", path);
                        // Does not wait for exit, so true means regsvr32 was started, not that
                        // registration succeeded.
                        process.Start();
                        return true;
                    }
                }

                return false;
            }
            catch
            {
                return false;
            }
        }
    }
}
