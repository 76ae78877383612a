// Stand-in for SQL Server: the SQLite side. Translates the T-SQL that the site's own SQL
// uses, runs it statement by statement and hands back typed result sets and row counts.
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

public enum ColumnKind { Int, BigInt, Float, DateTime, NVarChar }

public sealed class ResultSet
{
    public List<string> Names = new();
    public List<ColumnKind> Kinds = new();
    public List<object[]> Rows = new();
}

public sealed class Database
{
    private readonly SqliteConnection _conn;
    private readonly object _lock = new();
    private readonly Dictionary<string, string> _procedures = new(StringComparer.OrdinalIgnoreCase);

    public Database(string file)
    {
        _conn = new SqliteConnection("Data Source=" + file);
        _conn.Open();
    }

    /// <summary>Keeps `create procedure Name @p type as exec(@p)`; true when the batch is one.</summary>
    public bool DefineProcedure(string batch)
    {
        // In this stub, only a procedure whose whole body is exec of its single parameter is kept,
        // and only that parameter's name is stored; SQL Server accepts any procedure body.
        Match m = Regex.Match(batch, @"^\s*create\s+proc(?:edure)?\s+(?:dbo\.)?(\w+)\s+(@\w+)\s+\w+(?:\s*\(\s*\w+\s*\))?\s+as\s+exec\s*\(\s*@\w+\s*\)\s*;?\s*$", RegexOptions.IgnoreCase);
        if (!m.Success) return false;
        _procedures[m.Groups[1].Value] = m.Groups[2].Value;
        return true;
    }

    /// <summary>The SQL that a procedure called by name runs: the value of its one parameter.</summary>
    public string ProcedureBody(string name, List<SqliteParameter> parameters)
    {
        if (!_procedures.TryGetValue(name, out string param))
            throw new InvalidOperationException("Could not find stored procedure '" + name + "'.");
        SqliteParameter p = parameters.FirstOrDefault(x => string.Equals(x.ParameterName, param, StringComparison.OrdinalIgnoreCase));
        if (p == null) throw new InvalidOperationException("Procedure '" + name + "' expects parameter '" + param + "'.");
        return System.Convert.ToString(p.Value, CultureInfo.InvariantCulture);
    }

    /// <summary>Runs each statement; a select gives onResult, then every statement gives onDone(count, isSelect).</summary>
    public void Execute(string sql, List<SqliteParameter> parameters, Action<ResultSet> onResult, Action<int, bool> onDone)
    {
        // One lock runs every statement from every connection one at a time, whereas SQL Server
        // runs sessions concurrently.
        lock (_lock)
        {
            foreach (string statement in Translate(sql))
            {
                // SET statements are dropped without effect here, unlike SQL Server, which applies
                // the option to the session.
                if (Regex.IsMatch(statement, @"^\s*set\s+\w+", RegexOptions.IgnoreCase)) continue;
                using var cmd = _conn.CreateCommand();
                cmd.CommandText = statement;
                foreach (SqliteParameter p in parameters)
                {
                    if (statement.Contains(p.ParameterName, StringComparison.OrdinalIgnoreCase))
                        cmd.Parameters.Add(new SqliteParameter(p.ParameterName, p.Value));
                }
                using var reader = cmd.ExecuteReader();
                if (reader.FieldCount == 0)
                {
                    onDone(reader.RecordsAffected, false);
                    continue;
                }
                ResultSet rs = Read(reader);
                onResult(rs);
                onDone(rs.Rows.Count, true);
            }
        }
    }

    private static ResultSet Read(SqliteDataReader reader)
    {
        var rs = new ResultSet();
        var declared = new string[reader.FieldCount];
        for (int i = 0; i < reader.FieldCount; i++)
        {
            rs.Names.Add(reader.GetName(i));
            try { declared[i] = reader.GetDataTypeName(i).ToUpperInvariant(); } catch (Exception) { declared[i] = ""; }
        }
        while (reader.Read())
        {
            var row = new object[reader.FieldCount];
            reader.GetValues(row);
            rs.Rows.Add(row);
        }
        for (int i = 0; i < reader.FieldCount; i++)
        {
            // Column kinds are inferred from SQLite's declared type name or from the values read,
            // and are reduced to five kinds; SQL Server instead reports each column's exact type.
            ColumnKind kind = KindOf(declared[i], rs.Rows.Select(r => r[i]).Where(v => v != DBNull.Value).ToList());
            foreach (object[] row in rs.Rows) row[i] = Convert(row[i], kind);
            if (kind == ColumnKind.Int && rs.Rows.Any(r => r[i] is long l && (l > int.MaxValue || l < int.MinValue)))
                kind = ColumnKind.BigInt;
            rs.Kinds.Add(kind);
        }
        return rs;
    }

