/*
 * Implements the role-membership contract against the audit_emp_role table in SQL Server. Each
 * call gets a helper from ClassInstance.GetSqlHelper(customerToken), so every query runs against
 * the store chosen by that token. Removal never deletes rows: it sets del_sign=1. The batch add
 * paths set del_sign back to 0 when a role/employee pair already exists, so one row per pair is
 * reused. Most statements bind values as SqlParameter objects, but the batch adds, DelRoleEmp's id
 * list and GetCompanyID build literals inline after passing text through EscapeSqlText. Paged
 * queries write default sort fields into the caller's PageInfo before SqlHelper_Extend.DoPageInfo
 * wraps the SQL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using TortaVia.NetTrmp.Audit.IDAL;
using TortaVia.NetTrmp.Audit.Model;
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.Utility.DataBase;

namespace TortaVia.NetTrmp.Audit.SQLServerDAL
{
    /// <summary>
    /// 数据访问类:AuditEmpRole
    /// </summary>
    public class AuditEmpRole : IEmpRole
    {
        public AuditEmpRole()
        { }
        #region  BasicMethod

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool Exists(string customerToken, Guid emp_role_id)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(1) from audit_emp_role");
            strSql.Append(" where emp_role_id=@emp_role_id ");
            SqlParameter[] parameters = {
					new SqlParameter("@emp_role_id", SqlDbType.UniqueIdentifier,16)			};
            parameters[0].Value = emp_role_id;

            // The count query is handed to SqlHelper_Extend.Exists. del_sign is not checked, so a
            // soft-deleted row still counts as existing.
            return SqlHelper_Extend.Exists(ClassInstance.GetSqlHelper(customerToken), strSql.ToString(), parameters);
        }

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool Add(string customerToken, Model.AuditEmpRole model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into audit_emp_role(");
            strSql.Append("emp_role_id,emp_id,role_id,role_company_id,add_date,add_emp_id,modify_date,modify_emp_id,del_sign)");
            strSql.Append(" values (");
            strSql.Append("@emp_role_id,@emp_id,@role_id,@role_company_id,@add_date,@add_emp_id,@modify_date,@modify_emp_id,@del_sign)");
            // The Value assignments below write by array index, so inserting an entry here shifts
            // every later assignment.
            SqlParameter[] parameters = {
					new SqlParameter("@emp_role_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@emp_id", SqlDbType.VarChar,20),
					new SqlParameter("@role_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@role_company_id", SqlDbType.VarChar,1024),
					new SqlParameter("@add_date", SqlDbType.DateTime),
					new SqlParameter("@add_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@modify_date", SqlDbType.DateTime),
					new SqlParameter("@modify_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@del_sign", SqlDbType.Int,4)};
            parameters[0].Value = model.EmpRoleId;
            parameters[1].Value = model.EmpId;
            parameters[2].Value = model.RoleId;
            parameters[3].Value = model.RoleCompanyId;
            parameters[4].Value = model.AddDate;
            parameters[5].Value = model.AddEmpId;
            // A null ModifyDate must become DBNull.Value. A SqlParameter whose Value is C# null is
            // treated as not supplied, so the insert would fail instead of storing NULL.
            if (model.ModifyDate == null)
                parameters[6].Value = DBNull.Value;
            else
                parameters[6].Value = model.ModifyDate.Value;
            parameters[7].Value = model.ModifyEmpId;
            parameters[8].Value = model.DelSign;

            int rows = ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(strSql.ToString(), parameters);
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
        public bool Update(string customerToken, Model.AuditEmpRole model)
        {
            StringBuilder strSql = new StringBuilder();
            // Every column is rewritten from the model, including add_date and add_emp_id. Callers
            // must load the full row (for example with GetModel) before changing one field, or the
            // untouched columns are overwritten with defaults.
            strSql.Append("update audit_emp_role set ");
            strSql.Append("emp_id=@emp_id,");
            strSql.Append("role_id=@role_id,");
            strSql.Append("role_company_id=@role_company_id,");
            strSql.Append("add_date=@add_date,");
            strSql.Append("add_emp_id=@add_emp_id,");
            strSql.Append("modify_date=@modify_date,");
            strSql.Append("modify_emp_id=@modify_emp_id,");
            strSql.Append("del_sign=@del_sign");
            strSql.Append(" where emp_role_id=@emp_role_id ");
            // emp_role_id comes last because it only feeds the where clause. The index-based
            // assignments below depend on this order.
            SqlParameter[] parameters = {
					new SqlParameter("@emp_id", SqlDbType.VarChar,20),
					new SqlParameter("@role_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@role_company_id", SqlDbType.VarChar,1024),
					new SqlParameter("@add_date", SqlDbType.DateTime),
					new SqlParameter("@add_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@modify_date", SqlDbType.DateTime),
					new SqlParameter("@modify_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@del_sign", SqlDbType.Int,4),
					new SqlParameter("@emp_role_id", SqlDbType.UniqueIdentifier,16)};
            parameters[0].Value = model.EmpId;
            parameters[1].Value = model.RoleId;
            parameters[2].Value = model.RoleCompanyId;
            parameters[3].Value = model.AddDate;
            parameters[4].Value = model.AddEmpId;
            if (model.ModifyDate == null)
                parameters[5].Value = DBNull.Value;
            else
                parameters[5].Value = model.ModifyDate.Value;
            parameters[6].Value = model.ModifyEmpId;
            parameters[7].Value = model.DelSign;
            parameters[8].Value = model.EmpRoleId;

            int rows = ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(strSql.ToString(), parameters);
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
        /// 删除一条数据
        /// </summary>
        public bool Delete(string customerToken, Guid emp_role_id)
        {

            StringBuilder strSql = new StringBuilder();
            // Soft delete: the row stays and only del_sign becomes 1. GetModel still returns it,
            // and the batch add paths can revive it.
            strSql.Append("update audit_emp_role set [del_sign]=1 ");
            strSql.Append(" where emp_role_id=@emp_role_id ");
            SqlParameter[] parameters = {
					new SqlParameter("@emp_role_id", SqlDbType.UniqueIdentifier,16)			};
            parameters[0].Value = emp_role_id;


            // Returns false when no row has the id. A row that is already deleted still matches
            // and yields true.
            int rows = ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(strSql.ToString(), parameters);
            if (rows > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public bool DeleteList(string customerToken, string emp_role_idlist)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update audit_emp_role set [del_sign]=1 ");
            // Accepts input such as "'a', 'b'" or "a,b". The split drops empty entries from
            // doubled commas, and each piece is stripped of surrounding spaces and single quotes.
            string[] ids = emp_role_idlist.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            List<SqlParameter> parameters = new List<SqlParameter>(ids.Length);
            List<string> names = new List<string>(ids.Length);
            foreach (string id in ids)
            {
                string idText = id.Trim().Trim('\'').Trim();
                if (idText.Length == 0)
                {
                    continue;
                }
                // Names come from parameters.Count, not the loop index, so they stay contiguous
                // when pieces are skipped. For example, "x,,'',y" gives @emp_role_id0 and
                // @emp_role_id1, because "''" trims to nothing.
                string name = "@emp_role_id" + parameters.Count;
                SqlParameter parameter = new SqlParameter(name, SqlDbType.UniqueIdentifier, 16);
                // new Guid throws FormatException for text that is not a GUID, so one bad id
                // aborts the whole call before any SQL runs.
                parameter.Value = new Guid(idText);
                parameters.Add(parameter);
                names.Add(name);
            }
            // With nothing left to mark, the method returns false without a database call.
            if (parameters.Count < 1)
            {
                return false;
            }
            // Two ids give " where emp_role_id in (@emp_role_id0,@emp_role_id1)", so each id
            // remains a bound parameter.
            strSql.Append(" where emp_role_id in (" + string.Join(",", names) + ")");
            int rows = ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(strSql.ToString(), parameters.ToArray());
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
        public Model.AuditEmpRole GetModel(string customerToken, Guid emp_role_id)
        {

            StringBuilder strSql = new StringBuilder();
            // del_sign is not filtered, so soft-deleted rows are returned too and callers must
            // check DelSign.
            strSql.Append("select  top 1 emp_role_id,emp_id,role_id,role_company_id,add_date,add_emp_id,modify_date,modify_emp_id,del_sign from audit_emp_role ");
            strSql.Append(" where emp_role_id=@emp_role_id ");
            SqlParameter[] parameters = {
					new SqlParameter("@emp_role_id", SqlDbType.UniqueIdentifier,16)			};
            parameters[0].Value = emp_role_id;

            Model.AuditEmpRole model = new Model.AuditEmpRole();
            DataTable ds = ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString(), parameters, CommandType.Text);
            if (ds.Rows.Count > 0)
            {
                // A NULL column comes back as DBNull, whose ToString is empty. Each check then
                // leaves the property at its default (Guid.Empty, null, DateTime.MinValue or 0)
                // instead of passing empty text to a parse.
                if (!string.IsNullOrEmpty(ds.Rows[0]["emp_role_id"].ToString()))
                {
                    model.EmpRoleId = new Guid(ds.Rows[0]["emp_role_id"].ToString());
                }
                if (!string.IsNullOrEmpty(ds.Rows[0]["emp_id"].ToString()))
                {
                    model.EmpId = ds.Rows[0]["emp_id"].ToString();
                }
                if (!string.IsNullOrEmpty(ds.Rows[0]["role_id"].ToString()))
                {
                    model.RoleId = new Guid(ds.Rows[0]["role_id"].ToString());
                }
                if (!string.IsNullOrEmpty(ds.Rows[0]["role_company_id"].ToString()))
                {
                    model.RoleCompanyId = ds.Rows[0]["role_company_id"].ToString();
                }
                if (!string.IsNullOrEmpty(ds.Rows[0]["add_date"].ToString()))
                {
                    model.AddDate = DateTime.Parse(ds.Rows[0]["add_date"].ToString());
                }
                if (!string.IsNullOrEmpty(ds.Rows[0]["add_emp_id"].ToString()))
                {
                    model.AddEmpId = ds.Rows[0]["add_emp_id"].ToString();
                }
                if (!string.IsNullOrEmpty(ds.Rows[0]["modify_date"].ToString()))
                {
                    model.ModifyDate = DateTime.Parse(ds.Rows[0]["modify_date"].ToString());
                }
                if (!string.IsNullOrEmpty(ds.Rows[0]["modify_emp_id"].ToString()))
                {
                    model.ModifyEmpId = ds.Rows[0]["modify_emp_id"].ToString();
                }
                if (!string.IsNullOrEmpty(ds.Rows[0]["del_sign"].ToString()))
                {
                    model.DelSign = int.Parse(ds.Rows[0]["del_sign"].ToString());
                }
                return model;
            }
            else
            {
                // When no row has the id, the result is null rather than an empty model, so
                // callers must check for null.
                return null;
            }
        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public DataTable GetList(string customerToken, string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select emp_role_id,emp_id,role_id,role_company_id,add_date,add_emp_id,modify_date,modify_emp_id,del_sign ");
            strSql.Append(" FROM audit_emp_role ");
            // strWhere is raw SQL appended after where. It cannot be null, because Trim is called
            // on it. An empty or blank string returns every row, soft-deleted ones included.
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString());
        }

        /// <summary>
        /// 获得前几行数据
        /// </summary>
        public DataTable GetList(string customerToken, int Top, string strWhere, string filedOrder)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select ");
            // A Top of 0 or less omits the top clause and returns all matching rows.
            if (Top > 0)
            {
                strSql.Append(" top " + Top.ToString());
            }
            strSql.Append(" emp_role_id,emp_id,role_id,role_company_id,add_date,add_emp_id,modify_date,modify_emp_id,del_sign ");
            strSql.Append(" FROM audit_emp_role ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            // order by is always emitted, so filedOrder must be a non-empty order expression or
            // the statement is invalid.
            strSql.Append(" order by " + filedOrder);
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString());
        }

        /// <summary>
        /// 分页获取数据列表
        /// </summary>
        public DataTable GetList(string customerToken, string strWhere, PageInfo pageInfo)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select emp_role_id,emp_id,role_id,role_company_id,add_date,add_emp_id,modify_date,modify_emp_id,del_sign ");
            strSql.Append(" FROM audit_emp_role ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }

            //默认排序
            if (pageInfo != null && string.IsNullOrWhiteSpace(pageInfo.SortField1))
            {
                pageInfo.SortField1 = "add_date";
                pageInfo.SortType1 = SortType.DESC;
                pageInfo.SortField2 = "emp_role_id";
                pageInfo.SortType2 = SortType.ASC;
            }
            // No parameters are passed to DoPageInfo because strWhere is already inline text.
            string pagingSql = SqlHelper_Extend.DoPageInfo(ClassInstance.GetSqlHelper(customerToken), strSql.ToString(), null, pageInfo);
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(pagingSql);
        }

        /// <summary>
        /// 角色成员是否存在
        /// </summary>
        internal bool Exists(string customerToken, Guid role_id, string emp_id)
        {
            // There is no del_sign filter, so a soft-deleted pair still exists. The batch add
            // methods rely on this: they update such pairs instead of inserting a second row.
            string sql = "select count(1) from [audit_emp_role] where [role_id]=@role_id and [emp_id]=@emp_id ";
            SqlParameter[] parameters = 
                {
                    new SqlParameter("@emp_id", emp_id),
                    new SqlParameter("@role_id", role_id),
                };
            return SqlHelper_Extend.Exists(ClassInstance.GetSqlHelper(customerToken), sql, parameters);
        }

        /// <summary>
        /// 批量添加
        /// </summary>
        public bool AddBatch(string customerToken, List<Model.AuditEmpRole> list)
        {
            // An empty list returns false with no database call. A null list throws on Count.
            if (list.Count < 1)
                return false;

            List<Model.AuditEmpRole> UpdateTargetList = new List<Model.AuditEmpRole>(list.Count);
            StringBuilder strSql = new StringBuilder();
            foreach (var item in list)
            {
                if (item == null)
                {
                    continue;
                }
                // Each item costs one Exists round trip before anything is written. Pairs that
                // already exist are set aside for the update pass below.
                if (Exists(customerToken, item.RoleId, item.EmpId))
                {
                    UpdateTargetList.Add(item);
                    continue;
                }
                // New pairs become literal insert statements collected into one batch. Text values
                // pass through EscapeSqlText. add_date uses the s format (yyyy-MM-ddTHH:mm:ss),
                // which SQL Server reads the same way under any language setting.
                strSql.Append("insert into audit_emp_role (emp_role_id,emp_id,role_id,role_company_id,del_sign,add_date,add_emp_id,modify_emp_id)");
                strSql.AppendFormat(" values ('{0}','{1}','{2}','{3}',{4},'{5:s}','{6}',{7});",
                    item.EmpRoleId, EscapeSqlText(item.EmpId), item.RoleId, EscapeSqlText(item.RoleCompanyId), item.DelSign, item.AddDate, EscapeSqlText(item.AddEmpId),
                    string.IsNullOrEmpty(item.ModifyEmpId) ? "null" : string.Format("'{0}'", EscapeSqlText(item.ModifyEmpId)));
            }

            //替换修改目标
            foreach (var item in UpdateTargetList)
            {
                // Existing pairs are matched by role_id and emp_id, not by EmpRoleId, so the
                // stored emp_role_id, add_date and add_emp_id stay unchanged. Only company,
                // del_sign and modify_emp_id change. An item with DelSign 0 revives a soft-deleted
                // pair.
                strSql.Append(" update [audit_emp_role] set ");
                strSql.AppendFormat(" [role_company_id]='{0}',", EscapeSqlText(item.RoleCompanyId));
                strSql.AppendFormat(" [del_sign]={0},", item.DelSign);
                // When ModifyEmpId is empty, AddEmpId is recorded as the modifier instead.
                strSql.AppendFormat(" [modify_emp_id]='{0}' ", EscapeSqlText(string.IsNullOrEmpty(item.ModifyEmpId) ? item.AddEmpId : item.ModifyEmpId));
                strSql.AppendFormat(" where [role_id]='{0}' and [emp_id]='{1}';", item.RoleId, EscapeSqlText(item.EmpId));
            }

            // All inserts and updates go out in one ExecuteNonQuery call with no parameters. The
            // method returns true when the helper reports more than zero affected rows.
            int rows = ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(strSql.ToString(), null);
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
        /// 添加角色与人员
        /// </summary>
        public int AddBatch(string customerToken, Guid role_id, string add_emp_id, params string[] emp_ids)
        {
            // An empty emp_ids array returns 0 without touching the database.
            if (emp_ids.Length < 1)
                return 0;

            List<string> UpdateTargetList = new List<string>(emp_ids.Length);
            string emp_id_strs = string.Empty;
            foreach (var item in emp_ids)
            {
                // Pairs already present, deleted or not, go to the update pass. The rest are
                // collected into a quoted, comma-separated list.
                if (Exists(customerToken, role_id, item))
                {
                    UpdateTargetList.Add(item);
                    continue;
                }
                if (emp_id_strs.Length > 0)
                    emp_id_strs += ",";
                // For emp_ids {"a","b"} where only b is already in the role, emp_id_strs becomes
                // "'a'" and UpdateTargetList becomes {"b"}.
                emp_id_strs += string.Format("'{0}'", EscapeSqlText(item));
            }
            StringBuilder sql = new StringBuilder();
            if (emp_id_strs.Length > 0)
            {
                sql.Append("insert into [audit_emp_role] ");
                sql.Append("([emp_role_id],[emp_id],[role_id],[role_company_id],[add_date],[add_emp_id],[del_sign])");
                // Rows are copied from People rather than built from the arguments. Each new id
                // needs a People row with a matching Username, and ids without one are not added.
                // role_company_id takes the person's Company, emp_role_id comes from NEWID(), and
                // add_date comes from the server clock via GETDATE().
                sql.AppendFormat(" select NEWID(),Username,'{0}',Company,GETDATE(),'{1}',0 from People", role_id, EscapeSqlText(add_emp_id));
                sql.AppendFormat(" where Username in ({0}) ", emp_id_strs);
            }

            //替换情况操作
            if (UpdateTargetList.Count > 0)
            {
                foreach (var item in UpdateTargetList)
                {
                    // Existing pairs are revived with del_sign=0 and stamped with the adding
                    // employee. modify_date here comes from DateTime.Now on the application
                    // machine, formatted with s, not from the server clock.
                    sql.AppendFormat(" update [audit_emp_role] set [modify_emp_id]='{0}',[modify_date]='{1:s}',[del_sign]=0 ", EscapeSqlText(add_emp_id), DateTime.Now);
                    sql.AppendFormat(" where [role_id]='{0}' and [emp_id]='{1}';", role_id, EscapeSqlText(item));
                }
            }
            // The returned int is the helper's affected-row result for the whole batch of insert
            // and update statements.
            return ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(sql.ToString(), null);
        }

        /// <summary>
        /// 删除角色中的人员
        /// </summary>
        public int DelRoleEmp(string customerToken, Guid role_id, string del_emp_id, DateTime del_date, params string[] empID)
        {
            // An empty empID array returns 0 without a database call.
            if (empID.Length < 1)
                return 0;

            string emp_id_strs = string.Empty;
            // Builds the in-list inline: {"a","b"} gives "'a','b'", with each value escaped by
            // EscapeSqlText. role_id and the deleter details remain bound parameters.
            for (int i = 0; i < empID.Length; i++)
            {
                if (i > 0)
                    emp_id_strs += ",";
                emp_id_strs += string.Format("'{0}'", EscapeSqlText(empID[i]));
            }
            StringBuilder strSql = new StringBuilder();
            // This soft delete is scoped to one role. del_sign becomes 1, and modify_emp_id and
            // modify_date record who removed the members and when. Rows that are already deleted
            // are stamped again.
            strSql.Append("update audit_emp_role set del_sign=1,");
            strSql.Append("modify_emp_id=@del_emp_id,");
            strSql.Append("modify_date=@del_date");
            strSql.Append(" where role_id=@role_id ");
            SqlParameter[] parameters = {
					new SqlParameter("@del_date", SqlDbType.DateTime),
					new SqlParameter("@del_emp_id", SqlDbType.VarChar,128),
					new SqlParameter("@role_id", SqlDbType.UniqueIdentifier,16)};
            parameters[0].Value = del_date;
            parameters[1].Value = del_emp_id;
            parameters[2].Value = role_id;
            // The where clause already ends with a space, so this fragment can start with and.
            // Parameters match by name, so appending text after the array is built is fine.
            strSql.AppendFormat("and emp_id in ({0}) ", emp_id_strs);

            // The result is the helper's affected-row count. Ids not in the role add nothing to
            // it.
            return ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(strSql.ToString(), parameters);
        }

        /// <summary>
        /// 获取员工单位ID
        /// </summary>
        public string GetCompanyID(string customerToken, Guid cur_role_id, string emp_id)
        {
            // role_id and emp_id are formatted into the text (emp_id escaped) rather than bound.
            // del_sign is not checked, so a soft-deleted membership still answers.
            string sql = " select top 1 role_company_id from audit_emp_role where role_id='{0}' and emp_id='{1}' ";
            object value = ClassInstance.GetSqlHelper(customerToken).ExecuteScalar(string.Format(sql, cur_role_id, EscapeSqlText(emp_id)), null);
            // When no row matches, the method returns an empty string, which callers cannot tell
            // apart from a stored empty company id.
            if (value == null)
                return string.Empty;

            return value.ToString();
        }

        /// <summary>
        /// 是否有人员内的人员
        /// </summary>
        /// <param name="isAll">是否查询所有，否则为查询未删除的</param>
        public bool HasEmp(string customerToken, Guid role_id, string emp_id, bool isAll)
        {
            string sql = " select top 1 emp_role_id from audit_emp_role where role_id=@role_id and emp_id=@emp_id  ";
            // With isAll false, only active rows (del_sign=0) count. With isAll true, a
            // soft-deleted pair also makes the result true.
            if (!isAll)
            {
                sql += "and del_sign=0 ";
            }

            SqlParameter[] parameters = { 
                                            new SqlParameter("@role_id",role_id),
                                            new SqlParameter("@emp_id",emp_id),
                                        };
            object value = ClassInstance.GetSqlHelper(customerToken).ExecuteScalar(sql, parameters);
            // A matching row returns its emp_role_id, so a non-null scalar means the pair was
            // found.
            return value != null;
        }


        internal bool UpdateField(string customerToken, Guid emp_role_id, string fieldName, string fieldValue)
        {

            StringBuilder strSql = new StringBuilder();
            // fieldName goes inside square brackets as a column name and emp_role_id is formatted
            // in. Only the new value is a parameter, and it is passed as a string.
            strSql.AppendFormat("update [audit_emp_role] set [{0}]=@value where [emp_role_id]='{1}' ", fieldName, emp_role_id);
            SqlParameter parame = new SqlParameter("@value", fieldValue);

            int rows = ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(strSql.ToString(), new SqlParameter[] { parame });
            return rows > 0;
        }

        internal bool UpdateField(string customerToken, Guid role_id, string empID, string fieldName, string fieldValue)
        {

            StringBuilder strSql = new StringBuilder();
            // Same single-column update, keyed by role_id and emp_id instead. Without a del_sign
            // filter, it also changes soft-deleted rows.
            strSql.AppendFormat("update [audit_emp_role] set [{0}]=@value where [role_id]='{1}' and [emp_id]=@emp_id ", fieldName, role_id);
            SqlParameter[] parame = { 
                                        new SqlParameter("@value", fieldValue),
                                        new SqlParameter("@emp_id", empID),
                                    };
            int rows = ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(strSql.ToString(), parame);
            return rows > 0;
        }

        public bool UpdateEmpCompanyID(string customerToken, Guid role_id, string empID, string emp_company_id)
        {
            // Checks the pair first, deleted or not, and returns false without an update when it
            // is missing. The check and the update are separate round trips.
            if (Exists(customerToken, role_id, empID))
            {
                return UpdateField(customerToken, role_id, empID, "role_company_id", emp_company_id);
            }
            return false;
        }

        /// <summary>
        /// 判断角色是否能管理下级单位
        /// </summary>
        public bool CanCovernCompanyUnderRole(string customerToken, Guid role_id, string emp_id, string company_id)
        {
            // Only active memberships (del_sign=0) count. A member governs company_id when it
            // equals role_company_id or starts with role_company_id followed by ':', so ids act as
            // colon-separated paths. With role_company_id "A:B", the values "A:B" and "A:B:C"
            // match, while "A" and "A:BC" do not.
            string sql = "select count(1) from audit_emp_role where [role_id]=@role_id and [emp_id]=@emp_id and [del_sign]=0 and (@company_id like [role_company_id]+':%' or [role_company_id]=@company_id)";
            SqlParameter[] parameters = 
                {
                    new SqlParameter("@role_id", role_id),
                    new SqlParameter("@emp_id", emp_id),
                    new SqlParameter("@company_id", company_id)
                };
            return SqlHelper_Extend.Exists(ClassInstance.GetSqlHelper(customerToken), sql, parameters);
        }

        /// <summary>
        /// 获取列表数据(友好数据，获取员工名称等友好信息)
        /// </summary>
        public DataTable GetListOfFrindlyData(string customerToken, Guid role_id, string emp_id, string emp_name, string company_id, string sortField, string sortType, PageInfo pageInfo)
        {
            StringBuilder strSql = new StringBuilder();
            // Only active rows of the given role are listed. The left joins keep members with no
            // People row, or whose person has no Company row; emp_name and emp_company are then
            // NULL.
            strSql.Append(@"
select 
    [audit_emp_role].emp_role_id,
    [audit_emp_role].emp_id,
    [People].[Name] as 'emp_name',
    [Company].[Name] as 'emp_company',

    [audit_emp_role].role_id,
    [audit_emp_role].role_company_id,
    [audit_emp_role].add_date,
    [audit_emp_role].add_emp_id,

    [audit_emp_role].modify_date,
    [audit_emp_role].modify_emp_id,
    [audit_emp_role].del_sign 
from 
    [audit_emp_role]
    left join [People] on [audit_emp_role].emp_id=[People].username 
    left join [Company] on [People].[Company]=[Company].[ID]
where 
    [audit_emp_role].role_id=@role_id and 
    [audit_emp_role].del_sign=0 ");
            // Each filter is added only when its argument is non-blank. The parameter array below
            // always carries all four values regardless.
            if (!string.IsNullOrWhiteSpace(emp_id))
            {
                strSql.Append(" and [audit_emp_role].emp_id=@emp_id ");
            }
            if (!string.IsNullOrWhiteSpace(emp_name))
            {
                // The name filter is a contains match, built by wrapping @emp_name in % on both
                // sides inside the SQL.
                strSql.Append(" and [People].[Name] like ('%'+@emp_name+'%') ");
            }
            if (!string.IsNullOrWhiteSpace(company_id))
            {
                // Filters on the person's own People.Company, not on role_company_id. It matches
                // that company and any below it, using the same colon-prefix rule as
                // CanCovernCompanyUnderRole.
                strSql.Append(" and ([People].Company=@company_id or [People].Company like (@company_id+':%')) ");
            }
            SqlParameter[] parameters = 
                {
                    new SqlParameter("@role_id", role_id),
                    new SqlParameter("@emp_id", emp_id),
                    new SqlParameter("@emp_name", emp_name),
                    new SqlParameter("@company_id", company_id)
                };

            // sortField applies only when pageInfo has no first sort field yet. sortType is parsed
            // case-insensitively into SortType, so "desc" gives DESC, while null or unknown text
            // gives ASC.
            if (pageInfo != null && string.IsNullOrWhiteSpace(pageInfo.SortField1) && !string.IsNullOrWhiteSpace(sortField))
            {
                pageInfo.SortField1 = sortField;
                pageInfo.SortType1 = Enum.TryParse(sortType, true, out SortType type) ? type : SortType.ASC;
            }
            //设置默认排序
            if (pageInfo != null && string.IsNullOrWhiteSpace(pageInfo.SortField1))
            {
                // With no sort field from either source, sorting falls back to emp_role_id
                // ascending, written into the caller's pageInfo.
                pageInfo.SortField1 = "emp_role_id";
                pageInfo.SortType1 = SortType.ASC;
            }
            // The same parameter array goes to DoPageInfo and to ExecuteDataTable, so the filter
            // placeholders are bound in the paged statement.
            string pagingSql = SqlHelper_Extend.DoPageInfo(ClassInstance.GetSqlHelper(customerToken), strSql.ToString(), parameters, pageInfo);
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(pagingSql, parameters);
        }

        #endregion  BasicMethod

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            // Doubling each single quote lets the text sit inside a '...' literal, so a'b becomes
            // a''b. Null stays null, and a null argument to AppendFormat or string.Format prints
            // as empty, giving ''.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
