/*
 * Holds a branch name and the flow ratio that becomes a sub-stream's split rate.
 */
using System;

namespace EnergyNet.ViewModel
{
    [Serializable]
    public class BranchViewModel
    {
        public string Name { get; set; }
        public double Flow_Ratios { get; set; }
    }
}
