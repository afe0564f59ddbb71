/*
 * Adds helpers to SqlHelper for the data layer. Exists reads a count. DoPageInfo first stores the
 * total row count in the PageInfo, then wraps the query so it returns one page.
 * ExeMulitSqlWithTrans runs a list of statements on a single transaction. The page SQL that
 * DoPageInfo returns must be run by the caller with the same parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.Utility.DataBase;

namespace TortaVia.NetTrmp.Audit.SQLServerDAL
{
    /// <summary>
    /// SqlHelper扩展方法
    /// </summary>
    public static class SqlHelper_Extend
    {
        /// <summary>
        /// 计数查询结果大于0时为存在
        /// </summary>
        public static bool Exists(this SqlHelper sqlHelper, string sql, SqlParameter[] parameters)
        {
            // A null scalar converts to 0, so a query that returns no row counts as "not
            // existing".
            return Convert.ToInt32(sqlHelper.ExecuteScalar(sql, parameters, CommandType.Text)) > 0;
        }

        /// <summary>
        /// 分页:查询总记录数并返回取该页数据的SQL;pageInfo为null时原样返回;无排序字段时不指定顺序
        /// </summary>
        public static string DoPageInfo(this SqlHelper sqlHelper, string sql, SqlParameter[] parameters, PageInfo pageInfo)
        {
            if (pageInfo == null)
            {
                // When pageInfo is null, nothing is counted and RecordCount is left as it was.
                return sql;
            }
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("select count(1) from ({0}) as t_count", sql);
            // The count runs at once with the given parameters and sets RecordCount before the
            // page query is built.
            pageInfo.RecordCount = Convert.ToInt32(sqlHelper.ExecuteScalar(strSql.ToString(), parameters, CommandType.Text));

            StringBuilder orderBy = new StringBuilder();
            if (string.IsNullOrWhiteSpace(pageInfo.SortField1))
            {
                // row_number() needs an order by, so "(select null)" is used when no sort field is
                // given. The order of rows across pages is then not fixed.
                orderBy.Append("(select null)");
            }
            else
            {
                // Sort field names are put into the SQL text as they are, not as parameters.
                orderBy.AppendFormat("{0} {1}", pageInfo.SortField1, pageInfo.SortType1 == SortType.DESC ? "desc" : "asc");
            }
            if (!string.IsNullOrWhiteSpace(pageInfo.SortField2))
            {
                orderBy.AppendFormat(",{0} {1}", pageInfo.SortField2, pageInfo.SortType2 == SortType.DESC ? "desc" : "asc");
            }
            // PageIndex counts from 1. For example, PageIndex 3 and PageSize 10 give rows 21 to
            // 30.
            int start = (pageInfo.PageIndex - 1) * pageInfo.PageSize + 1;
            int end = pageInfo.PageIndex * pageInfo.PageSize;

            strSql.Clear();
            // Each result row carries an extra row_num column in front of the query's own columns.
            strSql.AppendFormat("select * from (select row_number() over (order by {0}) as row_num, t_page.* from ({1}) as t_page) as t_rows", orderBy, sql);
            strSql.AppendFormat(" where row_num between {0} and {1} order by row_num", start, end);
            return strSql.ToString();
        }

        /// <summary>
        /// 分页(SQL在StringBuilder中)
        /// </summary>
        public static string DoPageInfo(this SqlHelper sqlHelper, StringBuilder sql, SqlParameter[] parameters, PageInfo pageInfo)
        {
            return DoPageInfo(sqlHelper, sql.ToString(), parameters, pageInfo);
        }

        /// <summary>
        /// 在一个事务中执行多条语句,全部成功才提交
        /// </summary>
        public static bool ExeMulitSqlWithTrans(this SqlHelper sqlHelper, List<string> sqlList, List<SqlParameter[]> parametersList)
        {
            // BeginTransaction opens its own connection. The connection is kept here so the
            // finally block can dispose of it together with the transaction.
            var trans = sqlHelper.BeginTransaction();
            var connection = trans.Connection;
            try
            {
                // parametersList is indexed in step with sqlList, so it needs at least as many
                // entries. Each statement's scalar result is ignored.
                for (int i = 0; i < sqlList.Count; i++)
                {
                    sqlHelper.ExecuteScalar(sqlList[i], parametersList[i], CommandType.Text, trans);
                }
                trans.Commit();
                return true;
            }
            catch (System.Data.Common.DbException)
            {
                // Only database errors are turned into a rollback and a false return. Any other
                // exception propagates, though the finally block still disposes of the transaction
                // and the connection.
                trans.Rollback();
                return false;
            }
            finally
            {
                trans.Dispose();
                connection.Dispose();
            }
        }
    }
}
