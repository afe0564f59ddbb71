// Stand-in for the maker's SqlHelper (TortaVia.Utility.DataBase), which can't be had here: it takes the
// DAL's T-SQL and System.Data.SqlClient parameters and runs the same statement on PostgreSQL through Npgsql.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;

namespace TortaVia.Utility.DataBase
{
    /// <summary>
    /// 数据库帮助类(SQL Server 的替身:PostgreSQL)
    /// </summary>
    public class SqlHelper
    {
        private readonly string connectionString;

        public SqlHelper(string connectionString)
        {
            this.connectionString = connectionString;
        }

        /// <summary>
        /// 执行查询,返回数据表
        /// </summary>
        public DataTable ExecuteDataTable(string sql, IEnumerable<SqlParameter> parameters = null, CommandType commandType = CommandType.Text)
        {
            using (var connection = Open())
            using (var command = CreateCommand(connection, null, sql, parameters, commandType))
            using (var reader = command.ExecuteReader())
            {
                var table = new DataTable();
                table.Load(reader);
                return table;
            }
        }

        /// <summary>
        /// 执行命令,返回受影响的行数
        /// </summary>
        public int ExecuteNonQuery(string sql, IEnumerable<SqlParameter> parameters = null, CommandType commandType = CommandType.Text)
        {
            using (var connection = Open())
            using (var command = CreateCommand(connection, null, sql, parameters, commandType))
            {
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 执行查询,返回第一行第一列;没有行时返回 null
        /// </summary>
        public object ExecuteScalar(string sql, IEnumerable<SqlParameter> parameters = null, CommandType commandType = CommandType.Text, DbTransaction transaction = null)
        {
            if (transaction != null)
            {
                using (var command = CreateCommand((NpgsqlConnection)transaction.Connection, (NpgsqlTransaction)transaction, sql, parameters, commandType))
                {
                    return command.ExecuteScalar();
                }
            }
            using (var connection = Open())
            using (var command = CreateCommand(connection, null, sql, parameters, commandType))
            {
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// 开始一个事务(连接随事务的 Connection 一起关闭)
        /// </summary>
        public DbTransaction BeginTransaction()
        {
            return Open().BeginTransaction();
        }

        private NpgsqlConnection Open()
        {
            var connection = new NpgsqlConnection(connectionString);
            connection.Open();
            return connection;
        }

        private NpgsqlCommand CreateCommand(NpgsqlConnection connection, NpgsqlTransaction transaction, string sql, IEnumerable<SqlParameter> parameters, CommandType commandType)
        {
            if (commandType == CommandType.StoredProcedure)
            {
                sql = ProcedureBody(connection, transaction, sql);
            }
            var command = new NpgsqlCommand(Translate(sql), connection, transaction);
            foreach (var p in parameters ?? Enumerable.Empty<SqlParameter>())
            {
                var value = p.Value ?? DBNull.Value;
                var np = new NpgsqlParameter(p.ParameterName, value);
                if (value is string)
                {
                    np.NpgsqlDbType = NpgsqlDbType.Unknown;
                }
                command.Parameters.Add(np);
            }
            return command;
        }

        /// <summary>
        /// create procedure 存下的过程体
        /// </summary>
        private static string ProcedureBody(NpgsqlConnection connection, NpgsqlTransaction transaction, string name)
        {
            using (var command = new NpgsqlCommand("select body from sqlserver_procedure where name = @name", connection, transaction))
            {
                command.Parameters.AddWithValue("name", ProcedureName(name));
                var body = command.ExecuteScalar() as string;
                if (body == null) throw new InvalidOperationException("Could not find stored procedure '" + name + "'.");
                return body;
            }
        }

        private static string ProcedureName(string name)
        {
            name = name.Replace("[", "").Replace("]", "").Trim();
            if (name.StartsWith("dbo.", StringComparison.OrdinalIgnoreCase)) name = name.Substring(4);
            return name.ToLowerInvariant();
        }

        private static readonly Regex CreateProcedure = new Regex(@"^(?:\s*--[^\n]*)*\s*create\s+proc(?:edure)?\s+(\S+)(.*?)\s+as\s+(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        /// <summary>
        /// T-SQL 转为 PostgreSQL 的同一语句
        /// </summary>
        private static string Translate(string sql)
        {
            var procedure = CreateProcedure.Match(sql);
            if (procedure.Success)
            {
                // A create procedure batch only stores its body in the sqlserver_procedure table
                // and drops the parameter list; unlike SQL Server, no procedure object is made,
                // and a stored-procedure call later runs that body as plain text.
                return "insert into sqlserver_procedure(name, body) values ('" + ProcedureName(procedure.Groups[1].Value).Replace("'", "''")
                    + "', '" + procedure.Groups[3].Value.Replace("'", "''") + "') on conflict (name) do update set body = excluded.body";
            }

            // the code outside string literals, each literal kept aside as \u0001n\u0001
            var literals = new List<string>();
            var code = new StringBuilder();
            for (int i = 0; i < sql.Length; i++)
            {
                if (sql[i] != '\'')
                {
                    code.Append(sql[i]);
                    continue;
                }
                int end = i + 1;
                while (end < sql.Length && (sql[end] != '\'' || (end + 1 < sql.Length && sql[end + 1] == '\'')))
                {
                    end += sql[end] == '\'' ? 2 : 1;
                }
                literals.Add(sql.Substring(i, Math.Min(end + 1, sql.Length) - i));
                code.Append('\u0001').Append(literals.Count - 1).Append('\u0001');
                i = end;
            }
            string text = Regex.Replace(code.ToString(), @"--[^\n]*", "");

            text = Regex.Replace(text, @"\[([^\]]*)\]", "$1");
            text = Regex.Replace(text, @"\bas(\s*)\u0001(\d+)\u0001", m => "as" + m.Groups[1].Value + literals[int.Parse(m.Groups[2].Value)].Trim('\''), RegexOptions.IgnoreCase);
            text = TopToLimit(text);
            text = ConvertToText(text);
            text = NullsAsSmallest(text);
            text = SplitStatements(text);
            if (Regex.IsMatch(text, @"^\s*create\s+table\b", RegexOptions.IgnoreCase))
            {
                text = Regex.Replace(text, @"\buniqueidentifier\b", "uuid", RegexOptions.IgnoreCase);
                text = Regex.Replace(text, @"\bdatetime\b", "timestamp", RegexOptions.IgnoreCase);
                text = Regex.Replace(text, @"\bnvarchar\b", "varchar", RegexOptions.IgnoreCase);
                text = Regex.Replace(text, @"\bbit\b", "boolean", RegexOptions.IgnoreCase);
            }
            return Regex.Replace(text, @"\u0001(\d+)\u0001", m => literals[int.Parse(m.Groups[1].Value)]);
        }

        /// <summary>
        /// 从 start 起找到所在 select 的结尾:括号闭合处、分号或末尾
        /// </summary>
        private static int EndOfExpression(string text, int start, bool stopAtComma)
        {
            int depth = 0;
            for (int i = start; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '(') depth++;
                else if (c == ')' && --depth < 0) return i;
                else if (depth == 0 && (c == ';' || (stopAtComma && c == ','))) return i;
            }
            return text.Length;
        }

        private static string TopToLimit(string text)
        {
            var tops = Regex.Matches(text, @"\bselect(\s+distinct)?\s+top\s+(\d+)\s", RegexOptions.IgnoreCase).Cast<Match>().Reverse();
            foreach (Match top in tops)
            {
                string head = "select" + top.Groups[1].Value + " ";
                int end = EndOfExpression(text, top.Index + top.Length, false);
                text = text.Substring(0, top.Index) + head + text.Substring(top.Index + top.Length, end - top.Index - top.Length)
                    + " limit " + top.Groups[2].Value + " " + text.Substring(end);
            }
            return text;
        }

        private static string ConvertToText(string text)
        {
            var convert = new Regex(@"\bconvert\s*\(\s*varchar\s*\(\s*(\d+)\s*\)\s*,", RegexOptions.IgnoreCase);
            for (var m = convert.Match(text); m.Success; m = convert.Match(text))
            {
                int exprEnd = EndOfExpression(text, m.Index + m.Length, true);
                int styleEnd = EndOfExpression(text, exprEnd + 1, false);
                string expr = text.Substring(m.Index + m.Length, exprEnd - m.Index - m.Length);
                // The style argument after the expression is dropped, and every value is formatted
                // as 'YYYY-MM-DD HH24:MI:SS' cut to the given length; SQL Server's CONVERT picks
                // the format by that style code.
                text = text.Substring(0, m.Index) + "left(to_char(" + expr + ", 'YYYY-MM-DD HH24:MI:SS'), " + m.Groups[1].Value + ")" + text.Substring(styleEnd + 1);
            }
            return text;
        }

        /// <summary>
        /// SQL Server 排序时 NULL 最小:asc 时在前,desc 时在后
        /// </summary>
        private static string NullsAsSmallest(string text)
        {
            var orderBy = new Regex(@"\border\s+by\s", RegexOptions.IgnoreCase);
            for (var m = orderBy.Match(text); m.Success; m = orderBy.Match(text, m.Index + m.Length))
            {
                int end = EndOfExpression(text, m.Index + m.Length, false);
                var limit = Regex.Match(text.Substring(m.Index, end - m.Index), @"\blimit\b", RegexOptions.IgnoreCase);
                if (limit.Success) end = m.Index + limit.Index;
                var items = new StringBuilder();
                for (int start = m.Index + m.Length; start < end; )
                {
                    int itemEnd = Math.Min(EndOfExpression(text, start, true), end);
                    string item = text.Substring(start, itemEnd - start).TrimEnd();
                    items.Append(item).Append(Regex.IsMatch(item, @"\bdesc$", RegexOptions.IgnoreCase) ? " nulls last" : " nulls first");
                    if (itemEnd < end) items.Append(',');
                    start = itemEnd + 1;
                }
                text = text.Substring(0, m.Index + m.Length) + items + " " + text.Substring(end);
            }
            return text;
        }

        /// <summary>
        /// 不带分号前后相接的语句用分号分开
        /// </summary>
        private static string SplitStatements(string text)
        {
            var result = new StringBuilder();
            int depth = 0, last = 0;
            foreach (Match m in Regex.Matches(text, @"[();]|\b(insert|update|delete)\b", RegexOptions.IgnoreCase))
            {
                if (m.Value == "(") depth++;
                else if (m.Value == ")") depth--;
                else if (m.Value == ";") { result.Append(text, last, m.Index + 1 - last); last = m.Index + 1; }
                else if (depth == 0 && text.Substring(last, m.Index - last).Trim().Length > 0)
                {
                    result.Append(text, last, m.Index - last).Append(';');
                    last = m.Index;
                }
            }
            return result.Append(text, last, text.Length - last).ToString();
        }
    }
}
