/*
 * Rebuilds the full-text search index of designed elements on disk from scratch.
 * RebuildLuceneSearchIndex opens the folder given by IndexDirectory and replaces any index already
 * there. It adds one document per element row fetched through the ORM and commits once at the end.
 */
using System.IO;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Store;
using Lucene.Net.Util;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;

namespace TorveNor.ServiceLayer.Services.ScheduledJob.Jobs
{
    /// <summary>The full-text index (Lucene) of the stored designed elements, in the instance's LuceneIndex folder.</summary>
    public static class LuceneFullTextListenerJob
    {
        /// <summary>
        /// Computed on each read, so it follows the instance's current BaseDirectory.
        /// </summary>
        public static string IndexDirectory => Path.Combine(Settings.InstanceSettings.BaseDirectory, "LuceneIndex");

        /// <summary>Writes the index anew: one document per element (its id, name and kind).</summary>
        public static void RebuildLuceneSearchIndex()
        {
            using (FSDirectory directory = FSDirectory.Open(IndexDirectory))
            using (IndexWriter writer = new IndexWriter(directory, new IndexWriterConfig(LuceneVersion.LUCENE_48, new StandardAnalyzer(LuceneVersion.LUCENE_48)) { OpenMode = OpenMode.CREATE }))
            {
                foreach (ElementRegistration element in new ORM<ElementRegistration>().Fetch(false, true))
                {
                    // id and type are StringFields, indexed as single exact tokens; name is a
                    // TextField that the StandardAnalyzer splits into words. A null name becomes
                    // an empty string because a Lucene field needs a value.
                    writer.AddDocument(new Lucene.Net.Documents.Document
                    {
                        new StringField("id", element.ComponentRegistrationId, Field.Store.YES),
                        new TextField("name", element.EntityName ?? "", Field.Store.YES),
                        new StringField("type", element.ElementType.ToString(), Field.Store.YES)
                    });
                }
                // A single commit after all documents are added, so readers see the new index only
                // once it is complete.
                writer.Commit();
            }
        }
    }
}
