// Replacement written for this project: a column of a table, as the schema classes name it.
namespace CargoWise.Schema
{
    public class ColumnSchema
    {
        public ColumnSchema(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public override string ToString() { return Name; }
    }
}
