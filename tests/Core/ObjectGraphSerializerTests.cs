/*
 * Round-trips an object graph through ObjectGraphSerializer with TabsLike. Its marked properties
 * are written by attribute, and its pages are written through its own Save and Read. The tests
 * check that values, shared references and both read hooks survive. They also check that reading a
 * graph of a different type leaves the defaults.
 */
using System.Linq;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using Welnotec.Designers.Forms.Containers;
using Xunit;

namespace Tests.Core
{
    public class ObjectGraphSerializerTests
    {
        // Shaped like the parts' containers: [WritableValue] members plus children written by IWritable.Save
        // under "child_N__type"/"child_N__body", read back in IWritable.Read, with the read hooks.
        [Writable]
        public class TabsLike : IWritable, IBeforeRead, IReadComplete
        {
            [WritableValue] public double Percent { get; set; }
            [WritableValue] public DataDescription Output { get; set; }
            [WritableValue] public System.Collections.Generic.Dictionary<string, string> Tags { get; set; }
            /// <summary>
            /// Not marked as a writable value, so pages are written only through Save and read back
            /// only through Read.
            /// </summary>
            public TabPageInformation[] Pages = new TabPageInformation[0];
            /// <summary>
            /// BeforeRead adds 1 and ReadComplete adds 10, so a total of 11 means each hook ran
            /// exactly once.
            /// </summary>
            public int Hooks;

            public void Save(WriteStream stream)
            {
                stream.Add("children_count", Pages.Length);
                for (int i = 0; i < Pages.Length; i++)
                {
                    // The type name is saved next to each body so Read can request the exact type;
                    // each index gets its own pair of entries.
                    stream.Add("child_" + i + "__type", Pages[i].GetType().AssemblyQualifiedName);
                    stream.Add("child_" + i + "__body", Pages[i]);
                }
            }

            public void Read(ReadStream stream)
            {
                // The count decides how many pairs are read. When the entry is missing it reads as
                // 0 and Pages ends up empty.
                int count = stream.GetValue<int>("children_count");
                Pages = Enumerable.Range(0, count)
                    .Select(i => (TabPageInformation)stream.GetValue("child_" + i + "__body", System.Type.GetType(stream.GetValue<string>("child_" + i + "__type"))))
                    .ToArray();
            }

            public void BeforeRead() { Hooks += 1; }
            public void ReadComplete() { Hooks += 10; }
        }

        [Fact]
        public void AWritableGraphRoundTripsWithItsValues()
        {
            // The same page object sits at positions 0 and 2, so the read must keep one instance
            // for both rather than two copies.
            TabPageInformation shared = new TabPageInformation { Header = "Details" };
            TabsLike tabs = new TabsLike
            {
                Percent = double.NaN,
                Output = new DataDescription(typeof(int), "Count", true, false),
                Tags = new System.Collections.Generic.Dictionary<string, string> { { "Priority", "High" } },
                Pages = new[] { shared, new TabPageInformation { Header = "History" }, shared }
            };

            // Deserialize fills the instance passed in, and a new TabsLike starts with Hooks at 0.
            TabsLike read = ObjectGraphSerializer.Deserialize(ObjectGraphSerializer.Serialize(tabs), new TabsLike());

            Assert.Equal(new[] { "Details", "History", "Details" }, read.Pages.Select(p => p.Header));
            Assert.Same(read.Pages[0], read.Pages[2]);
            Assert.True(double.IsNaN(read.Percent));
            Assert.Equal(new DecisionsNativeType(typeof(int)), read.Output.Type);
            Assert.Equal(typeof(int), ((DecisionsNativeType)read.Output.Type).ToNativeType());
            Assert.True(read.Output.IsList);
            Assert.Equal("High", read.Tags["Priority"]);
            Assert.Equal(11, read.Hooks);
        }

        [Fact]
        public void AMissingValueReadsAsItsDefault()
        {
            // A TabPageInformation graph has no children_count entry, so no pages are built.
            TabsLike read = ObjectGraphSerializer.Deserialize(ObjectGraphSerializer.Serialize(new TabPageInformation()), new TabsLike());
            Assert.Empty(read.Pages);
        }
    }
}
