using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Resources;
using System.Globalization;
using System.Windows.Forms;
using System.Reflection;
using Microsoft.Win32;

using RevitINI;



namespace InstallerLibrary15_170
{
    [RunInstaller(true)]
    public partial class InstallerLibrary2 : Installer
    {
        protected ResourceManager m_TrussResource;
        protected CultureInfo m_CultureInfo;

 
        protected InstallForm m_InstallForm = null;

        protected string m_productName;
        protected List<string> m_dependentProducts;
        protected string m_configFilePath;

 
                               
        public InstallerLibrary2()
        {
            // Only an exception counts as failure here; a false return from InitializeUI still
            // leaves fSucceeded true.
            bool fSucceeded = false;
            try 
            {
                InitializeComponent();
                InitializeUI();
                fSucceeded = true;

            }
            finally 
            {
                 if (!fSucceeded)
                 {
                    // Faking .NET 2.0 Behaviour:
                    Dispose(true);
                 }
            }
        }

       /**************{
            * // InitializeUI
            * ////////////////////////
            * // Initializes the Resource manager. 
            * Return Value : 
            * bool : true if success , false if error.
            * Process :
            * Load the resource by the registry setting.
            * *************************/
        public bool InitializeUI()
        {
            m_InstallForm = null;                  
            // InstallLocation is joined to the file name with no separator, so the registry value
            // must end with a backslash.
            m_configFilePath = RevitINI.RegistryInfo.GetParaFromTrussBuilderRegKey("InstallLocation") + "InstallationConfigure.ini";
            m_productName = RevitIniFile.GetStringFromIni("ProductName", "FullName", m_configFilePath);
            
             // get the dependent software count
            m_dependentProducts = new List<string>();

            int dependSoftwareCount = RevitIniFile.GetIntegralFromIni("DependentSoftware", "Count", m_configFilePath);
            // Keys run from FullName1 to FullNameN inclusive, e.g. Count 2 reads FullName1 and
            // FullName2; a Count of zero or less leaves the list empty.
            for (int i = 1; i < dependSoftwareCount + 1; i++)
                m_dependentProducts.Add(RevitIniFile.GetStringFromIni("DependentSoftware", "FullName" + Convert.ToString(i), m_configFilePath));

            try
            {
                 m_TrussResource = new ResourceManager("InstallerLibrary15_170.InstallerLibraryResourceFile",Assembly.GetExecutingAssembly());

                 // The registry value is parsed as an integer culture identifier; a non-numeric
                 // value throws into the catch below.
                 m_CultureInfo   = new CultureInfo(Convert.ToInt32(RevitINI.RegistryInfo.GetParaFromTrussBuilderRegKey("InstallerLanguage")));

             }
            catch (Exception )
            {
                    MessageBox.Show(m_TrussResource.GetString("LoadResourceFailed", m_CultureInfo), m_productName);
                    return false;
            }

            try
            {
                // check the Revit is running.
              Process[] revitProc = System.Diagnostics.Process.GetProcessesByName("Revit");
              
              // A running host only produces a warning; initialization still continues.
              if (revitProc.Length > 0)
                  MessageBox.Show(m_TrussResource.GetString ("RuningRevit" , m_CultureInfo ), m_productName);

                // Must meet this line before any windows UI code execute.
              Application.EnableVisualStyles();
              // This throws if a window already exists in this process, which lands in the catch
              // and makes InitializeUI return false.
              Application.SetCompatibleTextRenderingDefault(false);
            }
            catch (Exception )
            {
                MessageBox.Show(m_TrussResource.GetString("ErrorMessage", m_CultureInfo), m_productName);
                return false;

            }

            return true;
        }


