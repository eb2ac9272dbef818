using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using System.Threading;
using System.IO;
using Microsoft.VisualStudio.Tools.Applications.Runtime;

namespace VSTA
{
  /// <summary>
  ///   Abstract base class of app or doc host VSTA hookup. It's designed to used by 
  /// native c++ code.
  /// </summary>
  public abstract partial class Hookup : IDisposable
  {
    protected object m_hostObject;
    protected Dictionary<string, Module> m_dicModules;
    protected IServiceProvider m_serviceProvider;
    protected string m_hookupFolder;
    protected bool m_isEnabled;
    protected bool m_areModulesInitialized;
    unsafe protected VSTAHookupData* m_pVstaHookupData; // copy of data passed to VSTA
    static protected ITypeMapProvider SharedTypeMapProvider = new RevitVSTA.HostTypeMapProvider();

    /// <summary>
    /// return whether the interface is for app level hookup
    /// </summary>
    public abstract bool IsApp { [return: MarshalAs(UnmanagedType.U1)] get; }

    /// <summary>
    ///   Delete module and its containing macros from vsta macro project.
    /// </summary>
    ///
    /// <param name="moduleName"> module name. </param>
    ///
    /// <returns> return flag indicating whether the operation is successful. </returns>
    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool DeleteModule(string moduleName)
    {
      try
      {
        // An unknown name yields null, and reading ModuleFolder on it throws, so the catch makes
        // the result false.
        Module module = GetModule(moduleName);
        m_dicModules.Remove(moduleName);
        // The folder path is read before the module is disposed, because the module is not touched
        // after Dispose.
        string moduleFolder = module.ModuleFolder;
        module.Dispose();
        module = null;
        // DeleteDirectory swallows every failure, so true is returned even if the folder is still
        // on disk after ten tries.
        DeleteDirectory(moduleFolder, 10);
        return true;
      }
      catch(System.Exception)
      {
      }
      return false;
    }

    /// <summary>
    ///   Create a new module (Revit macro source file).
    /// </summary>
    ///
    /// <param name="moduleName"> module name. </param>
    /// <param name="isCSharp"> indicating whether the module is C# or Visual Basic. </param>
    /// <param name="moduleDesc"> module description. </param>
    ///
    /// <returns> return flag indicating whether the operation is successful. </returns>
    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool NewModule(string moduleName, [MarshalAs(UnmanagedType.U1)] bool isCSharp, string moduleDesc)
    {
      try
      {
        Module newModule = new Module(this, moduleName, isCSharp, moduleDesc);
        // Add throws on a duplicate key, so an existing name ends in false through the catch,
        // after the new Module has already been constructed.
        m_dicModules.Add(moduleName, newModule);
        return true;
      }
      catch(System.Exception)
      {
      }
      return false;
    }

    /// <summary>
    ///   Inquire the visual studio to open a module for editing.
    /// </summary>
    ///
    /// <param name="moduleName"> module name. </param>
    ///
    /// <returns> return flag indicating whether the operation is successful. </returns>
    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool EditModule(string moduleName)
    {
      try
      {
        Module module = GetModule(moduleName);
        return (null != module) && module.EditModule();
      }
      catch(System.Exception)
      {
      }
      return false;
    }

    /// <summary>
    ///    Set module properties (module desc).
    /// </summary>
    ///
    /// <param name="oldModuleName"> module name. </param>
    /// <param name="newModuleDesc"> new module description. </param>
    ///
    /// <returns>
    ///   return flag indicating whether the operation is successful.
    /// </returns>
    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool SetModuleProperties(string oldModuleName, string newModuleDesc)
    {
      try
      {
        Module module = GetModule(oldModuleName);
        return (null != module) && module.SetModuleProperties(newModuleDesc);
      }
      catch(System.Exception)
      {
      }
      return false;
    }

    /// <summary>
    ///   Inquire the visual studio to open a macro for editing. 
    /// New macro if the specified macro doesn't exist.
    /// </summary>
    ///
    /// <param name="moduleName"> module name. </param>
    /// <param name="macroName"> macro name. </param>
    ///
    /// <returns> return flag indicating whether the operation is successful. </returns>
    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool EditMacro(string moduleName, string macroName)
    {
      try
      {
        Module module = GetModule(moduleName);
        return (null != module) && module.EditMacro(macroName);
      }
      catch(System.Exception)
      {
      }
      return false;
    }

    /// <summary>
    /// New macro in the specified module.
    /// </summary>
    ///
    /// <param name="moduleName"> module name. </param>
    /// <param name="macroName"> macro name. </param>
    /// <param name="macroDesc"> macro description. </param>
    ///
    /// <returns> return flag indicating whether the operation is successful. </returns>
    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool NewMacro(string moduleName, string macroName, string macroDesc)
    {
      try
      {
        Module module = GetModule(moduleName);
        return (null != module) && module.NewMacro(macroName, macroDesc);
      }
      catch(System.Exception)
      {
      }
      return false;
    }

