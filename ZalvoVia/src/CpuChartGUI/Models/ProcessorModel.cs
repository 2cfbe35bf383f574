/*
 * Holds two untyped data objects and three string values, with no logic of its own.
 */
using System;

namespace CpuChartGUI.Models
{
    public class ProcessorModel
    {
        public Object CpuData { get; set; }
        public Object GridData { get; set; }

        public String Min { get; set; }
        public String Max { get; set; }
        public String DisplayFormat { get; set; }
    }
}