               /******************
         * Cleanup:
         ***********************
         * Clean the status of any extra modification of Revitini file and Registry
         * Param1 : bool uninstall - if in the uninstall mode, a removal message is shown.
         * */
        public void Cleanup(bool uninstall)
        {
            // The removal message comes from resources, not the registry, so it is unaffected by
            // the key deletion at the end.
            string statusMessage = m_productName + " " + m_TrussResource.GetString("RemoveMessage", m_CultureInfo);
            
            Hashtable installPathList = RevitINI.RegistryInfo.GetInstallPath(m_dependentProducts);

            List<ExtCommand> commands;
            

            ArrayList installedVersion = RevitINI.RegistryInfo.GetInstalledVersionName();


            for (int i = 0; i < installedVersion.Count; i++)
            {
                // A version is cleaned only if it is both installed and listed in the dependent
                // products' install paths.
                if (!installPathList.ContainsKey((string)installedVersion[i]))
                    continue;
                // The install path is joined to "Program\\" directly, so it must end with a
                // backslash.
                string installDirReviniFilePath = (string)installPathList[(string)installedVersion[i]] + "Program\\" + "Revit.ini";

                // Remove the addin in revit.ini
                // get this addinmanager.dll's path from regisitry
                string revitAddInManagerPath = RegistryInfo.GetParaFromTrussBuilderRegKey("InstallLocation") + "AddInManager.dll";

                
                // get all the product users' directory path on this machine.
                List<string> allFilesDir = RevitINI.RegistryInfo.GetVirtualPaths((string)installPathList[(string)installedVersion[i]]);



                 // delete all the commands in  config file.
      
                 // in the cache 
                try
                {
                    // A missing file is only reported here; processing still continues to the
                    // reader below.
                    if (!System.IO.File.Exists(m_configFilePath))
                        MessageBox.Show("can't find ConfigFile when remove Command", "debug");
                    // The cached pass removes each command from the install-folder ini and from
                    // every user's ini.
                    RevitIniFile configFile = new RevitIniFile(m_configFilePath, true);
                    commands = configFile.GetCommands();
                    if (commands.Count > 0)
                    {
                        for (int j = 0; j < commands.Count; j++)
                        {
                            ExtCommand command = commands[j];
                            RevitIniFile.RemoveCommand(installDirReviniFilePath, command.param[0], command.param[1], revitAddInManagerPath, true);
                            foreach (string reviniFile in allFilesDir)
                                RevitIniFile.RemoveCommand(reviniFile  + "Program\\" + "Revit.ini", command.param[0], command.param[1], revitAddInManagerPath, true);
                        }
                    }

                    // in the raw.
                    RevitIniFile item = new RevitIniFile(m_configFilePath, false);
                    commands = item.GetCommands();
                    if (commands.Count > 0)
                    {
                        for (int j = 0; j < commands.Count; j++)
                        {
                            ExtCommand command = commands[j];
                            RevitIniFile.RemoveCommand(installDirReviniFilePath, command.param[0], command.param[1], revitAddInManagerPath, false);
                        }
                    }

                   
                }
                catch (Exception e)
                {
                    // A failure for one version is only logged, and the loop moves on to the next
                    // version.
                    System.Diagnostics.Debug.WriteLine(e.ToString());
                }
               
            }


            RevitINI.RegistryInfo.DeleteTrussBuilderRegKey();
            // The message appears on uninstall only, and only if some host version is installed;
            // rollback passes false and stays silent.
            if( uninstall && 0 != installedVersion.Count )
                MessageBox.Show(statusMessage, m_productName);
            

        }