    /// <summary>
    /// Delete a macro.
    /// </summary>
    ///
    /// <param name="moduleName"> module name. </param>
    /// <param name="macroName"> macro name. </param>
    ///
    /// <returns> return flag indicating whether the operation is successful. </returns>
    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool DeleteMacro(string moduleName, string macroName)
    {
      try
      {
        Module module = GetModule(moduleName);
        return (null != module) && module.DeleteMacro(macroName);
      }
      catch(System.Exception)
      {
      }
      return false;
    }

    /// <summary>
    /// Set macro properties (description).
    /// </summary>
    ///
    /// <param name="moduleName"> module name. </param>
    /// <param name="oldMacroName"> macro name. </param>
    /// <param name="newMacroDesc"> new macro description. </param>
    ///
    /// <returns>
    ///   return flag indicating whether the operation is successful.
    /// </returns>
    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool SetMacroProperties(string moduleName, string oldMacroName, string newMacroDesc)
    {
      try
      {
        Module module = GetModule(moduleName);
        return (null != module) && module.SetMacroProperties(oldMacroName, newMacroDesc);
      }
      catch(System.Exception)
      {
      }
      return false;
    }

    /// <summary>
    /// Return current moudle/macro data.
    /// </summary>
    ///
    /// <returns>
    /// This is for the caller to pass module names and macro names to native code.
    /// </returns>
    public unsafe VSTAHookupData* GetHookupData()
    {
      // The data is refreshed first, so native code reads the current module and macro names
      // through the returned pointer.
      UpdateHookupData();
      return m_pVstaHookupData;
    }

    /// <summary>
    /// Always returns true; the result is reported only through the status. Checks run in order
    /// (path length, identifier, duplicate), and the first failure is the one reported.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    unsafe public bool CheckUserInputForModuleName(string inputModuleName, [MarshalAs(UnmanagedType.U1)] bool isCSharp, UserInputStatus* userInputStatus)
    {
      int fileLength = inputModuleName.Length;
      // The name length counts four times, plus a fixed 91, against the 260-character path limit.
      // With a 100-character hookup folder, a 17-character name gives 100 + 68 + 91 = 259 and
      // passes, while 18 characters gives 263 and is rejected.
      if (m_hookupFolder.Length + fileLength * 4 + 91 > 260) // hard code extension and illision 
      {
        *(UserInputStatusInt*)userInputStatus = UserInputStatusInt.FILENAMETOOLONG;
        return true;
      }
      if (!Module1.IsValidCodeIdentifier(inputModuleName, isCSharp))
      {
        *(UserInputStatusInt*)userInputStatus = UserInputStatusInt.INVALIDIDENTIFIER;
        return true;
      }
      foreach(string moduleName in m_dicModules.Keys)
      {
        // Duplicates are matched ignoring case, so "Walls" is refused when "walls" exists. The
        // dictionary itself is keyed case-sensitively, so this check is what stops names that
        // differ only in case.
        if(0 == String.Compare(moduleName, inputModuleName, StringComparison.OrdinalIgnoreCase))
        {
          *(UserInputStatusInt*)userInputStatus = UserInputStatusInt.MODULENAMEEXISTED;
          return true;
        }
      }
      *(UserInputStatusInt*)userInputStatus = UserInputStatusInt.NOERROR;
      return true;
    }    
        
    /// <summary>
    /// Returns false only when the module is not found, and the status is then left unwritten.
    /// Otherwise it returns true with the status set.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    unsafe public bool CheckUserInputForMacroName(string moduleName, string inputMacroName, UserInputStatus* userInputStatus)
    {
      Module module = null;
      m_dicModules.TryGetValue(moduleName, out module);
      if( null != module )
      {
        if(!Module1.IsValidCodeIdentifier(inputMacroName, module.IsCSharp))
        {
          *(UserInputStatusInt*)userInputStatus = UserInputStatusInt.INVALIDIDENTIFIER;
          return true;
        }
        if(module.IsMacroNameExisted(inputMacroName))
        {
          *(UserInputStatusInt*)userInputStatus = UserInputStatusInt.MACRONAMEEXISTED;
          return true;
        }
        *(UserInputStatusInt*)userInputStatus = UserInputStatusInt.NOERROR;
        return true;
      }          
      return false;
    }

    abstract internal void InitializeModules();

    /// <summary>
    /// This is called when IDE is opened.
    /// </summary>
    virtual public void UpdateModules()
    {
      // Modules are initialized only while the flag is false; later calls do nothing here.
      if( !m_areModulesInitialized )
        InitializeModules();
    }

