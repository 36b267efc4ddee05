// Replacement written for this project: stored data (settings, signatures) and notes.
using System.Collections.Generic;
using System.Linq;
using CargoWise.EntityFramework;
using CargoWise.Types;

namespace Enterprise.ZArchitecture.Business
{
    /// <summary>A value owned by another record: a setting (SD_Name) or a blob such as a signature.</summary>
    [Table("StmData", "SD")]
    public class StmData : BusinessObject
    {
        public ZString SD_Name { get => Get<ZString>(); set => Set(value); }
        public ZGuid SD_Owner { get => Get<ZGuid>(); set => Set(value); }
        public ZGuid SD_DepartmentGuid { get => Get<ZGuid>(); set => Set(value); }
        public ZGuid SD_GuidValue { get => Get<ZGuid>(); set => Set(value); }
        public ZString SD_StringValue { get => Get<ZString>(); set => Set(value); }
        public ZBlob SD_BinaryValue { get => Get<ZBlob>(); set => Set(value); }
    }

    [Table("StmNote", "ST")]
    public class StmNote : BusinessObject
    {
        public ZGuid ST_ParentID { get => Get<ZGuid>(); set => Set(value); }
        public ZString ST_Description { get => Get<ZString>(); set => Set(value); }
        public ZString ST_NoteData { get => Get<ZString>(); set => Set(value); }

        public string ST_NoteDataAsTextConcatenatedAndTrimmed { get { return ST_NoteData.ToString().Trim(); } }
    }

    public static class StmNoteCollectionExtensions
    {
        public static StmNote[] FindByDescription(this IEnumerable<StmNote> notes, string description)
        {
            return notes.Where(note => note.ST_Description == description).ToArray();
        }
    }

    public class NoteType
    {
        public NoteType(string description)
        {
            Description = description;
        }

        public string Description { get; private set; }
    }

    public class PredefinedNoteTypes
    {
        public static readonly PredefinedNoteTypes Instance = new PredefinedNoteTypes();

        public NoteType HandlingInstructions { get { return new NoteType("Handling Instructions"); } }
    }
}
