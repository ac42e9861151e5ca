using AppKit;
using DYMO.DCDesktop.Mac.CustomControls;
using Foundation;

namespace DYMO.DCDesktop.Mac.ViewControllers
{
    partial class SettingsViewController
    {
        [Outlet]
        CenteringClipView _centeringClipView { get; set; }

        [Outlet]
        NSButton _DoneButton { get; set; }

        [Outlet]
        DYMOListButton DataAnalyticsButton { get; set; }

        [Outlet]
        DYMOListButton DisplayButton { get; set; }

        [Outlet]
        DYMOButton DoneButton { get; set; }

        [Outlet]
        DYMOListButton LanguageButton { get; set; }

        [Outlet]
        DYMOListButton LockLabelButton { get; set; }

        [Outlet]
        DYMOListButton PrinterSettingsButton { get; set; }

        [Outlet]
        DYMOListButton RestoreFactoryButton { get; set; }

        [Outlet]
        DYMOListButton RulersAndGuidesButton { get; set; }

        [Outlet]
        DYMOButton SaveButton { get; set; }

        [Outlet]
        DYMOListButton UnitsOfMeasureButton { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (_centeringClipView != null)
            {
                _centeringClipView.Dispose();
                _centeringClipView = null;
            }

            if (_DoneButton != null)
            {
                _DoneButton.Dispose();
                _DoneButton = null;
            }

            if (DataAnalyticsButton != null)
            {
                DataAnalyticsButton.Dispose();
                DataAnalyticsButton = null;
            }

            if (DoneButton != null)
            {
                DoneButton.Dispose();
                DoneButton = null;
            }

            if (LanguageButton != null)
            {
                LanguageButton.Dispose();
                LanguageButton = null;
            }

            if (LockLabelButton != null)
            {
                LockLabelButton.Dispose();
                LockLabelButton = null;
            }

            if (PrinterSettingsButton != null)
            {
                PrinterSettingsButton.Dispose();
                PrinterSettingsButton = null;
            }

            if (RestoreFactoryButton != null)
            {
                RestoreFactoryButton.Dispose();
                RestoreFactoryButton = null;
            }

            if (RulersAndGuidesButton != null)
            {
                RulersAndGuidesButton.Dispose();
                RulersAndGuidesButton = null;
            }

            if (SaveButton != null)
            {
                SaveButton.Dispose();
                SaveButton = null;
            }

            if (UnitsOfMeasureButton != null)
            {
                UnitsOfMeasureButton.Dispose();
                UnitsOfMeasureButton = null;
            }

            if (DisplayButton != null)
            {
                DisplayButton.Dispose();
                DisplayButton = null;
            }
        }
    }
}
