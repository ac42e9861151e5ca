/*
 * Reports Mac screen and platform details. Its resolution pairs a fixed 96 DPI with the main
 * screen's backing scale factor.
 */
using AppKit;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using System;

namespace DYMO.Application.Mac
{
    [DYMOExport(typeof(IScreenResolutionFactory), true)]
    public class ScreenResolutionFactory : IScreenResolutionFactory
    {
        /// <summary>
        /// The field is static, so the first read of ScreenResolution fixes the value for every
        /// instance, and later display changes are not picked up.
        /// </summary>
        private static IResolution _resolution;
        public virtual IResolution ScreenResolution
        {
            get
            {
                if (_resolution == null)
                {
                    uint iDPI = (uint)GetDPI();

                    // For example, a 2x display yields Resolution(96, 2), which is logged once
                    // when built.
                    float fHDMultiplier = (float)NSScreen.MainScreen.BackingScaleFactor;
                    _resolution = new Resolution(iDPI, fHDMultiplier);
                    DYMOLog.Info(string.Format("SCREEN RESOLUTION dpi:{0} scale:{1}", iDPI, fHDMultiplier));
                }
                return _resolution;
            }
        }

        public string Info { get { return "hello world"; } }

        public string ModelName { get { return "Mac"; } }


        public float GetDPI()
        {
            return 96.0f;
        }

        public Version OSVersion
        {
            get
            {
                // Comes from the runtime's Environment.OSVersion rather than from AppKit.
                return System.Environment.OSVersion.Version;
            }
        }

        public string OSName
        {
            get
            {
                return "Mac";
            }
        }

        public ScreenResolutionFactory()
        {
        }
    }
}
