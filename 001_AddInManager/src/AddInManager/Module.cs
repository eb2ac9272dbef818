/*
 * Declares kernel32's private-profile functions with ANSI marshalling, so settings can be read as
 * integers or strings and written key by key or a whole section at once.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace AddInManager
{
   /// <summary>
   /// Private-profile (ini file) functions of kernel32 that RevitIniFileOperator reads and writes
   /// the settings file with.
   /// </summary>
   public class Module
   {
      [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
      public static extern int GetPrivateProfileInt(string section, string key, int defaultValue, string fileName);

      /// <summary>
      /// Copies at most size characters, including the terminator, into returnedString, so its
      /// capacity must be at least size.
      /// </summary>
      [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
      public static extern int GetPrivateProfileString(string section, string key, string defaultValue, StringBuilder returnedString, int size, string fileName);

      [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
      public static extern bool WritePrivateProfileString(string section, string key, string value, string fileName);

      [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
      public static extern bool WritePrivateProfileSection(string section, string body, string fileName);
   }
}
