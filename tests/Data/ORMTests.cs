/*
 * Defines a small ORM entity and runs one store, fetch and delete cycle against the database.
 * OrmTestNote maps an enum column by explicit name, text through a converter, and a timestamp that
 * BeforeSave fills. Its private primary key field is assigned on store and read through Id.
 */
using System;
using TorveNor.Data.ORMapper;
using Xunit;

namespace Tests.Data
{
    [ORMEntity]
    public class OrmTestNote : BaseORMEntity
    {
        [ORMPrimaryKeyField]
        private string id;

        [ORMField("note_kind")]
        public NoteKind Kind { get; set; }

        [ORMField(typeof(TextFieldConverter))]
        public string Text { get; set; }

        [ORMField]
        public DateTime SavedOn { get; set; }

        public string Id => id;

        public override void BeforeSave()
        {
            // Filled on each save; the fetch below checks that it is no longer the default.
            SavedOn = DateTime.Now;
        }
    }

    public enum NoteKind { Plain, Urgent }

    /// <summary>Needs the local PostgreSQL of scripts/start-db.sh.</summary>
    public class ORMTests
    {
        [Fact]
        public void StoresFetchesWithAWhereConditionAndDeletes()
        {
            ORM<OrmTestNote> orm = new ORM<OrmTestNote>();
            string text = Guid.NewGuid().ToString();
            OrmTestNote note = new OrmTestNote { Kind = NoteKind.Urgent, Text = text };
            orm.Store(note);
            Assert.False(string.IsNullOrEmpty(note.Id));

            // The GUID text narrows the fetch to the row just stored, and the OR set then matches
            // that row by its Urgent kind.
            OrmTestNote[] found = orm.Fetch(new WhereCondition[] {
                new FieldWhereCondition("text", QueryMatchType.Equals, text),
                new OrWhereSet(new FieldWhereCondition("note_kind", QueryMatchType.Equals, NoteKind.Urgent),
                    new FieldWhereCondition("saved_on", QueryMatchType.IsNull, true))
            }, false, false);
            Assert.Single(found);
            Assert.Equal(NoteKind.Urgent, found[0].Kind);
            Assert.NotEqual(default(DateTime), found[0].SavedOn);

            orm.Delete(found[0]);
            // Exists looks the row up by its generated id, which confirms the delete reached the
            // database.
            Assert.False(orm.Exists(note.Id));
        }
    }
}
