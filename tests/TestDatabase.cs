/*
 * Locates the repository root and gives each test a new database file under the temp directory,
 * named through ENTERPRISE_DB and built from stubs/schema.sql. Tests in the assembly run one at a
 * time.
 */
using System;
using System.IO;
using CargoWise.Data;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Enterprise.Tests
{
    /// <summary>A fresh database file from stubs/schema.sql, named by ENTERPRISE_DB for this test.</summary>
    public static class TestDatabase
    {
        public static string Root
        {
            get
            {
                var dir = AppDomain.CurrentDomain.BaseDirectory;
                // Walks up parents until Enterprise.sln appears; trimming the trailing slash makes
                // GetDirectoryName go up a level rather than just drop the slash.
                while (!File.Exists(Path.Combine(dir, "Enterprise.sln")))
                    dir = Path.GetDirectoryName(dir.TrimEnd('/'));
                return dir;
            }
        }

        public static string Create()
        {
            var file = Path.Combine(Path.GetTempPath(), "enterprise-test-" + Guid.NewGuid().ToString("N") + ".db");
            System.Environment.SetEnvironmentVariable("ENTERPRISE_DB", file);
            Db.Connection.Command(File.ReadAllText(Path.Combine(Root, "stubs", "schema.sql"))).ExecuteNonQuery();
            return file;
        }
    }
}
