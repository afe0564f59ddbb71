/*
 * Stores and queries per-step approval records in the audit_proc table (project, step, role,
 * employee, company, note, result and time). Every method takes a customerToken and calls
 * ClassInstance.GetSqlHelper with it, so the database used is chosen per call. The basic methods
 * do single-row work keyed by proc_id, plus plain, top-N and paged listings. The extension methods
 * join audit_proj to build approval histories, find the highest finished step and the earliest
 * year, and insert a cancellation row. Paged queries first go through SqlHelper_Extend.DoPageInfo,
 * which returns rewritten SQL that is then executed, and several of them write a default sort into
 * the caller's PageInfo.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using TortaVia.Utility.DataBase;
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Audit.Model;
using TortaVia.NetTrmp.Audit.IDAL;
namespace TortaVia.NetTrmp.Audit.SQLServerDAL
{
    /// <summary>
    /// 审批过程数据访问类:AuditProc
    /// </summary>
    public class AuditProc : IProc
    {
        /// <summary>
        /// The class keeps no fields, so one instance can be shared freely; all connection choice
        /// comes from the token passed to each method.
        /// </summary>
        public AuditProc()
        { }
        #region  BasicMethod

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool Exists(string customerToken, Guid proc_id)
        {
            // Counts rows with the given proc_id and hands the count query to
            // SqlHelper_Extend.Exists, which produces the bool returned.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(1) from audit_proc");
            strSql.Append(" where proc_id=@proc_id ");
            // Size 16 matches the byte length of a GUID; the same declaration is reused for every
            // uniqueidentifier parameter in this class.
            SqlParameter[] parameters = {
					new SqlParameter("@proc_id", SqlDbType.UniqueIdentifier,16)};
            parameters[0].Value = proc_id;

            return SqlHelper_Extend.Exists(ClassInstance.GetSqlHelper(customerToken), strSql.ToString(), parameters);
        }


        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool Add(string customerToken, TortaVia.NetTrmp.Audit.Model.AuditProc model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into audit_proc(");
            strSql.Append("proc_id,proj_id,step_id,role_id,step_num,step_emp_id,step_company_id,step_note,step_result,step_time)");
            strSql.Append(" values (");
            strSql.Append("@proc_id,@proj_id,@step_id,@role_id,@step_num,@step_emp_id,@step_company_id,@step_note,@step_result,@step_time)");
            // Array positions 0 to 9 follow the column order of the insert, and the index-based
            // assignments below depend on that order, so adding a column means changing the SQL,
            // this array and the indexes together.
            SqlParameter[] parameters = {
					new SqlParameter("@proc_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@proj_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@step_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@role_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@step_num", SqlDbType.Int,4),
					new SqlParameter("@step_emp_id", SqlDbType.VarChar,128),
					new SqlParameter("@step_company_id", SqlDbType.VarChar,128),
					new SqlParameter("@step_note", SqlDbType.NVarChar,1024),
					new SqlParameter("@step_result", SqlDbType.Int,4),
					new SqlParameter("@step_time", SqlDbType.DateTime)};
            parameters[0].Value = model.ProcId;
            parameters[1].Value = model.ProjId;
            parameters[2].Value = model.StepId;
            parameters[3].Value = model.RoleId;
            // StepNum and StepResult are nullable, and a null is sent as DBNull.Value so the
            // column is stored as SQL NULL; for example StepNum = null inserts NULL, while StepNum
            // = 3 inserts 3.
            if (model.StepNum != null)
            {
                parameters[4].Value = model.StepNum.Value;
            }
            else
            {
                parameters[4].Value = DBNull.Value;
            }
            // The string fields and StepTime are assigned as they are, without the DBNull mapping
            // used for the nullable ints.
            parameters[5].Value = model.StepEmpId;
            parameters[6].Value = model.StepCompanyId;
            parameters[7].Value = model.StepNote;
            if (model.StepResult != null)
            {
                parameters[8].Value = model.StepResult.Value;
            }
            else
            {
                parameters[8].Value = DBNull.Value;
            }
            parameters[9].Value = model.StepTime;

            // Succeeds only if the insert reports at least one affected row; a duplicate proc_id
            // or other database error surfaces from the helper instead of producing false.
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
        public bool Update(string customerToken, TortaVia.NetTrmp.Audit.Model.AuditProc model)
        {
            // Overwrites every column except proc_id with the model's values, so fields left unset
            // on the model overwrite stored data with their defaults.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update audit_proc set ");
            strSql.Append("proj_id=@proj_id,");
            strSql.Append("step_id=@step_id,");
            strSql.Append("role_id=@role_id,");
            strSql.Append("step_num=@step_num,");
            strSql.Append("step_emp_id=@step_emp_id,");
            strSql.Append("step_company_id=@step_company_id,");
            strSql.Append("step_note=@step_note,");
            strSql.Append("step_result=@step_result,");
            strSql.Append("step_time=@step_time");
            // proc_id only selects the row and is never changed by this update.
            strSql.Append(" where proc_id=@proc_id ");
            // Here proc_id is moved to the last slot (index 9), so the indexes differ by one from
            // those in Add for the same fields.
            SqlParameter[] parameters = {
					new SqlParameter("@proj_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@step_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@role_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@step_num", SqlDbType.Int,4),
					new SqlParameter("@step_emp_id", SqlDbType.VarChar,128),
					new SqlParameter("@step_company_id", SqlDbType.VarChar,128),
					new SqlParameter("@step_note", SqlDbType.NVarChar,1024),
					new SqlParameter("@step_result", SqlDbType.Int,4),
					new SqlParameter("@step_time", SqlDbType.DateTime),
					new SqlParameter("@proc_id", SqlDbType.UniqueIdentifier,16)};
            parameters[0].Value = model.ProjId;
            parameters[1].Value = model.StepId;
            parameters[2].Value = model.RoleId;
            // Same null-to-DBNull mapping as in Add, shifted to indexes 3 and 7.
            if (model.StepNum != null)
            {
                parameters[3].Value = model.StepNum.Value;
            }
            else
            {
                parameters[3].Value = DBNull.Value;
            }
            parameters[4].Value = model.StepEmpId;
            parameters[5].Value = model.StepCompanyId;
            parameters[6].Value = model.StepNote;
            if (model.StepResult != null)
            {
                parameters[7].Value = model.StepResult.Value;
            }
            else
            {
                parameters[7].Value = DBNull.Value;
            }
            parameters[8].Value = model.StepTime;
            parameters[9].Value = model.ProcId;

            // Returns false when no row has the model's proc_id, for example after the record was
            // deleted, rather than throwing.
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
        public bool Delete(string customerToken, Guid proc_id)
        {

            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from audit_proc ");
            strSql.Append(" where proc_id=@proc_id ");
            SqlParameter[] parameters = {
					new SqlParameter("@proc_id", SqlDbType.UniqueIdentifier,16)};
            parameters[0].Value = proc_id;

            // Deleting an id that is not present returns false; at most one row is expected since
            // the match is on proc_id.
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
        public bool DeleteList(string customerToken, string proc_idlist)
        {
            // A null, empty or whitespace list returns false without touching the database.
            if (string.IsNullOrWhiteSpace(proc_idlist))
            {
                return false;
            }
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from audit_proc ");
            // The list is placed verbatim inside IN (...), so it must already be SQL text listing
            // the ids as literals separated by commas.
            strSql.Append(" where proc_id in (" + proc_idlist + ")");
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
        /// 得到一个对象实体
        /// </summary>
        public TortaVia.NetTrmp.Audit.Model.AuditProc GetModel(string customerToken, Guid proc_id)
        {

            StringBuilder strSql = new StringBuilder();
            // top 1 limits the read to one row even though proc_id is the lookup key.
            strSql.Append("select  top 1 proc_id,proj_id,step_id,role_id,step_num,step_emp_id,step_company_id,step_note,step_result,step_time from audit_proc ");
            strSql.Append(" where proc_id=@proc_id ");
            SqlParameter[] parameters = {
					new SqlParameter("@proc_id", SqlDbType.UniqueIdentifier,16)			};
            parameters[0].Value = proc_id;

            TortaVia.NetTrmp.Audit.Model.AuditProc model = new TortaVia.NetTrmp.Audit.Model.AuditProc();
            DataTable ds = ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString(), parameters);
            // An empty result gives null; a found row gives a freshly built model.
            if (ds.Rows.Count > 0)
            {
                // Each column is tested by its string form; DBNull.ToString() returns an empty
                // string, so NULL columns are skipped and the property keeps its default. A text
                // column holding an empty string is skipped in the same way.
                if (ds.Rows[0]["proc_id"].ToString() != "")
                {
                    model.ProcId = new Guid(ds.Rows[0]["proc_id"].ToString());
                }
                if (ds.Rows[0]["proj_id"].ToString() != "")
                {
                    model.ProjId = new Guid(ds.Rows[0]["proj_id"].ToString());
                }
                if (ds.Rows[0]["step_id"].ToString() != "")
                {
                    model.StepId = new Guid(ds.Rows[0]["step_id"].ToString());
                }
                if (ds.Rows[0]["role_id"].ToString() != "")
                {
                    model.RoleId = new Guid(ds.Rows[0]["role_id"].ToString());
                }
                if (ds.Rows[0]["step_num"].ToString() != "")
                {
                    // Integer and date columns are read back by parsing their text form; step_time
                    // goes through DateTime.Parse using the current culture's text format.
                    model.StepNum = int.Parse(ds.Rows[0]["step_num"].ToString());
                }
                if (ds.Rows[0]["step_emp_id"].ToString() != "")
                {
                    model.StepEmpId = ds.Rows[0]["step_emp_id"].ToString();
                }
                if (ds.Rows[0]["step_company_id"].ToString() != "")
                {
                    model.StepCompanyId = ds.Rows[0]["step_company_id"].ToString();
                }
                if (ds.Rows[0]["step_note"].ToString() != "")
                {
                    model.StepNote = ds.Rows[0]["step_note"].ToString();
                }
                if (ds.Rows[0]["step_result"].ToString() != "")
                {
                    model.StepResult = int.Parse(ds.Rows[0]["step_result"].ToString());
                }
                if (ds.Rows[0]["step_time"].ToString() != "")
                {
                    model.StepTime = DateTime.Parse(ds.Rows[0]["step_time"].ToString());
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
            strSql.Append("select proc_id,proj_id,step_id,role_id,step_num,step_emp_id,step_company_id,step_note,step_result,step_time ");
            strSql.Append(" FROM audit_proc ");
            // strWhere is appended as raw SQL after where; a blank value lists the whole table,
            // and a null value throws on Trim.
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString(), null);
        }

        public DataTable GetList(string customerToken, int Top, string strWhere, string filedOrder)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select ");
            // A Top of zero or less omits the TOP clause, so every matching row is returned.
            if (Top > 0)
            {
                strSql.Append(" top " + Top.ToString());
            }
            strSql.Append(" proc_id,proj_id,step_id,role_id,step_num,step_emp_id,step_company_id,step_note,step_result,step_time ");
            strSql.Append(" FROM audit_proc ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            // filedOrder is always appended after order by, so it must be a non-empty SQL ordering
            // expression or the statement is invalid.
            strSql.Append(" order by " + filedOrder);
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString(), null);
        }

        /// <summary>
        /// 带分页的列表
        /// </summary>
        public DataTable GetList(string customerToken, string strWhere, PageInfo pageInfo)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select proc_id,proj_id,step_id,role_id,step_num,step_emp_id,step_company_id,step_note,step_result,step_time ");
            strSql.Append(" FROM audit_proc ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }

            // When paging is requested without a primary sort, newest step_time first and then
            // proc_id descending are written into the caller's PageInfo; this change remains
            // visible to the caller after the call.
            if (pageInfo != null && string.IsNullOrWhiteSpace(pageInfo.SortField1))
            {
                pageInfo.SortField1 = "step_time";
                pageInfo.SortType1 = SortType.DESC;
                pageInfo.SortField2 = "proc_id";
                pageInfo.SortType2 = SortType.DESC;
            }

            // DoPageInfo turns the base query into the paged SQL text, which is then run with a
            // second helper obtained from the same token.
            string sql = SqlHelper_Extend.DoPageInfo(ClassInstance.GetSqlHelper(customerToken), strSql.ToString(), null, pageInfo);
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(sql, null);
        }
        #endregion  BasicMethod
        #region  ExtensionMethod
        /// <summary>
        /// 获取最大步骤
        /// </summary>
        public int GetMaxStepNum(string customerToken, Guid proj_id, Guid step_id)
        {
            // The two GUIDs are formatted into quoted literals in the SQL text, and rows with a
            // NULL step_result are left out, so only steps that already have a result count.
            string strSql = @"select max(step_num) from audit_proc where proj_id='{0}' and step_id='{1}' and step_result is not null ";
            object obj = ClassInstance.GetSqlHelper(customerToken).ExecuteScalar(string.Format(strSql, proj_id, step_id), null);

            // MAX over no rows yields DBNull, whose text is empty, so the method returns 0; for
            // finished steps numbered 1, 2 and 3 it returns 3.
            if (obj.ToString() == string.Empty) return 0;

            return Int32.Parse(obj.ToString());
        }

        /// <summary>
        /// 审批历史
        /// </summary>
        public DataTable GetAuditHistory(string customerToken, string emp_id, string strWhere, PageInfo pageInfo)
        {
            // An empty or null emp_id returns null without running any query.
            if (string.IsNullOrEmpty(emp_id)) return null;

            StringBuilder strSql = new StringBuilder();
            strSql.Append(@"SELECT a.[proc_id],a.[proj_id],a.[step_id],a.[role_id],a.[step_num],[step_emp_id],[step_company_id],[step_note],[step_result],[step_time],b.add_date as add_date");
            strSql.Append(",b.company_id,b.step_agree_no,b.table_name,b.year_info,b.flow_id,b.type_id,b.proj_name ");
            strSql.Append(@" FROM [audit_proc] a ");
            strSql.Append("inner join audit_proj b on a.proj_id = b.proj_id ");

            // Unlike GetList, a null strWhere is accepted here and simply omits the where clause.
            if (!string.IsNullOrEmpty(strWhere))
            {
                strSql.AppendFormat(" where {0}", strWhere);
            }
            // Same default sort rule as the paged GetList, applied to the joined query.
            if (pageInfo != null && string.IsNullOrWhiteSpace(pageInfo.SortField1))
            {
                pageInfo.SortField1 = "step_time";
                pageInfo.SortType1 = SortType.DESC;
                pageInfo.SortField2 = "proc_id";
                pageInfo.SortType2 = SortType.DESC;
            }

            string sql = SqlHelper_Extend.DoPageInfo(ClassInstance.GetSqlHelper(customerToken), strSql.ToString(), null, pageInfo);
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(sql, null);
        }

        public DataTable GetAuditHistory(string customerToken, string username, DateTime starDate, DateTime endDate, string auditType, string searchText, int audtiState, PageInfo pageInfo)
        {
            StringBuilder strSql = new StringBuilder();
            List<SqlParameter> paras = new List<SqlParameter>();
            strSql.Append(@"SELECT a.[proc_id],a.[proj_id],a.[step_id],a.[role_id],a.[step_num],[step_emp_id],[step_company_id],[step_note],[step_result],[step_time],b.add_date as add_date");
            strSql.Append(",b.company_id,b.step_agree_no,b.table_name,b.year_info,b.flow_id,b.type_id,b.proj_name ");
            strSql.Append(@" FROM [audit_proc] a ");
            // where 1=1 lets each optional filter below begin with AND, whichever filters are
            // present.
            strSql.Append("inner join audit_proj b on a.proj_id = b.proj_id where 1=1 ");
            if (!string.IsNullOrEmpty(username))
            {
                strSql.Append(" AND step_emp_id = @username ");
                paras.Add(new SqlParameter("@username", SqlDbType.VarChar, 128) { Value = username });
            }
            // DateTime.MinValue means the bound is not set; the range is half-open, so a start at
            // day D is inclusive and an end at day E excludes rows stamped exactly at E.
            if (starDate != DateTime.MinValue)
            {
                strSql.Append(" AND step_time >= @starDate ");
                paras.Add(new SqlParameter("@starDate", SqlDbType.DateTime) { Value = starDate });
            }
            if (endDate != DateTime.MinValue)
            {
                strSql.Append(" AND step_time < @endDate ");
                paras.Add(new SqlParameter("@endDate", SqlDbType.DateTime) { Value = endDate });
            }
            if (!string.IsNullOrEmpty(searchText))
            {
                // The search text is passed as a parameter and wrapped in % on the SQL side, so it
                // matches anywhere in proj_name; any % or _ inside it still acts as a LIKE
                // wildcard.
                strSql.Append(" AND b.proj_name like '%' + @searchText + '%' ");
                paras.Add(new SqlParameter("@searchText", SqlDbType.NVarChar) { Value = searchText });
            }
            if (!string.IsNullOrEmpty(auditType))
            {
                strSql.Append(" AND b.type_id = @auditType ");
                paras.Add(new SqlParameter("@auditType", SqlDbType.VarChar) { Value = auditType });
            }
            // A state of 0 disables the result filter; any other value is written into the SQL as
            // an integer literal.
            if (audtiState != 0)
            {
                strSql.AppendFormat(" AND step_result = {0} ", audtiState);
            }

            string sql = strSql.ToString();
            SqlParameter[] parameters = paras.ToArray();

            // Paging is applied only when pageInfo is given, and unlike the other history queries
            // no default sort is filled in here.
            if (pageInfo != null)
            {
                // The paging helper receives clones, so it and the final query each use their own
                // SqlParameter objects, because one SqlParameter can belong to only one parameter
                // collection at a time.
                sql = SqlHelper_Extend.DoPageInfo(ClassInstance.GetSqlHelper(customerToken), sql, CloneParameters(parameters), pageInfo);
            }

            // The original parameters go with the final SQL, whether or not it was rewritten for
            // paging.
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(sql, parameters);
        }

        /// <summary>
        /// 审批历史（审批用）
        /// </summary>
        public DataTable GetAuditHistory(string customerToken, Model.Constants.StepResult step_result, string emp_id, int year, PageInfo pageInfo)
        {

            StringBuilder strSql = new StringBuilder();
            // In this variant add_date is taken from b.Sync_AddTime, not b.add_date as in the
            // other history queries.
            strSql.Append(@"SELECT a.[proc_id],a.[proj_id],a.[step_id],a.[role_id],a.[step_num],[step_emp_id],[step_company_id],[step_note],[step_result],[step_time],b.Sync_AddTime as add_date");
            strSql.Append(",b.company_id,b.step_agree_no,b.table_name,b.year_info,b.flow_id,b.type_id,b.proj_name");
            strSql.Append(@" FROM [audit_proc] a ");
            strSql.Append("inner join audit_proj b on a.proj_id = b.proj_id ");
            // Year and result are formatted into the SQL text, while the employee id stays a
            // parameter; for example year 2 and a result whose enum value is 1 give YEAR(...)='2'
            // and step_result=1.
            strSql.AppendFormat(" where a.[step_emp_id]=@emp_id and YEAR(a.[step_time])='{0}' and a.[step_result]={1} ", year, (int)step_result);
            SqlParameter[] parameters = {
					new SqlParameter("@emp_id", SqlDbType.VarChar,128)};
            // A null emp_id is sent as an empty string, so only rows whose step_emp_id is empty
            // would match.
            parameters[0].Value = emp_id ?? string.Empty;

            if (pageInfo != null && string.IsNullOrWhiteSpace(pageInfo.SortField1))
            {
                pageInfo.SortField1 = "step_time";
                pageInfo.SortType1 = SortType.DESC;
                pageInfo.SortField2 = "proc_id";
                pageInfo.SortType2 = SortType.DESC;
            }

            // Parameters are cloned for the paging helper for the same reason as in the filtered
            // history query.
            string sql = SqlHelper_Extend.DoPageInfo(ClassInstance.GetSqlHelper(customerToken), strSql.ToString(), CloneParameters(parameters), pageInfo);
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(sql, parameters);
        }

        /// <summary>
        /// 获取最小年份
        /// </summary>
        public int GetMinYear(string customerToken, string cur_emp_id)
        {
            StringBuilder strSql = new StringBuilder();
            // Ordering by step_time ascending and taking the first row gives the year of this
            // employee's earliest step.
            strSql.Append("select top 1 YEAR([step_time]) from [audit_proc] ");
            strSql.Append(" where step_emp_id=@cur_emp_id ");
            strSql.Append(" order by [step_time] ");
            SqlParameter[] parameters = {
					new SqlParameter("@cur_emp_id", SqlDbType.VarChar,128)};
            parameters[0].Value = cur_emp_id ?? string.Empty;

            object obj = ClassInstance.GetSqlHelper(customerToken).ExecuteScalar(strSql.ToString(), parameters);
            // When the query returns no value, the current year is returned, so callers always get
            // a usable year.
            if (obj == null) return DateTime.Now.Year;

            return Convert.ToInt32(obj);
        }

        /// <summary>
        /// 增加一个撤消提交操作
        /// </summary>
        public bool AddProcForCancel(string customerToken, Guid gProjID, string sCurUsername)
        {
            // A cancellation is stored as a new row with a server-generated id; step, role, step
            // number, company and note are left NULL.
            string sSql = @"insert into audit_proc(proc_id,proj_id,step_id,role_id,step_num,step_emp_id,step_company_id,step_note,step_result,step_time) values(
            NEWID(),@ProjID,null,null,null,@CurUsername,null,null,@StepResult,@AddTime)";
            SqlParameter[] arrParam = { new SqlParameter("@ProjID", SqlDbType.UniqueIdentifier)
                                  , new SqlParameter("@CurUsername" ,SqlDbType.VarChar,128)
                                  ,new SqlParameter("@StepResult",SqlDbType.Int,4)
                                  ,new SqlParameter("@AddTime",SqlDbType.DateTime)};
            arrParam[0].Value = gProjID;
            arrParam[1].Value = sCurUsername;
            // The result is fixed to the Cancelled value of StepResult, so a non-NULL step_result
            // marks the row as a recorded outcome.
            arrParam[2].Value = (int)Model.Constants.StepResult.Cancelled;
            // The timestamp is the server's local time at the moment of the call.
            arrParam[3].Value = DateTime.Now;
            return ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(sSql, arrParam) > 0;
        }

        public DataTable GetAuditResult(string customerToken, Guid projId)
        {
            // Returns every column of every step row for the project, with no defined order, as a
            // raw DataTable.
            string sql = @"select * from audit_proc where proj_id = @projId";
            List<SqlParameter> paras = new List<SqlParameter>() {
                new SqlParameter("@projId",SqlDbType.UniqueIdentifier) { Value = projId }
            };
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(sql, paras.ToArray());
        }

        /// <summary>
        /// Makes a copy of each parameter through ICloneable, so the result holds new SqlParameter
        /// objects with the same names, types and values.
        /// </summary>
        private static SqlParameter[] CloneParameters(SqlParameter[] parameters)
        {
            return Array.ConvertAll(parameters, p => (SqlParameter)((ICloneable)p).Clone());
        }

        #endregion  ExtensionMethod
    }
}
