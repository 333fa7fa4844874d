/*
 * Carries the DMonitor display settings as text: mode, effect, time, which food info and pictures
 * to show, a text, and picture paths. The two List<string> members hold option lists that go with
 * the matching path fields. The constructor creates DMonitorFoodPicPathOption as an empty list and
 * sets every string to empty.
 */
using System.Collections.Generic;

namespace MELMEMEX.Model.viewModel
{
    public class DmonitorViewModel
    {
        public string DMonitorMode { get; set; }
        public string DMonitorSPEfect { get; set; }
        public string DMonitorTime { get; set; }
        public string DMonitorShowFoodInfo { get; set; }
        public string DMonitorShowFoodPic { get; set; }
        public string DMonitorText { get; set; }
        public string DMonitorPicPath { get; set; }
        public List<string> DMonitorPicPathOption { get; set; }
        public string DMonitorFoodPicPath { get; set; }
        public List<string> DMonitorFoodPicPathOption { get; set; }
        public string DMonitorShowMbQrCode { get; set; }

        public DmonitorViewModel()
        {
            DMonitorMode = string.Empty;
            DMonitorSPEfect = string.Empty;
            DMonitorTime = string.Empty;
            DMonitorShowFoodInfo = string.Empty;
            DMonitorShowFoodPic = string.Empty;
            DMonitorShowMbQrCode = string.Empty;
            DMonitorText = string.Empty;
            DMonitorPicPath = string.Empty;            
            DMonitorFoodPicPath = string.Empty;
            DMonitorFoodPicPathOption = new List<string>();
        }
    }
}
