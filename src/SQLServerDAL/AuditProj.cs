/*
 * Reads and writes rows of the audit_proj table, resolving a SQL helper from the customer token on
 * each call, so the class holds no state and calls need no set order. The basic methods check
 * existence, insert, overwrite a row by proj_id, soft-delete by setting del_sign to 1, and list
 * rows with caller-supplied filter, top and order text or through SqlHelper_Extend paging. The
 * extension methods join audit_proj with role, selected-role, consult and process tables to find
 * who acts on a project's current step, who acted since the last non-passed result, which
 * consultations still lack a note, and a step timeline. GetModel maps one row back into a
 * Model.AuditProj.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.Utility.DataBase;
using System.Collections.Generic;
namespace TortaVia.NetTrmp.Audit.SQLServerDAL
{
    /// <summary>
    /// 数据访问类:AuditProj
    /// </summary>
    public partial class AuditProj : IDAL.IProj
    {
        /// <summary>
        /// Empty constructor; each operation gets its own helper from the customer token it is
        /// given.
        /// </summary>
        public AuditProj()
		{
        }


        #region  BasicMethod

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool Exists(string customerToken, Guid proj_id)
        {
            // Counts rows with this id without checking del_sign, so a soft-deleted project still
            // counts as existing; SqlHelper_Extend.Exists turns the count into the boolean.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(1) from audit_proj");
            strSql.Append(" where proj_id=@proj_id ");
            SqlParameter[] parameters = {
					new SqlParameter("@proj_id", SqlDbType.UniqueIdentifier,16)			};
            parameters[0].Value = proj_id;
            return SqlHelper_Extend.Exists(ClassInstance.GetSqlHelper(customerToken), strSql.ToString(), parameters);
        }
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool Add(string customerToken, Model.AuditProj model)
        {
            // Writes all 21 columns, including add_date, which Update never changes afterwards.
            // The SQL binds parameters by name, so the array order below only matters for the
            // index-based assignments that follow.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into audit_proj(");
            strSql.Append("proj_id,proj_name,type_id,flow_id,step_id,role_id,step_num,step_agree_no,company_id,table_name,key_name,audit_name,audit_value,year_info,add_emp_id,add_date,modify_date,del_sign,url_preview,bll_typefullname,bll_assembly)");
            strSql.Append(" values (");
            strSql.Append("@proj_id,@proj_name,@type_id,@flow_id,@step_id,@role_id,@step_num,@step_agree_no,@company_id,@table_name,@key_name,@audit_name,@audit_value,@year_info,@add_emp_id,@add_date,@modify_date,@del_sign,@url_preview,@bll_typefullname,@bll_assembly)");
            SqlParameter[] parameters = {
					new SqlParameter("@proj_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@proj_name", SqlDbType.NVarChar,1024),
					new SqlParameter("@type_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@flow_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@step_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@role_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@step_num", SqlDbType.Int,4),
					new SqlParameter("@step_agree_no", SqlDbType.Int,4),
					new SqlParameter("@company_id", SqlDbType.VarChar,1024),
					new SqlParameter("@table_name", SqlDbType.VarChar,128),
					new SqlParameter("@key_name", SqlDbType.VarChar,64),
					new SqlParameter("@audit_name", SqlDbType.VarChar,64),
					new SqlParameter("@year_info", SqlDbType.Int,4),
					new SqlParameter("@add_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@add_date", SqlDbType.DateTime),
					new SqlParameter("@modify_date", SqlDbType.DateTime),
					new SqlParameter("@del_sign", SqlDbType.Int,4),
					new SqlParameter("@url_preview", SqlDbType.VarChar,1024),
					new SqlParameter("@bll_typefullname", SqlDbType.VarChar,128),
					new SqlParameter("@bll_assembly", SqlDbType.VarChar,128),
					new SqlParameter("@audit_value", SqlDbType.Int)
			};
            // Indexes follow the parameter array, not the column list: @audit_value is declared
            // last, so it is set at index 20 even though its column comes earlier. Reordering the
            // array without renumbering these lines would send values to the wrong parameters.
            parameters[0].Value = model.ProjId;
            parameters[1].Value = model.ProjName;
            parameters[2].Value = model.TypeId;
            parameters[3].Value = model.FlowId;
            parameters[4].Value = model.StepId;
            parameters[5].Value = model.RoleId;
            parameters[6].Value = model.StepNum;
            parameters[7].Value = model.StepAgreeNo;
            parameters[8].Value = model.CompanyId;
            parameters[9].Value = model.TableName;
            parameters[10].Value = model.KeyName;
            parameters[11].Value = model.AuditName;
            parameters[12].Value = model.YearInfo;
            parameters[13].Value = model.AddEmpId;
            parameters[14].Value = model.AddDate;
            // A parameter whose Value is null counts as not supplied, so a missing modify date is
            // sent as DBNull.Value, which stores SQL NULL.
            if (model.ModifyDate != null)
            {
                parameters[15].Value = model.ModifyDate;
            }
            else
            {
                parameters[15].Value = DBNull.Value;
            }
            parameters[16].Value = model.DelSign;
            // A null preview URL is stored as SQL NULL here, while Update stores an empty string
            // in the same case.
            if (model.UrlPreview == null)
            {
                parameters[17].Value = DBNull.Value;
            }
            else
            {
                parameters[17].Value = model.UrlPreview;
            }
            parameters[18].Value = model.BllTypeFullName;
            parameters[19].Value = model.BllAssembly;
            parameters[20].Value = model.AuditValue;

            int rows = ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(strSql.ToString(), parameters);
            // True only when the insert affected at least one row.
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
        public bool Update(string customerToken, Model.AuditProj model)
        {
            // Overwrites every column except proj_id and add_date on the row with this id.
            // del_sign is not checked, so soft-deleted rows are updated too, and del_sign itself
            // is rewritten from the model, which can restore a deleted row. Returns false when no
            // row has the id.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update audit_proj set ");
            strSql.Append("proj_name=@proj_name,");
            strSql.Append("type_id=@type_id,");
            strSql.Append("flow_id=@flow_id,");
            strSql.Append("step_id=@step_id,");
            strSql.Append("role_id=@role_id,");
            strSql.Append("step_num=@step_num,");
            strSql.Append("step_agree_no=@step_agree_no,");
            strSql.Append("company_id=@company_id,");
            strSql.Append("table_name=@table_name,");
            strSql.Append("key_name=@key_name,");
            strSql.Append("audit_name=@audit_name,");
            strSql.Append("audit_value=@audit_value,");
            strSql.Append("year_info=@year_info,");
            strSql.Append("add_emp_id=@add_emp_id,");
            strSql.Append("modify_date=@modify_date,");
            strSql.Append("del_sign=@del_sign,");
            strSql.Append("url_preview=@url_preview,");
            strSql.Append("bll_typefullname=@bll_typefullname,");
            strSql.Append("bll_assembly=@bll_assembly");
            strSql.Append(" where proj_id=@proj_id ");
            SqlParameter[] parameters = {
					new SqlParameter("@proj_name", SqlDbType.NVarChar,1024),
					new SqlParameter("@type_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@flow_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@step_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@role_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@step_num", SqlDbType.Int,4),
					new SqlParameter("@step_agree_no", SqlDbType.Int,4),
					new SqlParameter("@company_id", SqlDbType.VarChar,1024),
					new SqlParameter("@table_name", SqlDbType.VarChar,128),
					new SqlParameter("@key_name", SqlDbType.VarChar,64),
					new SqlParameter("@audit_name", SqlDbType.VarChar,64),
					new SqlParameter("@year_info", SqlDbType.Int,4),
					new SqlParameter("@add_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@modify_date", SqlDbType.DateTime),
					new SqlParameter("@del_sign", SqlDbType.Int,4),
					new SqlParameter("@proj_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@url_preview", SqlDbType.VarChar,1024),
					new SqlParameter("@bll_typefullname", SqlDbType.VarChar,128),
					new SqlParameter("@bll_assembly", SqlDbType.VarChar,128),
					new SqlParameter("@audit_value", SqlDbType.Int)

};
            // This array has its own layout: @proj_id sits at index 15 and @audit_value at 19.
            // These indexes are independent of the ones in Add.
            parameters[0].Value = model.ProjName;
            parameters[1].Value = model.TypeId;
            parameters[2].Value = model.FlowId;
            parameters[3].Value = model.StepId;
            parameters[4].Value = model.RoleId;
            parameters[5].Value = model.StepNum;
            parameters[6].Value = model.StepAgreeNo;
            parameters[7].Value = model.CompanyId;
            parameters[8].Value = model.TableName;
            parameters[9].Value = model.KeyName;
            parameters[10].Value = model.AuditName;
            parameters[11].Value = model.YearInfo;
            parameters[12].Value = model.AddEmpId;
            // As in Add, a null modify date must become DBNull.Value so the parameter is still
            // supplied.
            if (model.ModifyDate != null)
            {
                parameters[13].Value = model.ModifyDate;
            }
            else
            {
                parameters[13].Value = DBNull.Value;
            }
            parameters[14].Value = model.DelSign;
            parameters[15].Value = model.ProjId;
            // A null URL becomes an empty string. GetModel skips empty text, so a row written here
            // and one written with NULL by Add both read back with UrlPreview left at its default.
            parameters[16].Value = model.UrlPreview ?? "";
            parameters[17].Value = model.BllTypeFullName;
            parameters[18].Value = model.BllAssembly;
            parameters[19].Value = model.AuditValue;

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
        public bool Delete(string customerToken, Guid proj_id)
        {

            // Soft delete: the row stays and del_sign becomes 1. GetModel with hasAll false, the
            // people lookups and GetProjsToConsult then ignore it. Repeating the call on an
            // already deleted row still matches it and returns true.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update audit_proj set [del_sign]=1 ");
            strSql.Append(" where proj_id=@proj_id ");
            SqlParameter[] parameters = {
					new SqlParameter("@proj_id", SqlDbType.UniqueIdentifier,16)			};
            parameters[0].Value = proj_id;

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
        /// 批量删除数据
        /// </summary>
        public bool DeleteList(string customerToken, string proj_idlist)
        {
            // Soft-deletes every id in a comma-separated list in a single statement.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update audit_proj set [del_sign]=1 ");
            List<SqlParameter> parameters = new List<SqlParameter>();
            List<string> names = new List<string>();
            // A null list is treated as empty. Each item is trimmed of spaces and then of single
            // quotes, so "'id1', id2" works, and items that are not Guids are skipped silently.
            // For example, "'id1', junk, id2" yields two parameters.
            foreach (string item in (proj_idlist ?? "").Split(','))
            {
                Guid id;
                if (Guid.TryParse(item.Trim().Trim('\''), out id))
                {
                    // Names come from the current parameter count, giving @proj_id0, @proj_id1 and
                    // so on, each unique. A repeated id just gets a second parameter, which is
                    // harmless inside IN.
                    string name = "@proj_id" + parameters.Count;
                    names.Add(name);
                    parameters.Add(new SqlParameter(name, SqlDbType.UniqueIdentifier) { Value = id });
                }
            }
            // With no valid id the method returns false without querying, since "in ()" would not
            // be valid SQL.
            if (parameters.Count == 0)
            {
                return false;
            }
            // For two valid ids this produces " where proj_id in (@proj_id0,@proj_id1)".
            strSql.Append(" where proj_id in (" + string.Join(",", names) + ")");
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
        /// 获得数据列表
        /// </summary>
        public DataTable GetList(string customerToken,string strWhere)
        {
            // strWhere goes in as written after "where" and must be a complete condition. It must
            // not be null, because Trim is called on it. An empty or blank value returns every
            // row, soft-deleted ones included, because del_sign is not filtered.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select proj_id,proj_name,type_id,flow_id,step_id,role_id,step_num,step_agree_no,company_id,table_name,key_name,audit_name,audit_value,year_info,add_emp_id,add_date,modify_date,del_sign,url_preview,bll_typefullname,bll_assembly ");
            strSql.Append(" FROM audit_proj ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString());
        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public DataTable GetList(string customerToken,int Top, string strWhere, string filedOrder)
        {
            // Top above 0 adds "top N"; 0 or a negative value returns all matching rows.
            // filedOrder is always appended after "order by", so it must hold at least one sort
            // expression.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select ");
            if (Top > 0)
            {
                strSql.Append(" top " + Top.ToString());
            }
            strSql.Append(" proj_id,proj_name,type_id,flow_id,step_id,role_id,step_num,step_agree_no,company_id,table_name,key_name,audit_name,audit_value,year_info,add_emp_id,add_date,modify_date,del_sign,url_preview,bll_typefullname,bll_assembly ");
            strSql.Append(" FROM audit_proj ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            strSql.Append(" order by " + filedOrder);
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString());
        }

        /// <summary>
        /// 分页获取数据列表
        /// </summary>
        public DataTable GetList(string customerToken, string strWhere, PageInfo pageInfo)
        {
            // The filter text is handled as in the other overloads; ordering and page limits come
            // from pageInfo through SqlHelper_Extend.DoPageInfo.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select proj_id,proj_name,type_id,flow_id,step_id,role_id,step_num,step_agree_no,company_id,table_name,key_name,audit_name,audit_value,year_info,add_emp_id,add_date,modify_date,del_sign,url_preview,bll_typefullname,bll_assembly ");
            strSql.Append(" FROM audit_proj ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            // When the caller gives no primary sort field, the caller's own pageInfo is filled in
            // with proj_name ascending, then proj_id ascending. proj_id breaks ties between equal
            // names, which keeps rows in a fixed order from page to page. A null pageInfo skips
            // this and is passed on as it is.
            if (pageInfo != null && string.IsNullOrWhiteSpace(pageInfo.SortField1))
            {
                pageInfo.SortField1 = "proj_name";
                pageInfo.SortType1 = SortType.Asc;
                pageInfo.SortField2 = "proj_id";
                pageInfo.SortType2 = SortType.Asc;
            }

             // The base query goes to DoPageInfo with a null parameter argument. The SQL string it
             // returns is then run on a helper resolved again from the same token.
             var sql = SqlHelper_Extend.DoPageInfo(ClassInstance.GetSqlHelper(customerToken), strSql.ToString(), null, pageInfo);

             return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(sql);
        }

        #endregion  BasicMethod
        #region  ExtensionMethod

        public string GetProjName(string customerToken, Guid proj_id)
        {
            // Looks up the name by id with the Guid formatted into the text, without checking
            // del_sign, so soft-deleted projects still return their name.
            string strSql = string.Format("select top 1 [proj_name] from [audit_proj] where [proj_id]='{0}' ", proj_id);
            object resultObj = ClassInstance.GetSqlHelper(customerToken).ExecuteScalar(strSql);
            // A null scalar result gives an empty string; any other value is returned as its text.
            if (resultObj == null)
                return string.Empty;
            else
                return resultObj.ToString();
        }

        /// <summary>
        /// 获取下一步操作的责任人列表
        /// </summary>
        public string[] GetNextAuditPeopleList(string customerToken, Guid proj_id)
        {
            // Combines two groups of people. The first half takes members of the role stored on
            // the project through audit_emp_role. The second takes people picked for the project's
            // current step in audit_emp_selectrole. Both halves keep only rows with del_sign 0 on
            // each side, and the union drops ids that appear in both.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select distinct b.[emp_id] from [audit_proj] a ");
            strSql.AppendFormat(" inner join [audit_emp_role] b on a.[role_id]=b.[role_id] and a.[proj_id]='{0}' and a.[del_sign]=0 and b.[del_sign]=0 ", proj_id);
            // Company rule: a person's role company matches when it equals the project's
            // company_id or is its prefix followed by a colon. For example, role company "A01"
            // matches projects "A01" and "A01:02" but not "A012".
            strSql.Append(" where (a.company_id=b.[role_company_id] or a.[company_id] like (b.[role_company_id]+':%')) ");
            strSql.Append(" union ");
            strSql.Append("select b.emp_id  from audit_proj a ");
            strSql.AppendFormat("inner join audit_emp_selectrole b on a.proj_id=b.proj_id and a.step_id = b.step_id and a.[proj_id]='{0}'", proj_id);
            strSql.Append(" where a.del_sign=0 and b.del_sign=0 and (a.company_id=b.role_company_id or a.company_id like (b.role_company_id+':%')) ");

            DataTable dt = ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString());
            // Starts as an empty array, so callers get zero entries rather than null when nobody
            // matches.
            string[] peoplelist = new string[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                peoplelist = new string[dt.Rows.Count];
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    peoplelist[i] = dt.Rows[i]["emp_id"].ToString();
                }
            }
            return peoplelist;
        }

        /// <summary>
        /// Lists non-deleted projects on which this employee has a consult record for the project's
        /// current flow, step and role, and that record's consult_note is null or empty. The
        /// add_date and consult_id returned come from the consult record, not from the project.
        /// </summary>
        public DataTable GetProjsToConsult(string customerToken, string emp_id)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select a.[proj_id],a.[proj_name],a.[company_id],a.[type_id],b.[add_date],b.[consult_id] from [audit_proj] a ");
            strSql.Append(" inner join [audit_consult] b on a.[proj_id]=b.[proj_id] and a.[flow_id]=b.[flow_id] and a.[step_id]=b.[step_id] and a.[role_id]=b.[role_id] ");
            strSql.Append(" where a.[del_sign]=0 and b.[emp_id]=@emp_id and (consult_note is null or consult_note='')");
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString(), new SqlParameter[] { new SqlParameter("@emp_id",emp_id) });
        }

        /// <summary>
        /// hasAll set to false hides soft-deleted rows; set to true, it returns the row whatever
        /// its del_sign. Returns null when no row matches, and a populated model otherwise.
        /// </summary>
        public Model.AuditProj GetModel(string customerToken, Guid proj_id, bool hasAll)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select  top 1 proj_id,proj_name,type_id,flow_id,step_id,role_id,step_num,step_agree_no,company_id,table_name,key_name,audit_name,audit_value,year_info,add_emp_id,add_date,modify_date,del_sign,url_preview,bll_typefullname,bll_assembly from audit_proj ");
            strSql.Append(" where proj_id=@proj_id ");
            if (!hasAll)
            {
                strSql.Append(" and [del_sign]=0 ");
            }
            SqlParameter[] parameters = {
					new SqlParameter("@proj_id", SqlDbType.UniqueIdentifier,16)			};
            parameters[0].Value = proj_id;

            Model.AuditProj model = new Model.AuditProj();
            DataTable dt = ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString(), parameters);
            if (dt.Rows.Count > 0)
            {

                // Each column is copied only when its text is non-empty. A database NULL therefore
                // leaves the model's default value, and an empty string in a text column does the
                // same. Values round-trip through ToString and Guid, int or DateTime parsing;
                // dates are formatted and parsed under the same current culture.
                if (!string.IsNullOrEmpty(dt.Rows[0]["proj_id"].ToString()))
                {
                    model.ProjId = new Guid(dt.Rows[0]["proj_id"].ToString());
                }
                if (!string.IsNullOrEmpty(dt.Rows[0]["proj_name"].ToString()))
                {
                    model.ProjName = dt.Rows[0]["proj_name"].ToString();
                }
                if (!string.IsNullOrEmpty(dt.Rows[0]["type_id"].ToString()))
                {
                    model.TypeId = new Guid(dt.Rows[0]["type_id"].ToString());
                }
                if (!string.IsNullOrEmpty(dt.Rows[0]["flow_id"].ToString()))
                {
                    model.FlowId = new Guid(dt.Rows[0]["flow_id"].ToString());
                }
                if (!string.IsNullOrEmpty(dt.Rows[0]["step_id"].ToString()))
                {
                    model.StepId = new Guid(dt.Rows[0]["step_id"].ToString());
                }
                if (!string.IsNullOrEmpty(dt.Rows[0]["role_id"].ToString()))
                {
                    model.RoleId = new Guid(dt.Rows[0]["role_id"].ToString());
                }
                if (!string.IsNullOrEmpty(dt.Rows[0]["step_num"].ToString()))
                {
                    model.StepNum = int.Parse(dt.Rows[0]["step_num"].ToString());
                }
                if (!string.IsNullOrEmpty(dt.Rows[0]["step_agree_no"].ToString()))
                {
                    model.StepAgreeNo = int.Parse(dt.Rows[0]["step_agree_no"].ToString());
                }
                if (!string.IsNullOrEmpty(dt.Rows[0]["company_id"].ToString()))
                {
                    model.CompanyId = dt.Rows[0]["company_id"].ToString();
                }
                if (!string.IsNullOrEmpty(dt.Rows[0]["table_name"].ToString()))
                {
                    model.TableName = dt.Rows[0]["table_name"].ToString();
                }
                if (!string.IsNullOrEmpty(dt.Rows[0]["key_name"].ToString()))
                {
                    model.KeyName = dt.Rows[0]["key_name"].ToString();
                }
                if (!string.IsNullOrEmpty(dt.Rows[0]["audit_name"].ToString()))
                {
                    model.AuditName = dt.Rows[0]["audit_name"].ToString();
                }

                if (!string.IsNullOrEmpty(dt.Rows[0]["audit_value"].ToString()))
                {
                    model.AuditValue = int.Parse(dt.Rows[0]["audit_value"].ToString());
                }
                if (!string.IsNullOrEmpty(dt.Rows[0]["year_info"].ToString()))
                {
                    model.YearInfo = int.Parse(dt.Rows[0]["year_info"].ToString());
                }
                if (!string.IsNullOrEmpty(dt.Rows[0]["add_emp_id"].ToString()))
                {
                    model.AddEmpId = dt.Rows[0]["add_emp_id"].ToString();
                }
                if (!string.IsNullOrEmpty(dt.Rows[0]["add_date"].ToString()))
                {
                    model.AddDate = DateTime.Parse(dt.Rows[0]["add_date"].ToString());
                }
                if (!string.IsNullOrEmpty(dt.Rows[0]["modify_date"].ToString()))
                {
                    model.ModifyDate = DateTime.Parse(dt.Rows[0]["modify_date"].ToString());
                }
                if (!string.IsNullOrEmpty(dt.Rows[0]["del_sign"].ToString()))
                {
                    model.DelSign = int.Parse(dt.Rows[0]["del_sign"].ToString());
                }
                if (!string.IsNullOrEmpty(dt.Rows[0]["url_preview"].ToString()))
                {
                    model.UrlPreview = dt.Rows[0]["url_preview"].ToString();
                }
                if (!string.IsNullOrEmpty(dt.Rows[0]["bll_typefullname"].ToString()))
                {
                    model.BllTypeFullName = dt.Rows[0]["bll_typefullname"].ToString();
                }
                if (!string.IsNullOrEmpty(dt.Rows[0]["bll_assembly"].ToString()))
                {
                    model.BllAssembly = dt.Rows[0]["bll_assembly"].ToString();
                }
                return model;
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Builds a step timeline for a project. One half lists the flow's non-deleted steps from
        /// the given step's order number onward as placeholder rows with no person, note or result.
        /// The other half lists the project's actual process records from audit_proc.
        /// </summary>
        public DataTable GetAuditViewOfProj(string customerToken, Guid proj_id, Guid flow_id,Guid step_id)
        {
            StringBuilder strSql = new StringBuilder();

            // Placeholder rows get a far-future step_time, so after sorting by step_time they
            // follow every real record, in step_order_no order among themselves. Real records
            // carry a NULL step_order_no and sort by time alone. If the given step_id has no
            // non-deleted row, the ">=" comparison against NULL keeps no placeholders.
            strSql.Append("select a.* from ((select step_id,role_id,'' as step_emp_id,'' as step_note,NULL as step_result,'2900-01-01 00:00:00.000' step_time,step_order_no from audit_step_info ");
            strSql.Append(" where step_order_no>=(select step_order_no from audit_step_info where step_id=@step_id and del_sign=0) and flow_id=@flow_id and del_sign=0)");
            strSql.Append(" union (select step_id,role_id,step_emp_id,step_note,step_result,step_time,NULL as step_order_no from audit_proc ");
            strSql.Append(" where proj_id=@proj_id )) a order by step_time,step_order_no asc");

            SqlParameter[] parameters = {
					new SqlParameter("@proj_id", SqlDbType.UniqueIdentifier,16),
                    new SqlParameter("@flow_id", SqlDbType.UniqueIdentifier,16),
                    new SqlParameter("@step_id", SqlDbType.UniqueIdentifier,16)
			};
            parameters[0].Value = proj_id;
            parameters[1].Value = flow_id;
            parameters[2].Value = step_id;
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString(), parameters);

        }

        /// <summary>
        /// Returns the distinct people who recorded a step on this project after the latest record
        /// whose result is not Passed. Records with a NULL result never act as that cutoff.
        /// </summary>
        public string[] GetPrevAuditPeopleList(string customerToken, Guid proj_id)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select distinct(step_emp_id) from audit_proc where proj_id=@proj_id ");
            // Example: Passed at t1, a rejection at t2, Passed by X at t3 and Passed by Y at t4
            // give X and Y. With no non-passed record, the empty-string fallback is compared
            // instead; for a datetime column SQL Server reads it as 1900-01-01, so every dated
            // record counts.
            strSql.Append(" and step_time>isnull((select top 1 step_time from audit_proc where proj_id=@proj_id and step_result<>@step_result order by step_time desc),'')");
            SqlParameter[] parameters ={ new SqlParameter("@proj_id",SqlDbType.UniqueIdentifier), new SqlParameter("@step_result",SqlDbType.Int)};
            parameters[0].Value=proj_id;
            parameters[1].Value=(int)Model.Constants.StepResult.Passed;


            DataTable dt = ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString(), parameters);
            string[] peoplelist = new string[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                peoplelist = new string[dt.Rows.Count];
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    peoplelist[i] = dt.Rows[i]["step_emp_id"].ToString();
                }
            }
            return peoplelist;
        }


        /// <summary>
        /// Finds the people currently responsible for a project from the model passed in. With an
        /// empty RoleId, it uses people selected for the step. Otherwise it uses members of the
        /// role stored on the project row. The company prefix rule matches GetNextAuditPeopleList.
        /// </summary>
        public DataTable GetNowPeople(string customerToken,Model.AuditProj proj)
        {
            StringBuilder strSql = new StringBuilder();
            if (proj.RoleId == Guid.Empty)
            {
                strSql.Append("select distinct b.[emp_id] from [audit_proj] a ");
                strSql.AppendFormat(" inner join audit_emp_selectrole b on a.step_id=b.step_id and a.[proj_id]=b.[proj_id] and b.[proj_id]='{0}' and a.[del_sign]=0 and b.[del_sign]=0 ", proj.ProjId);
                strSql.AppendFormat(" where (a.company_id=b.[role_company_id] or a.[company_id] like (b.[role_company_id]+':%'))  and b.step_id='{0}'", proj.StepId);
            }
            else
            {
                strSql.Append("select distinct b.[emp_id] from [audit_proj] a ");
                // This branch reads role_id from the database row, not from proj.RoleId; the
                // model's RoleId only chooses which branch runs.
                strSql.AppendFormat(" inner join [audit_emp_role] b on a.[role_id]=b.[role_id] and a.[proj_id]='{0}' and a.[del_sign]=0 and b.[del_sign]=0 ", proj.ProjId);
                strSql.Append(" where (a.company_id=b.[role_company_id] or a.[company_id] like (b.[role_company_id]+':%'))");
            }
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString());
        }
        #endregion  ExtensionMethod
    }
}
