/*
 * Reads and writes rows of the audit_role_info table on SQL Server, and looks up which of those
 * roles an employee holds through audit_emp_role. Each method builds its SQL text, binds typed
 * SqlParameters where it uses them, and runs it on the helper returned by
 * ClassInstance.GetSqlHelper(customerToken), so the token chooses the database on every call. Add
 * and Update copy model properties into columns, and GetModel copies one row back into a model.
 * The GetList overloads return DataTables for a filtered list, a top-N ordered list, and a paged
 * list built by SqlHelper_Extend.DoPageInfo. Delete removes a row, while DeleteList only sets
 * del_sign to 1.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using TortaVia.Utility.DataBase;
using TortaVia.NetTrmp.Audit.IDAL;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Audit.Model;

namespace TortaVia.NetTrmp.Audit.SQLServerDAL
{
    /// <summary>
    /// 数据访问类:AuditRoleInfo
    /// </summary>
    public class AuditRoleInfo : IRoleInfo
    {
        /// <summary>
        /// The class has no fields, and every method fetches its helper from the token it is given,
        /// so one instance can serve callers with different tokens.
        /// </summary>
        public AuditRoleInfo()
        { }
        #region  BasicMethod

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool Exists(string customerToken, Guid role_id)
        {
            // Counts the rows that match the key, and SqlHelper_Extend.Exists turns that query
            // into the bool that is returned unchanged.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(1) from audit_role_info");
            strSql.Append(" where role_id=@role_id ");
            SqlParameter[] parameters = {
					new SqlParameter("@role_id", SqlDbType.UniqueIdentifier,16)			};
            parameters[0].Value = role_id;

            return SqlHelper_Extend.Exists(ClassInstance.GetSqlHelper(customerToken), strSql.ToString(), parameters);
        }
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool Add(string customerToken, Model.AuditRoleInfo model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into audit_role_info(");
            strSql.Append("role_id,role_name,role_remark,is_system,add_date,add_emp_id,modify_date,modify_emp_id,del_sign)");
            strSql.Append(" values (");
            strSql.Append("@role_id,@role_name,@role_remark,@is_system,@add_date,@add_emp_id,@modify_date,@modify_emp_id,@del_sign)");
            // The array order fixes the indexes used below: index 0 is the key, role_name and
            // role_remark allow up to 512 characters, and the emp id columns allow up to 64.
            SqlParameter[] parameters = {
					new SqlParameter("@role_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@role_name", SqlDbType.NVarChar,512),
					new SqlParameter("@role_remark", SqlDbType.NVarChar,512),
					new SqlParameter("@is_system", SqlDbType.Bit,1),
					new SqlParameter("@add_date", SqlDbType.DateTime),
					new SqlParameter("@add_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@modify_date", SqlDbType.DateTime),
					new SqlParameter("@modify_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@del_sign", SqlDbType.Int,4)};
            parameters[0].Value = model.RoleId;
            parameters[1].Value = model.RoleName;
            parameters[2].Value = model.RoleRemark;
            parameters[3].Value = model.IsSystem;
            parameters[4].Value = model.AddDate;
            parameters[5].Value = model.AddEmpId;
            // ModifyDate is nullable, and DBNull.Value stores SQL NULL; SqlClient does not send a
            // parameter whose Value is left null.
            if (model.ModifyDate != null)
                parameters[6].Value = model.ModifyDate.Value;
            else
                parameters[6].Value = DBNull.Value;
            parameters[7].Value = model.ModifyEmpId;
            // IsDeleted is stored as del_sign 1 or 0, and GetModel reads only the value 1 back as
            // deleted.
            parameters[8].Value = model.IsDeleted ? 1 : 0;

            // An insert that affects at least one row returns true.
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
        /// 更新一条数据
        /// </summary>
        public bool Update(string customerToken, Model.AuditRoleInfo model)
        {
            // Every column except the key is overwritten, including add_date and add_emp_id, so
            // the model must carry the stored values for those or they are replaced.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update audit_role_info set ");
            strSql.Append("role_name=@role_name,");
            strSql.Append("role_remark=@role_remark,");
            strSql.Append("is_system=@is_system,");
            strSql.Append("add_date=@add_date,");
            strSql.Append("add_emp_id=@add_emp_id,");
            strSql.Append("modify_date=@modify_date,");
            strSql.Append("modify_emp_id=@modify_emp_id,");
            strSql.Append("del_sign=@del_sign");
            strSql.Append(" where role_id=@role_id ");
            // Unlike Add, @role_id comes last here, so index 8 holds the key for the where clause.
            SqlParameter[] parameters = {
					new SqlParameter("@role_name", SqlDbType.NVarChar,512),
					new SqlParameter("@role_remark", SqlDbType.NVarChar,512),
					new SqlParameter("@is_system", SqlDbType.Bit,1),
					new SqlParameter("@add_date", SqlDbType.DateTime),
					new SqlParameter("@add_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@modify_date", SqlDbType.DateTime),
					new SqlParameter("@modify_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@del_sign", SqlDbType.Int,4),
					new SqlParameter("@role_id", SqlDbType.UniqueIdentifier,16)};
            parameters[0].Value = model.RoleName;
            parameters[1].Value = model.RoleRemark;
            parameters[2].Value = model.IsSystem;
            parameters[3].Value = model.AddDate;
            parameters[4].Value = model.AddEmpId;
            if (model.ModifyDate != null)
                parameters[5].Value = model.ModifyDate.Value;
            else
                parameters[5].Value = DBNull.Value;
            parameters[6].Value = model.ModifyEmpId;
            parameters[7].Value = model.IsDeleted ? 1 : 0;
            parameters[8].Value = model.RoleId;

            int rows = ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(strSql.ToString(), parameters, CommandType.Text);
            // Returns false when no row has the given role_id.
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
        public bool Delete(string customerToken, Guid role_id)
        {

            // Removes the row itself, whereas DeleteList keeps rows and only marks them.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from audit_role_info ");
            strSql.Append(" where role_id=@role_id ");
            SqlParameter[] parameters = {
					new SqlParameter("@role_id", SqlDbType.UniqueIdentifier,16)			};
            parameters[0].Value = role_id;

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
        /// 得到一个对象实体
        /// </summary>
        public Model.AuditRoleInfo GetModel(string customerToken, Guid role_id)
        {

            StringBuilder strSql = new StringBuilder();
            // top 1 limits the read to a single row even if several rows share the role_id.
            strSql.Append("select  top 1 role_id,role_name,role_remark,is_system,add_date,add_emp_id,modify_date,modify_emp_id,del_sign from audit_role_info ");
            strSql.Append(" where role_id=@role_id ");
            SqlParameter[] parameters = {
					new SqlParameter("@role_id", SqlDbType.UniqueIdentifier,16)			};
            parameters[0].Value = role_id;

            // The model is created before the query runs, but it is returned only when a row comes
            // back; with no row the method returns null.
            Model.AuditRoleInfo model = new Model.AuditRoleInfo();
            DataTable ds = ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString(), parameters, CommandType.Text);
            if (ds.Rows.Count > 0)
            {
                // Each column is read through ToString, and DBNull gives an empty string, so a
                // NULL column leaves that model property at its default value.
                if (!string.IsNullOrEmpty(ds.Rows[0]["role_id"].ToString()))
                {
                    model.RoleId = new Guid(ds.Rows[0]["role_id"].ToString());
                }
                if (!string.IsNullOrEmpty(ds.Rows[0]["role_name"].ToString()))
                {
                    model.RoleName = ds.Rows[0]["role_name"].ToString();
                }
                if (!string.IsNullOrEmpty(ds.Rows[0]["role_remark"].ToString()))
                {
                    model.RoleRemark = ds.Rows[0]["role_remark"].ToString();
                }
                if (!string.IsNullOrEmpty(ds.Rows[0]["is_system"].ToString()))
                {
                    // A bit column's ToString gives "True" or "False", so the lower-cased compare
                    // matches "true", and "1" is accepted as well; for example, bit 1 gives
                    // "True", then "true", then IsSystem = true.
                    if ((ds.Rows[0]["is_system"].ToString() == "1") || (ds.Rows[0]["is_system"].ToString().ToLower() == "true"))
                    {
                        model.IsSystem = true;
                    }
                    else
                    {
                        model.IsSystem = false;
                    }
                }
                if (!string.IsNullOrEmpty(ds.Rows[0]["add_date"].ToString()))
                {
                    // The date goes through its default string form and back, which keeps only
                    // whole seconds, so milliseconds are lost.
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
                    // Only del_sign 1 marks the model deleted; 0, or any other number such as 2,
                    // gives false.
                    model.IsDeleted = int.Parse(ds.Rows[0]["del_sign"].ToString()) == 1;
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
            // strWhere is appended as raw SQL after "where" and no parameters are bound; empty or
            // whitespace returns every row, and null throws at Trim.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select role_id,role_name,role_remark,is_system,add_date,add_emp_id,modify_date,modify_emp_id,del_sign ");
            strSql.Append(" FROM audit_role_info ");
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
            // A Top of 0 or less leaves out the clause and returns all matching rows; Top = 10
            // gives "select  top 10 role_id,...".
            if (Top > 0)
            {
                strSql.Append(" top " + Top.ToString());
            }
            strSql.Append(" role_id,role_name,role_remark,is_system,add_date,add_emp_id,modify_date,modify_emp_id,del_sign ");
            strSql.Append(" FROM audit_role_info ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            // The order by clause is always written, so filedOrder has to name at least one
            // column.
            strSql.Append(" order by " + filedOrder);
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString(), null, CommandType.Text);
        }

        /// <summary>
        /// 获得查询分页数据(这个方法是SQLHelper_Extend类里的)
        /// </summary>
        public DataTable GetList(string customerToken, string strWhere, PageInfo pageInfo)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select role_id,role_name,role_remark,is_system,add_date,add_emp_id,modify_date,modify_emp_id,del_sign ");
            strSql.Append(" FROM audit_role_info ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            // When the caller gave no first sort field, sorting defaults to role_name and then
            // role_id, both ascending; role_id orders rows with the same name. These defaults are
            // written into the caller's PageInfo and stay there after the call.
            if (pageInfo != null && string.IsNullOrWhiteSpace(pageInfo.SortField1))
            {
                pageInfo.SortField1 = "role_name";
                pageInfo.SortType1 = Common.Enums.SortType.ASC;
                pageInfo.SortField2 = "role_id";
                pageInfo.SortType2 = Common.Enums.SortType.ASC;
            }
            // The base select, with its where clause, is given to DoPageInfo to build the final
            // paged statement, which then runs on a helper fetched again from the same token.
            string fullSql = SqlHelper_Extend.DoPageInfo(ClassInstance.GetSqlHelper(customerToken), strSql.ToString(), null, pageInfo);
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(fullSql, null, CommandType.Text);
        }
        /// <summary>
        /// 根据角色ID得到对应的角色名
        /// </summary>
        /// <param name="customerToken"></param>
        /// <param name="role_id"></param>
        /// <returns></returns>
        public string GetRoleName(string customerToken, Guid role_id)
        {
            // The Guid is formatted into the text as a quoted literal, and when no row matches,
            // the result is an empty string.
            string strSql = String.Format("select  top 1 role_name from audit_role_info where role_id='{0}' ", role_id);
            object obj = ClassInstance.GetSqlHelper(customerToken).ExecuteScalar(strSql, null, CommandType.Text, null);
            if (obj == null) return string.Empty;
            else return obj.ToString();
        }

        /// <summary>
        /// (自定义)批量删除角色(就是把删除标记设为删除)
        /// </summary>
        /// <param name="customerToken"></param>
        /// <param name="role_idlist"></param>
        /// <returns></returns>
        public bool DeleteList(string customerToken, string role_idlist)
        {
            // Marks roles as deleted by setting del_sign to 1 and keeps the rows, so they can
            // still be found by id.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update audit_role_info set del_sign=1 ");
            var parameters = new List<SqlParameter>();
            var paramNames = new List<string>();
            // The list is comma-separated and null counts as empty; each item loses its spaces and
            // single quotes, so "'a', 'b'" works, and blank items are skipped. Guid.Parse throws
            // FormatException on an item that is not a GUID, before any SQL runs.
            foreach (string item in (role_idlist ?? string.Empty).Split(','))
            {
                string value = item.Trim().Trim('\'').Trim();
                if (value.Length == 0)
                    continue;
                // Parameter names are numbered by how many came before, so two ids produce "where
                // role_id in (@role_id0,@role_id1)".
                string paramName = "@role_id" + parameters.Count;
                SqlParameter parameter = new SqlParameter(paramName, SqlDbType.UniqueIdentifier, 16);
                parameter.Value = Guid.Parse(value);
                parameters.Add(parameter);
                paramNames.Add(paramName);
            }
            // If no id was usable, the method returns false without touching the database, which
            // also avoids writing an empty "in ()" list.
            if (parameters.Count == 0)
            {
                return false;
            }
            strSql.Append(" where role_id in (" + string.Join(",", paramNames) + ")");
            // Returns true when at least one listed row was updated; rows whose del_sign is
            // already 1 are updated again and count too.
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
        /// 查询审批流角色对应的审批员
        /// </summary>
        /// <param name="customerToken"></param>
        /// <param name="userName">员工编号</param>
        /// <returns>DataTable</returns>
        public DataTable GetAuditRole(string customerToken, string userName)
        {
            // The four role names are fixed in the SQL, and emp_id must match exactly; a null
            // userName is bound as an empty string, so @emp_id always has a value.
            string sqlText = "SELECT * from audit_role_info  info left join  audit_emp_role \r\nroles ON info.role_id = roles.role_id where (info.role_name = '部门(单位)领导' or " +
                    "  info.role_name = '人力资源部培训管理科审核' or   info.role_name = '单位主管领导' or info.role_name = '组织部（干部部）人才开发科') and  roles.emp_id=@emp_id";
            SqlParameter[] parameters = {
					new SqlParameter("@emp_id", userName ?? string.Empty)			};
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(sqlText, parameters, CommandType.Text);
        }

        /// <summary>
        ///获取员工的角色信息
        ///</summary>
        ///
        public DataTable GetAuditRoleData(string customerToken, string[] roleName, string userName)
        {
            // "where 1=1" lets each optional filter below begin with AND, whether or not an
            // earlier one was added.
            StringBuilder strSql = new StringBuilder();
            var parameters = new List<SqlParameter>();
            strSql.Append("SELECT * from audit_role_info  info left join  audit_emp_role roles ON info.role_id = roles.role_id where 1=1 ");
            if (roleName != null && roleName.Length > 0)
            {
                strSql.Append(" AND ( ");
                // Builds one OR group of names; ["A","B"] gives "( info.role_name = @role_name0 or
                // info.role_name = @role_name1 )". A null or empty array adds no name filter, and
                // null entries are compared as empty strings.
                for (var i = 0; i < roleName.Length; i++)
                {
                    string paramName = "@role_name" + i;
                    if (i == 0)
                        strSql.Append(" info.role_name = " + paramName + " ");
                    else
                        strSql.Append(" or info.role_name = " + paramName + " ");
                    parameters.Add(new SqlParameter(paramName, roleName[i] ?? string.Empty));
                }
                strSql.Append(" ) ");
            }

            // A null userName leaves out the employee filter. Otherwise LIKE is used, so a caller
            // can pass % wildcards; without wildcards it matches the exact value.
            if (userName != null)
            {
                strSql.Append(" AND roles.emp_id like @emp_id ");
                parameters.Add(new SqlParameter("@emp_id", userName));
            }
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString(), parameters, CommandType.Text);
        }
        #endregion  BasicMethod
    }
}
