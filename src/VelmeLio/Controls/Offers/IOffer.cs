/*
 * Extends IInstallItem with view and footer controls, a GAName, an install flag, and checks for
 * showing and installing.
 */
using System.Windows.Controls;
using VelmeLio.Entities;

namespace VelmeLio.Controls.Offers
{
    interface IOffer : IInstallItem
    {
        UserControl View { get; }
        UserControl Footer { get; }
        string GAName { get; }
        bool IsInstall { get; set; }

        bool NeedShow();
        bool NeedInstall();
    }
}
