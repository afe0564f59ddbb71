/*
 * Reads and writes the audit_action_info table for one customer, asking ClassInstance.GetSqlHelper
 * for a SQL helper keyed by customerToken on every call. Single-row reads and writes bind typed
 * parameters keyed by the action_id Guid. The list overloads append caller-supplied WHERE text,
 * and the paged overload passes its SQL to SqlHelper_Extend.DoPageInfo. Rows are never removed:
 * the delete methods set del_sign to 1 and stamp modify_emp_id and modify_date. Reads and lists
 * here do not filter on del_sign themselves.
 */
using TortaVia.NetTrmp.Audit.IDAL;
using TortaVia.NetTrmp.Audit.Model;
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.Utility.DataBase;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace TortaVia.NetTrmp.Audit.SQLServerDAL
{
    /// <summary>
    /// 数据访问类:AuditActionInfo
    /// </summary>
    public class AuditActionInfo : IActionInfo
    {
        #region  BasicMethod

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool Exists(string customerToken, Guid action_id)
        {
            // The count includes soft-deleted rows because del_sign is not tested, so a deleted id
            // still reports as existing.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(1) from audit_action_info");
            strSql.Append(" where action_id=@action_id ");
            SqlParameter[] parameters = {
					new SqlParameter("@action_id", SqlDbType.UniqueIdentifier,16)			};
            parameters[0].Value = action_id;

            return SqlHelper_Extend.Exists(ClassInstance.GetSqlHelper(customerToken), strSql.ToString(), parameters);
        }


        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool Add(string customerToken, TortaVia.NetTrmp.Audit.Model.AuditActionInfo model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into audit_action_info(");
            strSql.Append("action_id,action_name,action_remark,order_no,is_system,add_emp_id,add_date,modify_emp_id,modify_date,del_sign,del_emp_id)");
            strSql.Append(" values (");
            strSql.Append("@action_id,@action_name,@action_remark,@order_no,@is_system,@add_emp_id,@add_date,@modify_emp_id,@modify_date,@del_sign,@del_emp_id)");
            // Each slot's position must match the index assignments below; here @action_id is
            // index 0.
            SqlParameter[] parameters = {
					new SqlParameter("@action_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@action_name", SqlDbType.NVarChar,512),
					new SqlParameter("@action_remark", SqlDbType.NVarChar,512),
					new SqlParameter("@order_no", SqlDbType.Int,4),
					new SqlParameter("@is_system", SqlDbType.Bit,1),
					new SqlParameter("@add_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@add_date", SqlDbType.DateTime),
					new SqlParameter("@modify_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@modify_date", SqlDbType.DateTime),
					new SqlParameter("@del_sign", SqlDbType.Int,4),
					new SqlParameter("@del_emp_id", SqlDbType.VarChar,64)};
            // The id comes from the model rather than being generated here, so callers must set
            // ActionId before Add.
            parameters[0].Value = model.ActionId;
            parameters[1].Value = model.ActionName;
            parameters[2].Value = model.ActionRemark;
            parameters[3].Value = model.OrderNo;
            parameters[4].Value = model.IsSystem;
            parameters[5].Value = model.AddEmpId;
            parameters[6].Value = model.AddDate;
            parameters[7].Value = model.ModifyEmpId;
            // A missing ModifyDate is sent as DBNull.Value, which is how SqlClient sends SQL NULL;
            // a plain null Value would not be sent as NULL.
            if (!model.ModifyDate.HasValue)
            {
                parameters[8].Value = DBNull.Value;
            }
            else
            {
                parameters[8].Value = model.ModifyDate.Value;
            }
            parameters[9].Value = model.DelSign;
            parameters[10].Value = model.DelEmpId;

            int rows = ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(strSql.ToString(), parameters, CommandType.Text);
            // True when the insert wrote a row.
            if (rows > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(string customerToken, TortaVia.NetTrmp.Audit.Model.AuditActionInfo model)
        {
            // Overwrites every column, including add_emp_id, add_date and del_sign, from the
            // model. Callers should pass a fully loaded model, for example from GetModel, or those
            // columns take the model's defaults.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update audit_action_info set ");
            strSql.Append("action_name=@action_name,");
            strSql.Append("action_remark=@action_remark,");
            strSql.Append("order_no=@order_no,");
            strSql.Append("is_system=@is_system,");
            strSql.Append("add_emp_id=@add_emp_id,");
            strSql.Append("add_date=@add_date,");
            strSql.Append("modify_emp_id=@modify_emp_id,");
            strSql.Append("modify_date=@modify_date,");
            strSql.Append("del_sign=@del_sign,");
            strSql.Append("del_emp_id=@del_emp_id");
            strSql.Append(" where action_id=@action_id ");
            // In this array @action_id is last, index 10, unlike Add where it is first; the
            // assignments below follow this order.
            SqlParameter[] parameters = {
					new SqlParameter("@action_name", SqlDbType.NVarChar,512),
					new SqlParameter("@action_remark", SqlDbType.NVarChar,512),
					new SqlParameter("@order_no", SqlDbType.Int,4),
					new SqlParameter("@is_system", SqlDbType.Bit,1),
					new SqlParameter("@add_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@add_date", SqlDbType.DateTime),
					new SqlParameter("@modify_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@modify_date", SqlDbType.DateTime),
					new SqlParameter("@del_sign", SqlDbType.Int,4),
					new SqlParameter("@del_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@action_id", SqlDbType.UniqueIdentifier,16)};
            parameters[0].Value = model.ActionName;
            parameters[1].Value = model.ActionRemark;
            parameters[2].Value = model.OrderNo;
            parameters[3].Value = model.IsSystem;
            parameters[4].Value = model.AddEmpId;
            parameters[5].Value = model.AddDate;
            parameters[6].Value = model.ModifyEmpId;
            if (!model.ModifyDate.HasValue)
            {
                parameters[7].Value = DBNull.Value;
            }
            else
            {
                parameters[7].Value = model.ModifyDate.Value;
            }
            parameters[8].Value = model.DelSign;
            parameters[9].Value = model.DelEmpId;
            parameters[10].Value = model.ActionId;

            int rows = ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(strSql.ToString(), parameters, CommandType.Text);
            // False when no row has the id, so a missing record is reported rather than thrown.
            if (rows > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public TortaVia.NetTrmp.Audit.Model.AuditActionInfo GetModel(string customerToken, Guid action_id)
        {
            StringBuilder strSql = new StringBuilder();
            // del_sign is not filtered, so a soft-deleted action is still returned.
            strSql.Append("select  top 1 action_id,action_name,action_remark,order_no,is_system,add_emp_id,add_date,modify_emp_id,modify_date,del_sign,del_emp_id from audit_action_info ");
            strSql.Append(" where action_id=@action_id ");
            SqlParameter[] parameters = {
					new SqlParameter("@action_id", SqlDbType.UniqueIdentifier,16)			};
            parameters[0].Value = action_id;

            TortaVia.NetTrmp.Audit.Model.AuditActionInfo model = new TortaVia.NetTrmp.Audit.Model.AuditActionInfo();
            DataTable dt = ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString(), parameters, CommandType.Text);
            // Returns null when no row matches. Otherwise a field is set only when its text is
            // non-empty; a DB NULL becomes DBNull, whose ToString is empty, so that model property
            // keeps its default.
            if (dt.Rows.Count > 0)
            {
                if (!string.IsNullOrEmpty(dt.Rows[0]["action_id"].ToString()))
                {
                    model.ActionId = new Guid(dt.Rows[0]["action_id"].ToString());
                }
                if (!string.IsNullOrEmpty(dt.Rows[0]["action_name"].ToString()))
                {
                    model.ActionName = dt.Rows[0]["action_name"].ToString();
                }
                if (!string.IsNullOrEmpty(dt.Rows[0]["action_remark"].ToString()))
                {
                    model.ActionRemark = dt.Rows[0]["action_remark"].ToString();
                }
                if (!string.IsNullOrEmpty(dt.Rows[0]["order_no"].ToString()))
                {
                    model.OrderNo = int.Parse(dt.Rows[0]["order_no"].ToString());
                }
                if (!string.IsNullOrEmpty(dt.Rows[0]["is_system"].ToString()))
                {
                    // A bit column arrives as a bool whose text is 'True'; both '1' and any casing
                    // of 'true' map to true, and anything else non-empty maps to false.
                    if ((dt.Rows[0]["is_system"].ToString() == "1") || (dt.Rows[0]["is_system"].ToString().ToLower() == "true"))
                    {
                        model.IsSystem = true;
                    }
                    else
                    {
                        model.IsSystem = false;
                    }
                }
                if (!string.IsNullOrEmpty(dt.Rows[0]["add_emp_id"].ToString()))
                {
                    model.AddEmpId = dt.Rows[0]["add_emp_id"].ToString();
                }
                if (!string.IsNullOrEmpty(dt.Rows[0]["add_date"].ToString()))
                {
                    // Dates pass through ToString and DateTime.Parse, and both use the current
                    // culture.
                    model.AddDate = DateTime.Parse(dt.Rows[0]["add_date"].ToString());
                }
                if (!string.IsNullOrEmpty(dt.Rows[0]["modify_emp_id"].ToString()))
                {
                    model.ModifyEmpId = dt.Rows[0]["modify_emp_id"].ToString();
                }
                if (!string.IsNullOrEmpty(dt.Rows[0]["modify_date"].ToString()))
                {
                    model.ModifyDate = DateTime.Parse(dt.Rows[0]["modify_date"].ToString());
                }
                if (!string.IsNullOrEmpty(dt.Rows[0]["del_sign"].ToString()))
                {
                    model.DelSign = int.Parse(dt.Rows[0]["del_sign"].ToString());
                }
                if (!string.IsNullOrEmpty(dt.Rows[0]["del_emp_id"].ToString()))
                {
                    model.DelEmpId = dt.Rows[0]["del_emp_id"].ToString();
                }
                return model;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public DataTable GetList(string customerToken, string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select action_id,action_name,action_remark,order_no,is_system,add_emp_id,add_date,modify_emp_id,modify_date,del_sign,del_emp_id ");
            strSql.Append(" FROM audit_action_info ");
            // strWhere is added as SQL text after 'where'; a blank or whitespace value lists every
            // row, soft-deleted ones included, and a null value throws on Trim.
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString(), null, CommandType.Text);
        }
        /// <summary>
        /// 获得前几行数据
        /// </summary>
        public DataTable GetList(string customerToken, int Top, string strWhere, string filedOrder)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select ");
            // A Top of 0 or less omits TOP and returns all matching rows; Top 5 gives 'select  top
            // 5 action_id,...'.
            if (Top > 0)
            {
                strSql.Append(" top " + Top.ToString());
            }
            strSql.Append(" action_id,action_name,action_remark,order_no,is_system,add_emp_id,add_date,modify_emp_id,modify_date,del_sign,del_emp_id ");
            strSql.Append(" FROM audit_action_info ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            // 'order by' is always appended, so filedOrder must name at least one column.
            strSql.Append(" order by " + filedOrder);
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString(), null, CommandType.Text);
        }

        /// <summary>
        /// 分页获取数据列表
        /// </summary>
        public DataTable GetList(string customerToken, string strWhere, PageInfo pageInfo)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select action_id,action_name,action_remark,order_no,is_system,add_emp_id,add_date,modify_emp_id,modify_date,del_sign,del_emp_id ");
            strSql.Append(" FROM audit_action_info ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            // Sorts by action_name, then action_id, both ascending, only when the caller left
            // SortField1 blank; the values are written into the caller's pageInfo.
            if (pageInfo != null && string.IsNullOrWhiteSpace(pageInfo.SortField1))
            {
                pageInfo.SortField1 = "action_name";
                pageInfo.SortType1 = SortType.ASC;
                pageInfo.SortField2 = "action_id";
                pageInfo.SortType2 = SortType.ASC;
            }
            // No parameters are passed because any filter is carried wholly in strWhere.
            var newsql = SqlHelper_Extend.DoPageInfo(ClassInstance.GetSqlHelper(customerToken), strSql.ToString(), null, pageInfo);
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(newsql, null, CommandType.Text);
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(string customerToken, Guid action_id, string del_emp_id)
        {
            // Soft delete: del_sign becomes 1 and the deleting employee goes into modify_emp_id,
            // while del_emp_id is left unchanged. The row stays, and the reads above still return
            // it.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update audit_action_info set [del_sign]=1,");
            strSql.Append("modify_emp_id=@modify_emp_id,");
            strSql.Append("modify_date=@modify_date");
            strSql.Append(" where action_id=@action_id ");
            SqlParameter[] parameters = {
					new SqlParameter("@action_id", SqlDbType.UniqueIdentifier,16),
                    new SqlParameter("@modify_emp_id", SqlDbType.VarChar,128),
                    new SqlParameter("@modify_date", SqlDbType.DateTime,16)};
            parameters[0].Value = action_id;
            parameters[1].Value = del_emp_id;
            // DateTime.Now is the application machine's local time, not the database clock.
            parameters[2].Value = DateTime.Now;

            int rows = ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(strSql.ToString(), parameters, CommandType.Text);
            if (rows > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 批量删除数据
        /// </summary>
        public bool DeleteList(string customerToken, string action_idlist, string del_emp_id)
        {
            var parameters = new List<SqlParameter>();
            var idNames = new List<string>();
            // Splits a comma list of ids. An input of "'id1', id2,bad" yields @action_id0 and
            // @action_id1 and skips "bad", because each valid Guid gets its own numbered parameter
            // and invalid entries are dropped without error.
            foreach (var item in (action_idlist ?? string.Empty).Split(','))
            {
                Guid id;
                // Trims spaces, then quotes, then spaces again, so " 'x' " and "'x '" both reduce
                // to x before parsing.
                if (Guid.TryParse(item.Trim().Trim('\'').Trim(), out id))
                {
                    var name = "@action_id" + idNames.Count;
                    idNames.Add(name);
                    parameters.Add(new SqlParameter(name, SqlDbType.UniqueIdentifier, 16) { Value = id });
                }
            }
            // Null, empty or all-invalid input returns false without touching the database.
            if (idNames.Count == 0)
            {
                return false;
            }
            // A null del_emp_id is stored as an empty string.
            parameters.Add(new SqlParameter("@modify_emp_id", SqlDbType.VarChar, 128) { Value = del_emp_id ?? string.Empty });
            parameters.Add(new SqlParameter("@modify_date", SqlDbType.DateTime) { Value = DateTime.Now });

            StringBuilder strSql = new StringBuilder();
            strSql.Append("update audit_action_info set [del_sign]=1, ");
            strSql.Append("modify_emp_id=@modify_emp_id,");
            strSql.Append("modify_date=@modify_date");
            // The IN list holds only generated parameter names, such as 'in
            // (@action_id0,@action_id1)'. A repeated id matches the same row, and the result is
            // true if any row changed, even when other ids match none.
            strSql.Append(" where action_id in (" + string.Join(",", idNames) + ")");
            int rows = ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(strSql.ToString(), parameters.ToArray(), CommandType.Text);
            if (rows > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 返回当前最大的序号
        /// </summary>
        /// <returns></returns>
        public int GetMaxOrderNo(string customerToken)
        {
            // Takes the highest order_no across all rows, deleted ones included, since SQL Server
            // sorts NULLs last in descending order.
            string sql = "select top 1 order_no from [audit_action_info] order by order_no desc";
            var result = ClassInstance.GetSqlHelper(customerToken).ExecuteScalar(sql, null, CommandType.Text, null);
            // An empty table or an all-NULL order_no gives 0, so a caller adding 1 starts
            // numbering at 1.
            if (result == null || result == DBNull.Value) return 0;
            return Convert.ToInt32(result);
        }

        /// <summary>
        /// 返回动作名称
        /// </summary>
        public string GetActionName(string customerToken, Guid action_id)
        {
            // The Guid is written into the text in its hyphenated form. A null result, such as no
            // matching row, returns an empty string; a NULL action_name comes back as DBNull,
            // whose ToString is also empty.
            string sql = string.Format("select top 1 action_name from [audit_action_info] where action_id='{0}' ", action_id);
            var result = ClassInstance.GetSqlHelper(customerToken).ExecuteScalar(sql, null, CommandType.Text, null);
            if (result == null) return string.Empty;
            return result.ToString();
        }
        #endregion  BasicMethod
    }
}
