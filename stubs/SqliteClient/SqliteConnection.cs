// Stand-in for Mono.Data.SqliteClient, on Microsoft.Data.Sqlite: takes the "URI=file:PATH" connection string.
namespace Mono.Data.SqliteClient
{
    public class SqliteConnection : Microsoft.Data.Sqlite.SqliteConnection
    {
        public SqliteConnection(string uri)
            : base(uri.StartsWith("URI=file:")
                ? new Microsoft.Data.Sqlite.SqliteConnectionStringBuilder { DataSource = uri.Substring(9) }.ToString()
                : uri)
        {
        }
    }
}
