using System;
using System.Collections.Generic;
using TalreVel.Brilato;

namespace TalreVel.Source
{
    /// <summary>
    /// What the main window hands to its category windows, and what a finished write reports back:
    /// who asked for it and which parameters were not written.
    /// </summary>
    class InterParameters : EventArgs
    {
        public MainManager MainManager;
        public object Params4WriteCaller;
        public List<BrilatoDevice.BrilatoDevice_WriteData> WriteParamsLeft;
    }
}
