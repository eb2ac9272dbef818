using System.Diagnostics;
using System.Text;
using System.Reflection;
using System.Resources;

namespace AddInManager
{
    public class ResManager
    {
        #region Static Members
        // Static method for extracting prompts from the StringRes class
        public static string GetString(string promptRes)
        {
            // The lookup uses the current UI culture's satellite resources and falls back to the
            // neutral resources.
            string promptString = s_stringRes.GetString(promptRes);
            // A missing key returns null; the assert catches this only in debug builds.
            Debug.Assert(null != promptString);

            return promptString;
        }

        // Static properties for accessing the Resx file
        public static ResourceManager StringRes
        {
            get
            {
                return s_stringRes;
            }
        }

        private static ResourceManager s_stringRes;

        // Static Constructor for Class
        static ResManager()
        {
            Assembly executingAssembly = Assembly.GetExecutingAssembly();

             // The base name must match the embedded resource name, namespace included, or every
             // lookup fails at run time.
             s_stringRes = new ResourceManager(
                "AddInManager.StringRes", executingAssembly);
        }
        #endregion
    }
}
