// Stand-in for MVVMC's LeavingPageEventArgs: tells the page being left where navigation goes.
using System;

namespace MVVMC
{
    public class LeavingPageEventArgs : EventArgs
    {
        public LeavingPageEventArgs(string pageName)
        {
            PageName = pageName;
        }

        public string PageName { get; private set; }
    }
}
