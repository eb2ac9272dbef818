// Runner standing in for the CAD host: builds the command data, calls the add-in manager's
// external command as the host does, and prints the result and message. The host's settings file
// is Revit.ini beside this executable.
using System;
using Autodesk.Revit;

namespace RevitHost
{
    class Program
    {
        [STAThread]
        static void Main()
        {
            string message = "";
            IExternalCommand command = new AddInManager.CAddInManager();
            IExternalCommand.Result result = command.Execute(new ExternalCommandData(new Application()), ref message, new ElementSet());
            Console.WriteLine("result: " + result + ", message: " + message);
        }
    }
}