        /******************
         * Override:
         ***********************
         * Component.Install(IDictionary).
         * Notifies the installer that the application is being installed.
         * Parameters:
         * 
         * stateSaver - An IDictionary that can be used to save state.
         * */
      public override void Install(System.Collections.IDictionary stateSaver)
      {
              base.Install(stateSaver);
          try
          {
                  Hashtable productInstallPathList = RevitINI.RegistryInfo.GetInstallPath(m_dependentProducts);
                  // The dialog appears only when at least one dependent product has an install
                  // path. Otherwise the install is aborted by throwing InstallException, and the
                  // installer then rolls back.
                  if (0 != productInstallPathList.Count)
                  {
                      
                      
                      
                      // This must be set before the form is created so the form loads its
                      // resources in the installer language.
                      Thread.CurrentThread.CurrentUICulture = m_CultureInfo;
                      
                      m_InstallForm = new InstallForm();
                     

                      // Application.Run blocks until the form closes, so m_cancelled is read only
                      // after the dialog is gone.
                      Application.Run(m_InstallForm);

                      if (m_InstallForm.m_cancelled)
                      {
                          throw (new InstallException (m_TrussResource.GetString("InstallCancelled" , m_CultureInfo)));
                      }
                      

                  }
                  else
                  {
                      String noInstalledRevitMessage = m_TrussResource.GetString("NoInstalledRevit", m_CultureInfo);
                      // The resource text uses "#" as the placeholder for the product name.
                      MessageBox.Show(noInstalledRevitMessage.Replace("#", m_productName), m_productName);
                      throw (new InstallException(m_TrussResource.GetString("InstallCancelled", m_CultureInfo)));

                  }
          }
          catch (InstallException e)
          {
              // An InstallException passes through with its own message; any other exception is
              // replaced by the generic ErrorMessage.
              throw e;
          }
          catch (Exception)
          {
              throw (new InstallException (m_TrussResource.GetString("ErrorMessage" , m_CultureInfo )) );

          }
          finally
          {
            
              // The reference is cleared on every exit, so BeforeRollback1 only acts on a form
              // that is still showing.
              m_InstallForm = null;
          }
      }


       /******************
         * Override:
         ***********************
         * Component.Rollback(IDDictionary)
         * Performs any additional work necessary to undo the installation of an installer, when the installation 
         * of its parent installer has failed.
         * Parameters : 
         * stateSaver -An IDictionary that contains the state of the computer before rollback operations started.
         * */
      public override void Rollback(System.Collections.IDictionary stateSaver)
      {
          base.Rollback(stateSaver);
          try
          {
              // False suppresses the removal message during rollback.
              Cleanup(false);
          }
          catch (Exception )
          {
              throw new InstallException (m_TrussResource.GetString("ErrorMessage" , m_CultureInfo ) );

          }
      }



        /******************
         * Override:
         ***********************
         * Component.Uninstall(IDictionary)
         * Notifies the installer that the installation described by a specified saved-state 
         * IDictionary is being uninstalled. ( set registry & outside/revit's inifile)
         * Parameters : 
         * stateSaver -An IDictionary that contains the state of the computer before rollback operations started.
         * */
        public override void Uninstall(System.Collections.IDictionary stateSaver)
      {
          base.Uninstall(stateSaver);
          try
          {
              Cleanup(true);
          }
          catch (Exception)
          {
              throw new InstallException (m_TrussResource.GetString("ErrorMessage" , m_CultureInfo ));

          }
      }

        

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// This hides Component.Dispose() and only disposes the designer container; it is reached
        /// through Dispose(bool).
        /// </summary>
        private new void Dispose()
        {
            if (components != null)
            {
                components.Dispose();
            }
        }
           


            #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.BeforeRollback += new System.Configuration.Install.InstallEventHandler( BeforeRollback1 );
        }

        #endregion

        private void BeforeRollback1(object sender, InstallEventArgs e)
        {
            // if the form exist, roll back the form so that the message in form won't show up.
            if (m_InstallForm != null)
            {
                // Setting the flag before Close makes Install's check after Application.Run treat
                // this as a cancel.
                m_InstallForm.m_cancelled = true;
                m_InstallForm.Close();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {

                // The finally block ensures base cleanup runs even if disposing the container
                // throws.
                try
                {
                    Dispose();
                }
                finally
                {
                    // Faking .NET 2.0 Behaviour:
                    base.Dispose(true);
                }
            }
            else
            {
                // Faking .NET 2.0 Behaviour:
                base.Dispose(false);
            }

        }

    }

}
