/*
 * Static slot shared across the program holding one ribbon control; null until assigned.
 */
using UIFramework;

namespace UIFrameworkInterop
{
    class RibbonHolder
    {
        public static RevitRibbonControl m_ribbon = null;
    }
}
