using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace VSTA
{
  public abstract partial class Hookup
  {
    private List<IntPtr> m_hookupDataMemory = new List<IntPtr>(); // native blocks behind m_pVstaHookupData

    /// <summary>
    /// A hookup over the module folders under hookupFolder, handing hostObject to the macros.
    /// </summary>
    protected Hookup(object hostObject, string hookupFolder)
    {
      m_hostObject = hostObject;
      m_hookupFolder = hookupFolder;
      m_dicModules = new Dictionary<string, Module>();
      m_isEnabled = true;
      InitializeServiceProvider();
    }

    /// <summary>
    /// The hookup's modules, for the host's lists and the native data.
    /// </summary>
    public ICollection<Module> Modules
    {
      get { return m_dicModules.Values; }
    }

    private void Dispose_Managed()
    {
      m_dicModules.Clear();
    }

    private unsafe void Dispose_Unmanaged()
    {
      foreach (IntPtr block in m_hookupDataMemory)
        Marshal.FreeHGlobal(block);
      m_hookupDataMemory.Clear();
      m_pVstaHookupData = null;
    }

    private IntPtr Allocate(int size)
    {
      IntPtr block = Marshal.AllocHGlobal(size);
      m_hookupDataMemory.Add(block);
      return block;
    }

    private IntPtr AllocateString(string text)
    {
      IntPtr block = Marshal.StringToHGlobalUni(text);
      m_hookupDataMemory.Add(block);
      return block;
    }
  }
}
