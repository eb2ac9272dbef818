// Stand-in for the CAD host's API assembly (the host is not rebuilt): the entry-point interfaces
// a plug-in implements, the command data the host hands over, and the application and document
// objects that the macro hookups hand out.
namespace Autodesk.Revit
{
    public interface IExternalCommand
    {
        IExternalCommand.Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);

        public enum Result
        {
            Failed = -1,
            Succeeded = 0,
            Cancelled = 1,
        }
    }

    public interface IExternalApplication
    {
    }

    public class Application
    {
    }

    public class Document
    {
        public Document(string title) { Title = title; }
        public string Title { get; private set; }
    }

    public class ExternalCommandData
    {
        public ExternalCommandData(Application application) { Application = application; }
        public Application Application { get; private set; }
    }

    public class ElementSet
    {
    }
}
