using System;
using System.Text; // for StringBuilder
using System.Collections.Generic; // for List<>
using System.IO; // for file reading and writing
using System.Reflection; // for class
using System.Runtime.InteropServices;
using System.Windows.Forms; // for Application

namespace AddInManager
{
   /// <summary>
   /// Revit ini file operator
   /// </summary>
   public class RevitIniFileOperator : FileOperator
   {
      /// <summary>
      /// This is built from the directory of the running executable, so it points at the host
      /// application's folder.
      /// </summary>
      protected String m_revitIniFile; // location of the Revit init file.
      protected List<String> m_cmdFilePathList; // List of assembly paths for external tools
      protected List<String> m_appFilePathList; // List of assembly paths for external applications
      protected String m_addInManagerPath; // command assembly path for AddInManager tool

      private CommandClassNode m_addInManagerCommandNode; // command for AddInManager tool
      private ExternalCommands m_currentExtCommands;
      private ExternalApplications m_currentExtApplications;
      private static int m_maxCount = 100;
      private const int InitBufferSize = 1024; // characters read for one value of the ini file

      public RevitIniFileOperator(DataManager dataManager)
         : base(dataManager)
      {
         m_revitIniFile = GetRevitIniFilePath();
         m_cmdFilePathList = new List<string>();
         m_appFilePathList = new List<string>();
         // This is compared with each command's assembly path to recognize the manager's own
         // entry.
         m_addInManagerPath = Assembly.GetExecutingAssembly().Location;

         // Read runs before the fallback below, so an entry found in the file takes priority over
         // the built-in default.
         Read();

         // In order to not let user change AddInManager tool setting
         // we do no display manager command options.
         if (null == m_addInManagerCommandNode)
         {
            // This default is used when the file has no entry for the manager, so saving always
            // writes a manager command at index 1.
            m_addInManagerCommandNode = new CommandClassNode(true);
            m_addInManagerCommandNode.MenuItemName = ResManager.GetString("ID_ADD_IN_MANAGER_NAME");
            m_addInManagerCommandNode.Description = ResManager.GetString("ID_DEFAULT_DESCRIPTION");
            m_addInManagerCommandNode.ClassName = "AddInManager.CAddInManager";
         }
      }

      #region public functions

      /// <summary>
      /// Read external commands and applicaitons setting from Revit.ini file
      /// </summary>
      public override void Read()
      {
         try
         {
            if (File.Exists(m_revitIniFile))
            {
               ReadExternalCommands();

               ReadExternalApplications();
            }
            else
            {
               // A missing file is reported through a message box instead of being thrown to the
               // caller, so the lists stay empty.
               throw new System.IO.FileNotFoundException(ResManager.GetString("ID_EXCEPTION_INI_NO_EXIT"));
            }
         }
         catch (System.IO.FileNotFoundException e)
         {
            MessageBox.Show(e.Message);
         }
      }

      /// <summary>
      /// Save external commands list setting and external applications list setting to Revit.ini file
      /// </summary>
      public override void Save()
      {
         try
         {
            if (File.Exists(m_revitIniFile))
            {
               WriteExternalCommands();
               WriteExternalApplications();
            }
            else
            {
               // When the file is missing, nothing is written.
               throw new System.IO.FileNotFoundException(ResManager.GetString("ID_EXCEPTION_INI_NO_EXIT"));
            }
         }
         catch (System.IO.FileNotFoundException e)
         {
            MessageBox.Show(e.Message);
         }
      }
      #endregion

      #region private functions

      /// <summary>
      /// Get the Revit.ini file path
      /// </summary>
      private string GetRevitIniFilePath()
      {
         string revitIniFilePath="";

         // Get the folder path of the Revit's executable file path
         string revitFilePath = Application.ExecutablePath;
         string revitFolderPath = Path.GetDirectoryName(revitFilePath);

         revitIniFilePath = revitFolderPath + "\\Revit.ini";

         return revitIniFilePath;
      }

