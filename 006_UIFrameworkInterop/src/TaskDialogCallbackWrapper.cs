/*
 * Pairs a native task dialog pointer with its observer pointer; both are set once by the private
 * constructor and are readonly after.
 */
using Autodesk.Internal.Windows;
using System.Windows.Threading;

class TaskDialogCallbackWrapper
{
    unsafe private TaskDialogCallbackWrapper(AdWindowsTaskDialog* taskDialog, ATaskDialogObserver* pObserver)
    {
        m_pObserver = pObserver;
        m_pTaskDialog = taskDialog;
    }

    unsafe private readonly ATaskDialogObserver* m_pObserver;
    unsafe private readonly AdWindowsTaskDialog* m_pTaskDialog;
}
