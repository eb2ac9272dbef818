// Stand-in for types of the CAD host's UI libraries (not rebuilt): only what the UI interop part uses.
namespace Autodesk.Internal.Windows
{
    public interface ITaskDialogVerificationHandler
    {
        void SetData(string sDlgId, string sVerificationHandlerData, string sDlgContent);
    }
}

namespace UIFramework
{
    public class RevitRibbonControl
    {
    }
}