    /// <summary>
    /// Indicate modified flag.
    /// This is called when VSA is being closed, to inform us change is happening.
    /// </summary>
    virtual public void SetModifiedFlag()
    {
    }
    
    /// <summary>
    /// This is called when vsa environment is opened.
    /// </summary>
    virtual public void updateModulesWithIDEOpened()
    {
    }

    public object HostObject
    {
      get{ return m_hostObject; }
    }

    public IServiceProvider ServiceProvider
    {
      get{ return m_serviceProvider; }
    }

    public string HookupFolder
    { 
      get{ return m_hookupFolder; }
    }

    public bool IsEnabled 
    { 
      [return: MarshalAs(UnmanagedType.U1)]
      get{ return m_isEnabled; }
    }

    public bool IsApplicationOrAcitveDoc
    { 
      [return: MarshalAs(UnmanagedType.U1)]
      get{ return IsApp ? true : (this == HookupMgr.GetInstance().GetHookupOfActiveDocument()); }
    }

    public bool AreModulesInitialized
    { 
      [return: MarshalAs(UnmanagedType.U1)]
      get{ return m_areModulesInitialized; }
    }

    /// <summary>
    /// Returns null rather than throwing for an unknown name. Callers test for null before use.
    /// </summary>
    internal Module GetModule(string moduleName)
    {
      Module module = null;
      m_dicModules.TryGetValue(moduleName, out module);
      return module;
    }

    /// <summary>
    /// Runs only once per hookup. The host item provider wraps this hookup's host object, while the
    /// type map provider is one static instance shared by every hookup.
    /// </summary>
    protected void InitializeServiceProvider()
    {
      if (null == m_serviceProvider)
      {
        IHostItemProvider hip = new HostItemProvider(m_hostObject);
        ServiceContainer serviceContainer = new ServiceContainer();
        serviceContainer.AddService(typeof(IHostItemProvider), hip);
        serviceContainer.AddService(typeof(ITypeMapProvider), SharedTypeMapProvider);
        m_serviceProvider = serviceContainer;
      }
    }
    unsafe virtual protected void UpdateHookupData()
    {
      // Rebuilt from the current modules: { count, modules } with each module
      // { name, macro count, macro names }, all strings UTF-16.
      Dispose_Unmanaged();
      IntPtr data = Allocate(16);
      IntPtr modules = Allocate(Math.Max(1, m_dicModules.Count) * 24);
      Marshal.WriteInt64(data, m_dicModules.Count);
      Marshal.WriteIntPtr(data, 8, modules);
      int index = 0;
      foreach (Module module in m_dicModules.Values)
      {
        List<string> macros = module.MacroNames;
        IntPtr names = Allocate(Math.Max(1, macros.Count) * IntPtr.Size);
        for (int i = 0; i < macros.Count; i++)
          Marshal.WriteIntPtr(names, i * IntPtr.Size, AllocateString(macros[i]));
        IntPtr entry = modules + index++ * 24;
        Marshal.WriteIntPtr(entry, AllocateString(module.ModuleName));
        Marshal.WriteInt64(entry, 8, macros.Count);
        Marshal.WriteIntPtr(entry, 16, names);
      }
      m_pVstaHookupData = (VSTAHookupData*)data;
    }

    /// <summary>
    ///   Delete a file repeatedly a number of repeatTimes.
    /// </summary>
    ///
    /// <param name="file"> file name. </param>
    /// <param name="repeatTimes"> repeat canceling. </param>
    static public void DeleteFile(string file, int repeatTimes)
    {
      for (int i = 0; i < repeatTimes; i++)
      {
        try
        {
          File.Delete(file);
          break;
        }
        catch(Exception)
        {
          Thread.Sleep(300);
        }
      }
    }

    /// <summary>
    ///   Delete a director repeatedly and recursively a number of repeatTimes.
    /// </summary>
    ///
    /// <param name="dir"> dir name. </param>
    /// <param name="repeatTimes"> repeat canceling. </param>
    static public void DeleteDirectory(string dir, int repeatTimes)
    {
      for (int i = 0; i < repeatTimes; i++)
      {
        try
        {
          Directory.Delete(dir, true);
          break;
        }
        catch(Exception)
        {
          Thread.Sleep(300);
        }
      }
    }

    /// <summary>
    /// True releases the managed resources as well; the unmanaged ones are released on both paths.
    /// </summary>
    virtual protected void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
    {
      if (disposing)
      {
        Dispose_Managed();
      }
      Dispose_Unmanaged();
    }

    public void Dispose()
    {
      Dispose(true);
      // The finalizer is suppressed only after both paths have run.
      GC.SuppressFinalize(this);
    }
  }
}
