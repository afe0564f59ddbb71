/*
 * Reads and updates audit workflow data in SQL Server for one customer, asking
 * ClassInstance.GetSqlHelper for a helper keyed by customerToken on every call. The pending-work
 * count and list share one query builder that unions role-based and per-step selected-role
 * assignments, and each trims that result to distinct rows in memory. Other methods list the steps
 * a person passed or rejected in a year, page audit types with their flow for a year, and read or
 * write an audit state column on a table whose name the caller supplies.
 */
using TortaVia.NetTrmp.Audit.IDAL;
using TortaVia.NetTrmp.Audit.Model.Constants;
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.Utility;
using TortaVia.Utility.DataBase;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace TortaVia.NetTrmp.Audit.SQLServerDAL
{
    /// <summary>
    /// 数据访问类:Audit
    /// </summary>
    public class Audit : IAudit
    {
        private string ToAuditProjSqlString(string emp_id)
        {
            StringBuilder str = new StringBuilder();
            str.Append("select a.table_name, b.emp_id,a.proj_id,a.proj_name,a.company_id,a.type_id,a.add_date as add_date,a.modify_date as modify_date from audit_proj a ");
            str.Append("inner join audit_emp_role b on a.role_id=b.role_id  where a.del_sign=0 and b.del_sign=0 ");
            if (!string.IsNullOrEmpty(emp_id))
            {
                str.Append(" and b.emp_id=@emp_id ");
            }
            // Company match: with role_company_id 'A', a project company of 'A' or 'A:01' passes,
            // but 'AB' fails because the pattern needs the colon.
            str.Append(" and (a.company_id=b.role_company_id or a.company_id like (b.role_company_id+':%')) ");
            // While step_agree_no is 0 every assigned person stays pending; above 0, a person who
            // already has an audit_proc row for the project's current step drops out.
            str.Append(" and (a.step_agree_no=0 or (a.step_agree_no>0 and b.emp_id not in (select step_emp_id from audit_proc where proj_id=a.proj_id and step_id=a.step_id and step_emp_id=b.emp_id)))");
            // UNION merges rows that are identical in both branches, so one person reached by role
            // and by selection appears once.
            str.Append(" union ");
            str.Append("select a.table_name, b.emp_id,a.proj_id,a.proj_name,a.company_id,a.type_id,a.add_date as add_date,a.modify_date as modify_date from audit_proj a ");
            str.Append("inner join audit_emp_selectrole b on a.proj_id=b.proj_id  where  a.step_id = b.step_id and a.del_sign=0 and b.del_sign=0 ");
            if (!string.IsNullOrEmpty(emp_id))
                str.Append(" and b.emp_id=@emp_id ");
            str.Append("and (a.company_id=b.role_company_id or a.company_id like (b.role_company_id+':%'))  ");
            str.Append(" and (a.step_agree_no=0 or (a.step_agree_no>0 and b.emp_id not in (select step_emp_id from audit_proc where proj_id=a.proj_id and step_id=a.step_id and step_emp_id=b.emp_id)))");
            return str.ToString();
        }
        /// <summary>
        /// 返回指定人的代办项目数量
        /// </summary>
        public int GetCountToAudit(string customerToken, string emp_id)
        {
            // The parameter is added only for a non-empty emp_id, the same test the builder uses
            // to decide whether @emp_id appears in the SQL.
            var ps = new List<SqlParameter>();
            if (!string.IsNullOrEmpty(emp_id))
            {
                ps.Add(new SqlParameter("@emp_id", System.Data.SqlDbType.VarChar, 128) { SqlValue = emp_id });
            }
            DataTable dt = ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(ToAuditProjSqlString(emp_id), ps.ToArray(), CommandType.Text);
            // Counts distinct proj_id values, so with an empty emp_id a project pending for three
            // people is counted once.
            return dt.DefaultView.ToTable(true, "proj_id").Rows.Count;
        }
        /// <summary>
        /// 获取已审核的项目列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetAuditedList(string customerToken, int result, string emp_id, int year)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(@"select a.proj_id,a.proj_name,a.company_id,a.type_id,a.add_date as add_date,b.proc_id,b.step_time from audit_proj a 
                          inner join audit_proc b on a.proj_id=b.proj_id ");
            // year is an int, so only digits reach the text; the filter uses the project's
            // add_date year, not the step_time.
            strSql.AppendFormat(@" where year(a.add_date)={0} ", year);
            strSql.Append(@" and step_emp_id=@emp_id ");
            // Passed adds step_result=1 and Rejected adds step_result=3; any other value returns
            // null without a query, so callers must handle null.
            switch (result)
            {
                case (int)StepResult.Passed://已通过
                    strSql.Append(" and step_result=1 ");
                    break;
                case (int)StepResult.Rejected://已拒绝
                    strSql.Append(" and step_result=3 ");
                    break;
                default:
                    return null;
            }

            DataTable dt = ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString(), new SqlParameter[]
            {
                new SqlParameter("@emp_id",emp_id)
            }, CommandType.Text);
            // Distinct over these columns still gives one row per audit_proc entry, because
            // proc_id differs when a person has several steps on one project.
            return dt.DefaultView.ToTable(true, "proj_id", "proj_name", "company_id", "type_id", "add_date", "proc_id", "step_time");
        }

        /// <summary>
        ///返回指定人的代办项目列表
        /// </summary>
        public DataTable GetToAuditList(string customerToken, string emp_id)
        {
            var ps = new List<SqlParameter>();
            if (!string.IsNullOrEmpty(emp_id))
            {
                ps.Add(new SqlParameter("@emp_id", System.Data.SqlDbType.VarChar, 128) { SqlValue = emp_id });
            }
            DataTable dt = ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(ToAuditProjSqlString(emp_id), ps.ToArray(), CommandType.Text);
            // Same query as GetCountToAudit but keeps whole distinct rows, so with an empty emp_id
            // each project appears once per pending person.
            return dt.DefaultView.ToTable(true, "table_name", "emp_id", "proj_id", "proj_name", "company_id", "type_id", "add_date", "modify_date");
        }

        /// <summary>
        /// 查询版头信息
        /// </summary> 
        public DataTable GetFlowInfoOfAuditType(string customerToken, int year, string type_name, DateTime config_date, PageInfo pageInfo)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(@"SELECT a.[type_id],a.[type_name],a.[type_remark],b.[add_date],b.[add_emp_id],a.[modify_date],a.[modify_emp_id],a.[del_sign],b.flow_id,b.year_info,c.flow_name");
            strSql.Append(" FROM audit_type_info a ");
            // The year and del_sign tests are in the LEFT JOIN, not in WHERE, so every audit type
            // is listed; a type with no live flow for that year gets null flow columns.
            strSql.AppendFormat(" left join audit_flow_type b on a.[type_id]=b.[type_id] and b.year_info={0} and a.del_sign=0  and b.del_sign=0 ", year);
            strSql.Append(" left join audit_flow_info c on b.flow_id=c.flow_id ");

            var tmp_type_name = string.IsNullOrEmpty(type_name) ? string.Empty : string.Format("a.type_name like ('%'+@type_name+'%')");
            // DateTime.MinValue means no date filter; style 120 cuts b.add_date to yyyy-mm-dd, so
            // only the day is compared.
            var tmp_add_date = config_date == DateTime.MinValue ? string.Empty : string.Format("convert(varchar(10),b.add_date,120)=@config_date");

            // Adds 'where' when either filter exists and 'and' only when both do; with only a date
            // the text is 'where  convert(...)=@config_date'. A date filter also drops types that
            // have no flow row, since b.add_date is null for them.
            strSql.AppendFormat("{0} {1} {2} {3}", (!string.IsNullOrEmpty(tmp_type_name) || !string.IsNullOrEmpty(tmp_add_date)) ? "where" : string.Empty, tmp_type_name, (!string.IsNullOrEmpty(tmp_type_name) && !string.IsNullOrEmpty(tmp_add_date)) ? "and" : string.Empty, tmp_add_date);

            //要执行的参数
            var ps = new List<SqlParameter>();
            if (!string.IsNullOrEmpty(type_name))
            {
                ps.Add(new SqlParameter("@type_name", type_name));
            }
            if (config_date != DateTime.MinValue)
            {
                ps.Add(new SqlParameter("@config_date", config_date));
            }
            // Sorts by type_name descending, then type_id ascending, only when the caller set no
            // sort; the values are written into the caller's pageInfo.
            if (pageInfo != null && string.IsNullOrWhiteSpace(pageInfo.SortField1))
            {
                pageInfo.SortField1 = "type_name";
                pageInfo.SortType1 = SortType.DESC;
                pageInfo.SortField2 = "type_id";
                pageInfo.SortType2 = SortType.ASC;
            }
            // DoPageInfo turns the base query into the paged SQL, which then runs with the same
            // filter parameters.
            var newSql = SqlHelper_Extend.DoPageInfo(ClassInstance.GetSqlHelper(customerToken), strSql.ToString(), ps.ToArray(), pageInfo);
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(newSql, ps.ToArray(), CommandType.Text);
        }

        /// <summary>
        /// 设置项目审核标志
        /// </summary>
        public bool SetProjAuditResult(string customerToken, string table_name, string keyColumnName, Guid proj_id, string auditStateColumnName, int result)
        {
            StringBuilder str = new StringBuilder();
            // The table, key column and state column names are placed into the text as given;
            // proj_id is quoted as its Guid string and result as an integer. Returns true when at
            // least one row changed.
            str.AppendFormat(@"update {0} set {1}={2} where {3}='{4}' ", table_name, auditStateColumnName, result, keyColumnName, proj_id);
            int rows = ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(str.ToString(), null, CommandType.Text);
            return rows > 0 ? true : false;
        }

        /// <summary>
        /// 获取审批状态
        /// </summary>
        public TortaVia.NetTrmp.Audit.Model.Constants.StepResult GetProjAuditState(string customerToken, Guid proj, string table_name, string key_name, string name)
        {
            StringBuilder str = new StringBuilder();
            str.AppendFormat(@"select {0} from {1} where {2}=@proj ", name, table_name, key_name);
            object result = ClassInstance.GetSqlHelper(customerToken).ExecuteScalar(str.ToString(), new SqlParameter[] { new SqlParameter("@proj", proj) }, CommandType.Text);
            // Throws when no row matches or the column is NULL; otherwise the stored integer is
            // cast to StepResult.
            if (result == null || result == DBNull.Value)
                throw new Exception("获取审核状态错误！！！！");
            return (TortaVia.NetTrmp.Audit.Model.Constants.StepResult)Convert.ToInt32(result);
        }
    }
}
