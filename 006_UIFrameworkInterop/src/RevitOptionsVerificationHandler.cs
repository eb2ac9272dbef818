/*
 * Task dialog verification handler that stores the option name given at construction; its virtual
 * SetData takes dialog id, handler data and content and does nothing with them.
 */
using System;
using Autodesk.Internal.Windows;

class RevitOptionsVerificationHandler : ITaskDialogVerificationHandler
{
    static protected String ProfileSection = "DNSM";

    protected String m_optionName;
    public RevitOptionsVerificationHandler(String optionName)
    {
        m_optionName = optionName;
    }
    public virtual void SetData(String sDlgId, String sVerificationHandlerData, String sDlgContent)
    {
    }
}