      /// <summary>
      /// Read all external commands, including external tools and AddInManager tool, from Revit.ini file
      /// </summary>
      private void ReadExternalCommands()
      {
         // ECCount caps how many valid entries are read, but up to m_maxCount indices are probed,
         // so gaps left by invalid or missing entries are skipped rather than ending the scan. A
         // count of 0 still reads index 0 before the check stops the loop.
         int totalExternalCommandCount = Module.GetPrivateProfileInt("ExternalCommands", "ECCount", 0, m_revitIniFile);
         int externalCommandCount = 0;

         for (int i = 0; i < m_maxCount; i++)
         {
            if (ReadExternalCommandNode(i))
            {
               ++externalCommandCount;
            }

            // The AddInManager entry counts toward this total even though it is kept out of the
            // data manager, because it matches the count written by WriteExternalCommands.
            if (externalCommandCount >= totalExternalCommandCount)
            {
               break;
            }
         }
      }

      /// <summary>
      /// Read all external applcation command information
      /// </summary>
      private void ReadExternalApplications()
      {
         // A zero count skips reading entirely, so entries present without EACount are ignored.
         int appCount = Module.GetPrivateProfileInt("ExternalApplications", "EACount", 0, m_revitIniFile);

         if (appCount == 0)
         {
            return;
         }

         // At most m_maxCount indices are probed even if EACount promises more entries.
         for (int i = 0; i < m_maxCount; i++)
         {
            ReadExternalApplicationNode(i);

            // Progress is measured by the data manager's application class count rather than by
            // successful reads, so classes already held by the data manager before this call
            // shorten the scan.
            if (m_dataManager.ApplicationClassCount >= appCount)
            {
               break;
            }
         }
      }

      /// <summary>
      /// Read a specific external command node from Revit.ini file
      /// </summary>
      private bool ReadExternalCommandNode(int nodeNumber)
      {
         // read command name,class name, assembly path and description from Revit.ini file.
         string strMenuItemName = null;
         string strClassName = null;
         string strAssemblyPath = null;
         string strDescription = null;

         // One buffer is reused for all four keys; each read overwrites it, and a missing key
         // yields the empty default.
         StringBuilder strbTemp = new StringBuilder(InitBufferSize);

         Module.GetPrivateProfileString(
              "ExternalCommands", "ECName" + nodeNumber.ToString(), "", strbTemp, InitBufferSize, m_revitIniFile);
         strMenuItemName = strbTemp.ToString();

         Module.GetPrivateProfileString(
                     "ExternalCommands", "ECClassName" + nodeNumber.ToString(), "", strbTemp, InitBufferSize, m_revitIniFile);
         strClassName = strbTemp.ToString();

         Module.GetPrivateProfileString(
                     "ExternalCommands", "ECAssembly" + nodeNumber.ToString(), "", strbTemp, InitBufferSize, m_revitIniFile);
         strAssemblyPath = strbTemp.ToString();

         Module.GetPrivateProfileString(
             "ExternalCommands", "ECDescription" + nodeNumber.ToString(), "", strbTemp, InitBufferSize, m_revitIniFile);
         strDescription = strbTemp.ToString();

         // Check whether the external command is valid
         if (false == String.IsNullOrEmpty(strClassName) && false == String.IsNullOrEmpty(strAssemblyPath))
         {
            // build command node
            CommandClassNode commandNode = new CommandClassNode(true);
            commandNode.MenuItemName = strMenuItemName;
            commandNode.Description = strDescription;
            commandNode.ClassName = strClassName;

            // Blank names are filled with the localized default description text, not a separate
            // default name.
            if (string.IsNullOrEmpty(commandNode.MenuItemName))
            {
               commandNode.MenuItemName = ResManager.GetString("ID_DEFAULT_DESCRIPTION");
            }

            if (string.IsNullOrEmpty(commandNode.Description))
            {
               commandNode.Description = ResManager.GetString("ID_DEFAULT_DESCRIPTION");
            }

            // check if this external command is AddInManager command
            // we do not need to load AddInManager command into the data.
            if (DataManager.SameFile(strAssemblyPath, m_addInManagerPath))
            {
               m_addInManagerCommandNode = commandNode;
            }
            else
            {
               // check if the assembly path has been added into the command list already.
               if (m_cmdFilePathList.Contains(strAssemblyPath))
                  // List includes the file path, so update index number
               {
                  // The path list and the data manager are expected to agree; if the lookup
                  // returns null, the command is dropped but still counted as read.
                  m_currentExtCommands = m_dataManager.GetExternalCommands(strAssemblyPath);
                  if (null != m_currentExtCommands)
                  {
                     m_currentExtCommands.ClassNodeList.Add(commandNode);
                  }
               }
               else // then add new assembly path and corresponding external command
               {
                  // add new assembly path in the list
                  m_cmdFilePathList.Add(strAssemblyPath);

                  // add new command
                  m_currentExtCommands = new ExternalCommands(strAssemblyPath);
                  m_currentExtCommands.ClassNodeList.Add(commandNode);
                  m_dataManager.AddExternalCommands(m_currentExtCommands);
               }
            }

            return (true);
         }
         else
         {
            return (false);
         }
      }

