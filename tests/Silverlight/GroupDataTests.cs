using System;
using Decisions.Silverlight.UI.Controls.DataGrid;
using TorveNor.Design.Report;
using Xunit;

namespace Tests.Silverlight
{
    public class GroupDataTests
    {
        [Fact]
        public void NumericGroupCountsUnconvertibleValuesInTheAverage()
        {
            var group = new GroupData(10);
            group.AggregateValue("x");
            group.AggregateValue(20);

            Assert.Equal(3, group.Count);
            Assert.Equal(30d, group.GetValue(CalculationType.Sum));
            Assert.Equal(10d, group.GetValue(CalculationType.Average));
        }

        [Fact]
        public void DateGroupIsSummedAsDatesNotNumbers()
        {
            var group = new GroupData(new DateTime(2020, 1, 3));
            group.AggregateValue(new DateTime(2020, 1, 1));

            Assert.Equal(new DateTime(2020, 1, 1), group.GetValue(CalculationType.Minimum));
            Assert.Equal(new DateTime(2020, 1, 3), group.GetValue(CalculationType.Maximum));
        }
    }
}