    private static ColumnKind KindOf(string declared, List<object> values)
    {
        if (declared.Contains("INT") || declared == "BIT") return ColumnKind.Int;
        if (Regex.IsMatch(declared, "FLOAT|REAL|MONEY|DECIMAL|NUMERIC|DOUBLE")) return ColumnKind.Float;
        if (declared.StartsWith("DATE")) return ColumnKind.DateTime;
        if (Regex.IsMatch(declared, "CHAR|TEXT|CLOB")) return ColumnKind.NVarChar;
        if (values.Count == 0 || values.Any(v => v is string || v is byte[])) return ColumnKind.NVarChar;
        return values.Any(v => v is double) ? ColumnKind.Float : ColumnKind.Int;
    }

    private static object Convert(object v, ColumnKind kind)
    {
        if (v == DBNull.Value) return null;
        var inv = CultureInfo.InvariantCulture;
        switch (kind)
        {
            case ColumnKind.Int:
                if (v is long) return v;
                if (v is double d) return (long)d;
                return long.TryParse(System.Convert.ToString(v, inv), NumberStyles.Integer, inv, out long l) ? l : null;
            case ColumnKind.Float:
                if (v is string s) return double.TryParse(s, NumberStyles.Float, inv, out double f) ? f : null;
                return System.Convert.ToDouble(v, inv);
            case ColumnKind.DateTime:
                return DateTime.TryParse(System.Convert.ToString(v, inv), inv, DateTimeStyles.None, out DateTime t) ? t : null;
            default:
                if (v is byte[] b) return Encoding.UTF8.GetString(b);
                if (v is double x) return x.ToString("R", inv);
                return System.Convert.ToString(v, inv);
        }
    }

    /// <summary>T-SQL to SQLite, for the forms the project's SQL uses; split into statements.</summary>
    public static List<string> Translate(string sql)
    {
        // Split into string literals and code, so that only code is rewritten; comments go.
        var parts = new List<(string text, bool literal)>();
        var code = new StringBuilder();
        for (int i = 0; i < sql.Length; i++)
        {
            if (sql[i] == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
            {
                while (i < sql.Length && sql[i] != '\n') i++;
                code.Append('\n');
            }
            else if (sql[i] == '\'')
            {
                int end = i + 1;
                while (end < sql.Length && (sql[end] != '\'' || (end + 1 < sql.Length && sql[end + 1] == '\''))) end += sql[end] == '\'' ? 2 : 1;
                end = Math.Min(end + 1, sql.Length);
                parts.Add((code.ToString(), false));
                code.Clear();
                parts.Add((sql[i..end], true));
                i = end - 1;
            }
            else code.Append(sql[i]);
        }
        parts.Add((code.ToString(), false));
        var statements = new List<string>();
        var current = new StringBuilder();
        for (int k = 0; k < parts.Count; k++)
        {
            if (parts[k].literal) { current.Append(parts[k].text); continue; }
            string text = parts[k].text;
            // Only these T-SQL forms are rewritten; any other T-SQL reaches SQLite unchanged and
            // can fail there, where SQL Server would run it.
            text = Regex.Replace(text, @"\binsert\s+(?!into\b)", "insert into ", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"\bgetdate\s*\(\s*\)", "(strftime('%Y-%m-%d %H:%M:%f','now','localtime'))", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"\bint\s+identity\s*\(\s*1\s*,\s*1\s*\)", "integer primary key autoincrement", RegexOptions.IgnoreCase);
            if (k > 0 && parts[k - 1].literal) text = Regex.Replace(text, @"^(\s*)\+", "$1||");
            if (k + 1 < parts.Count && parts[k + 1].literal) text = Regex.Replace(text, @"\+(\s*)$", "||$1");
            string[] pieces = text.Split(';');
            for (int p = 0; p < pieces.Length; p++)
            {
                if (p > 0) { statements.Add(current.ToString()); current.Clear(); }
                current.Append(pieces[p]);
            }
        }
        statements.Add(current.ToString());
        return statements.Where(s => s.Trim() != "").ToList();
    }
}
