/*
 * A minimal external command that only sets its message and reports success, and an empty external
 * application, for tests to load.
 */
using Autodesk.Revit;

namespace SamplePlugin
{
    public class SampleCommand : IExternalCommand
    {
        public IExternalCommand.Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            message = "sample command ran";
            return IExternalCommand.Result.Succeeded;
        }
    }

    public class SampleApplication : IExternalApplication
    {
    }
}