      /// <summary>
      /// Read a specific external application command node from Revit.ini file
      /// </summary>
      private bool ReadExternalApplicationNode(int nodeNumber)
      {
         // read command name,class name and assembly path from Revit.ini file
         string strClassName = null;
         string strAssemblyPath = null;

         // The class name and assembly path share this buffer, so each value is copied to a string
         // before the next read.
         StringBuilder strbTemp = new StringBuilder(InitBufferSize);

         Module.GetPrivateProfileString(
             "ExternalApplications", "EAClassName" + nodeNumber.ToString(), "", strbTemp, InitBufferSize, m_revitIniFile);
         strClassName = strbTemp.ToString();

         Module.GetPrivateProfileString(
                     "ExternalApplications", "EAAssembly" + nodeNumber.ToString(), "", strbTemp, InitBufferSize, m_revitIniFile);
         strAssemblyPath = strbTemp.ToString();

         // Check whether the external command is valid
         if (false == String.IsNullOrEmpty(strClassName) && false == String.IsNullOrEmpty(strAssemblyPath))
         {
            // build command node
            ClassNode dllNode = new ClassNode(strClassName, true);

            // check if the assembly path has been added into the command list already.
            if (m_appFilePathList.Contains(strAssemblyPath))
               // List includes the file path, so update index directly
            {
               m_currentExtApplications = m_dataManager.GetExternalApplications(strAssemblyPath);
               if (null != m_currentExtApplications)
               {
                  m_currentExtApplications.ClassNodeList.Add(dllNode);
               }
            }
            else // then add new assembly path and corresponding external dll
            {
               // add new assembly path in the list
               m_appFilePathList.Add(strAssemblyPath);

               // add new applications 
               m_currentExtApplications = new ExternalApplications(strAssemblyPath);
               m_currentExtApplications.ClassNodeList.Add(dllNode);
               m_dataManager.AddExternalApplications(m_currentExtApplications);
            }

            return (true);
         }
         else
         {
            return (false);
         }
      }

      /// <summary>
      /// Write all external commands information into Revit.ini file, 
      /// including external tools and AddInManager tool
      /// </summary>
      private void WriteExternalCommands()
      {
         // clear ExternalCommands section first
         Module.WritePrivateProfileSection("ExternalCommands", null, m_revitIniFile);

         // write external command amount
         Module.WritePrivateProfileString("ExternalCommands", "ECCount", System.Convert.ToString(m_maxCount), m_revitIniFile);

         // Write AddInManager Command
         WriteExternalCommandNode(m_addInManagerPath, m_addInManagerCommandNode, 1);

         // Tools are numbered from 2 and the counter points at the next free slot, so the final
         // count is one less; for example, three written tools leave the counter at 5 and write
         // ECCount=4 including the manager.
         int externalCommandCount = 2; // Reserve number 1 for AddInManager tool

         // write all the external tools' informtion
         foreach (ExternalCommands externalTools in m_dataManager.ExternalCommandsList)
         {
            foreach (ClassNode classNode in externalTools.ClassNodeList)
            {
               CommandClassNode commandNode = classNode as CommandClassNode;
               // Only command class nodes are written in this section; other node types are
               // skipped.
               if (null == commandNode)
               {
                  continue;
               }

               // Nodes not marked to save leave no gap, because the number advances only after a
               // successful write.
               bool isOutput = WriteExternalCommandNode(externalTools.FilePath, commandNode, externalCommandCount);
               if (true == isOutput)
               {
                  ++externalCommandCount;
               }
            }

            // The limit is checked only between assemblies, so one assembly with many commands can
            // push the numbering past m_maxCount.
            if (externalCommandCount >= m_maxCount)
            {
               break;
            }
         }

         // write the final external command amount
         Module.WritePrivateProfileString("ExternalCommands", "ECCount", System.Convert.ToString(externalCommandCount - 1), m_revitIniFile);

      }

