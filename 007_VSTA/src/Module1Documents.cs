internal partial class Module1
{
    /// <summary>
    /// Whether the document's hookup holds any macro.
    /// </summary>
    internal static unsafe bool sp(MFCDoc* pMFCDoc)
    {
        VSTA.DocHookup hookup = VSTA.HookupMgr.GetInstance().GetHookupOfDocument(VSTA.NativeMethods.MFCDoc_getADocument(pMFCDoc));
        // Documents without a hookup report no macros.
        if (null == hookup)
            return false;
        // Refreshes the modules before counting, so the answer does not rest on the hookup's
        // earlier module list.
        hookup.UpdateModules();
        foreach (VSTA.Module module in hookup.Modules)
            if (module.MacroNames.Count > 0)
                return true;
        return false;
    }
}
