/*
 * Wraps one SQLite database file, opened at construction, with a single command object that every
 * method reuses. Each method rewrites the command text, and the value-bearing queries clear and
 * refill its parameters. Calls must therefore not overlap, for instance while a GetAllData
 * enumeration is still open. Tables get TEXT columns only and rows are written with INSERT OR
 * REPLACE. Reads map result columns to the caller's ColData list by position, so that list must
 * follow the table's column order.
 */
using Mono.Data.SqliteClient;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class SQLExecuteHandler
{
    public class ColData
    {
        public string ColName;
        public bool IsUnique;
        public string Value;
    }

    [System.Serializable]
    public class Settings
    {
        public string SQL_DB_NAME;
    }


    private readonly Settings _settings;
    private string _sqlDBLocation;
    private IDbConnection _connection;
    private IDbCommand _command;
    private IDataReader _reader;
    private string _sqlString;

    public SQLExecuteHandler(Settings settings)
    {
        _settings = settings;
        // Example: SQL_DB_NAME "save" gives "URI=file:" plus persistentDataPath plus "/save.db".
        _sqlDBLocation = "URI=file:" + Application.persistentDataPath + "/" + _settings.SQL_DB_NAME + ".db";
        Debug.Log(_sqlDBLocation);
        _connection = new SqliteConnection(_sqlDBLocation);
        _command = _connection.CreateCommand();
        _connection.Open();
    }

    private string AddParameter(object value)
    {
        var parameter = _command.CreateParameter();
        parameter.ParameterName = "@p" + _command.Parameters.Count;
        parameter.Value = value;
        _command.Parameters.Add(parameter);
        return parameter.ParameterName;
    }

    public void CreateTable(string SQL_TABLE_NAME, IEnumerable<ColData> ColDatas)
    {
        // Journal and sync modes are set and read back for the log on every call, before the
        // existence check.
        _command.CommandText = "PRAGMA journal_mode = WAL;";
        _command.ExecuteNonQuery();
        _command.CommandText = "PRAGMA journal_mode";
        _reader = _command.ExecuteReader();
        if (_reader.Read()) Debug.Log("SQLiter - WAL value is: " + _reader.GetString(0));
        _reader.Close();
        _command.CommandText = "PRAGMA synchronous = ON";
        _command.ExecuteNonQuery();
        _command.CommandText = "PRAGMA synchronous";
        _reader = _command.ExecuteReader();
        if (_reader.Read()) Debug.Log("SQLiter - synchronous value is: " + _reader.GetInt32(0));
        _reader.Close();
        _command.Parameters.Clear();
        // The name goes in as a parameter; a returned row means the table exists and the create
        // step is skipped.
        _command.CommandText = "SELECT name FROM sqlite_master WHERE name=" + AddParameter(SQL_TABLE_NAME);
        _reader = _command.ExecuteReader();
        var exists = _reader.Read();
        _reader.Close();
        if (!exists)
        {
            Debug.Log("SQLiter - Creating new SQLite table " + SQL_TABLE_NAME);
            _command.CommandText = "DROP TABLE IF EXISTS " + SQL_TABLE_NAME;
            _command.ExecuteNonQuery();
            var sb = new StringBuilder();
            sb.Append("CREATE TABLE IF NOT EXISTS " + SQL_TABLE_NAME + " (");
            // The closing parenthesis is matched against the last element by reference, and an
            // empty column list makes Last throw. Example: id (unique) and val give "CREATE TABLE
            // IF NOT EXISTS T (id TEXT UNIQUE, val TEXT)".
            var lastData = ColDatas.Last();
            foreach (var colData in ColDatas)
            {
                sb.Append(colData.ColName);
                sb.Append(" TEXT");
                if (colData.IsUnique)
                {
                    sb.Append(" UNIQUE");
                }

                if (lastData == colData)
                {
                    sb.Append(")");
                }
                else
                {
                    sb.Append(", ");
                }
            }

            _command.CommandText = sb.ToString();
            _command.ExecuteNonQuery();
            Debug.Log("SQLiter - " + SQL_TABLE_NAME + "SQLite table successfully created");
        }
        else
        {
            Debug.Log("SQLiter - SQLite table " + SQL_TABLE_NAME + " was found");
        }
    }

    public void AddOrReplaceData(string SQL_TABLE_NAME, IEnumerable<ColData> ColDatas)
    {
        var colSb = new StringBuilder();
        var valueSb = new StringBuilder();
        var lastData = ColDatas.Last();
        _command.Parameters.Clear();
        foreach (var colData in ColDatas)
        {
            colSb.Append(colData.ColName);
            valueSb.Append(AddParameter(colData.Value));
            if (lastData != colData)
            {
                colSb.Append(",");
                valueSb.Append(",");
            }
        }

        // Example: columns id and val give "INSERT OR REPLACE INTO T (id,val) VALUES (@p0,@p1);";
        // a row clashing on a UNIQUE column is replaced.
        _sqlString = "INSERT OR REPLACE INTO " + SQL_TABLE_NAME + " (" + colSb + ") VALUES (" + valueSb + ");";

        Debug.Log(_sqlString);
        _command.CommandText = _sqlString;
        _command.ExecuteNonQuery();
    }

    public ColData GetData(string SQL_TABLE_NAME, IEnumerable<ColData> ColDatas, int index)
    {
        var sb = new StringBuilder();
        _sqlString = "SELECT * FROM " + SQL_TABLE_NAME + " WHERE ";
        var lastData = ColDatas.Last();
        // Walks back to the last column that has a value, so the WHERE clause ends without a
        // trailing AND; if no column has a value it returns null.
        while (lastData.Value == null)
        {
            if (ColDatas.ToList().IndexOf(lastData) - 1 < 0)
            {
                Debug.LogError("GetData Error: Empty Condition.");
                return null;
            }

            lastData = ColDatas.ElementAt(ColDatas.ToList().IndexOf(lastData) - 1);
        }

        _command.Parameters.Clear();
        // Only columns with a Value become conditions. Example: id "3" and name null give "WHERE
        // id=@p0".
        foreach (var colData in ColDatas)
        {
            if (colData.Value != null)
            {
                sb.Append(colData.ColName + "=");
                sb.Append(AddParameter(colData.Value));
                if (colData != lastData)
                {
                    sb.Append(" AND ");
                }
            }
        }

        if (sb.Length == 0)
        {
            Debug.LogError("GetData Error: Empty Condition.");
            return null;
        }

        _sqlString += sb;
        _command.CommandText = _sqlString;
        Debug.Log(_sqlString);
        _reader = _command.ExecuteReader();
        if (_reader.Read())
        {
            // Only the first matching row is read. The column at index is written into the
            // caller's own ColData, which is then returned; with the example above and index 1,
            // name gets the row's second column.
            var data = ColDatas.ElementAt(index);
            string result = _reader.GetString(index);
            data.Value = result;
            _reader.Close();
            return data;
        }

        _reader.Close();
        Debug.Log("GetData Error: Can't find data.");
        return null;
    }


    public void DeleteTable(string SQL_TABLE_NAME)
    {
        // Removes every row; the table itself stays.
        _command.CommandText = "DELETE FROM " + SQL_TABLE_NAME;
        _command.ExecuteNonQuery();
    }

    /// <summary>
    /// Runs lazily, so nothing executes until enumeration starts. The same list and ColData objects
    /// are refilled for each row, so callers must copy any values they keep before moving on.
    /// </summary>
    public IEnumerable<IList<ColData>> GetAllData(string SQL_TABLE_NAME, IEnumerable<ColData> ColDatas)
    {
        List<ColData> columns = ColDatas.ToList();
        _command.CommandText = "SELECT * FROM " + SQL_TABLE_NAME;
        _reader = _command.ExecuteReader();
        try
        {
            while (_reader.Read())
            {
                for (int i = 0; i < columns.Count; i++)
                {
                    columns[i].Value = _reader.GetString(i);
                }

                yield return columns;
            }
        }
        finally
        {
            // Also runs when the caller stops enumerating early.
            _reader.Close();
        }
    }
}