      /// <summary>
      /// Write all external application commands information into Revit.ini file
      /// </summary>
      private void WriteExternalApplications()
      {
         // With no application classes, the section is only cleared and no EACount is written; the
         // read side treats a missing EACount as zero.
         if (m_dataManager.ApplicationClassCount > 0)
         {
            // clear ExternalApplications section first
            Module.WritePrivateProfileSection("ExternalApplications", null, m_revitIniFile);

            // write external command amount
            Module.WritePrivateProfileString("ExternalApplications", "EACount", System.Convert.ToString(m_maxCount), m_revitIniFile);

            // Applications are numbered from 1, so the final count is the counter minus one; for
            // example, two written applications give EACount=2.
            int applicationCount = 1; // Reserve number 0 for other changes

            // write all the external tools' informtion
            foreach (ExternalApplications externalApp in m_dataManager.ExternalApplicationsList)
            {
               foreach (ClassNode node in externalApp.ClassNodeList)
               {
                  if (null == node)
                  {
                     continue;
                  }

                  if (WriteExternalApplicationNode(externalApp.FilePath, node, applicationCount))
                  {
                     ++applicationCount;
                  }
               }

               // As with commands, the cap is checked per assembly, not per class.
               if (applicationCount >= m_maxCount)
               {
                  break;
               }
            }

            // write the final external command amount
            Module.WritePrivateProfileString("ExternalApplications", "EACount", System.Convert.ToString(applicationCount - 1), m_revitIniFile);

         }
         else
         {
            // clear ExternalApplications section first
            Module.WritePrivateProfileSection("ExternalApplications", null, m_revitIniFile);
            return;
         }
      }

      /// <summary>
      /// write the specific external tool command information into Revit.ini file
      /// </summary>
      private bool WriteExternalCommandNode(string assemblyPath, CommandClassNode commandNode, int number)
      {
         // Nodes with IsSave false return false so the caller keeps the index free for the next
         // saved node.
         if ((null != commandNode) && (true == commandNode.IsSave))
         {
            string menuItemName = commandNode.MenuItemName;
            if (string.IsNullOrEmpty(menuItemName))
            {
               // A fixed English fallback is written here, unlike the localized default used when
               // reading.
               menuItemName = "External Tool";
            }
            Module.WritePrivateProfileString("ExternalCommands", "ECName" + number.ToString(), menuItemName, m_revitIniFile);

            Module.WritePrivateProfileString("ExternalCommands", "ECClassName" + number.ToString(), commandNode.ClassName, m_revitIniFile);

            Module.WritePrivateProfileString("ExternalCommands", "ECAssembly" + number.ToString(), assemblyPath, m_revitIniFile);

            string description = commandNode.Description;
            if (string.IsNullOrEmpty(description))
            {
               description = "External Tool";
            }
            Module.WritePrivateProfileString("ExternalCommands", "ECDescription" + number.ToString(), description, m_revitIniFile);

            return (true);
         }
         else
         {
            return (false);
         }
      }

      /// <summary>
      /// write the specific external application command information into Revit.ini file
      /// </summary>
      private bool WriteExternalApplicationNode(string assemblyPath, ClassNode applicationNode, int number)
      {
         // Only nodes marked to save are written, and the result tells the caller whether to
         // advance the index.
         if ((null != applicationNode) && (true == applicationNode.IsSave))
         {
            Module.WritePrivateProfileString("ExternalApplications", "EAClassName" + number.ToString(), applicationNode.ClassName, m_revitIniFile);

            Module.WritePrivateProfileString("ExternalApplications", "EAAssembly" + number.ToString(), assemblyPath, m_revitIniFile);

            return (true);
         }
         else
         {
            return (false);
         }

      }

      #endregion
   }
}
