/*
 * Reads and writes rows of the audit_emp_selectrole table, each linking an employee to a step
 * within a project. Every instance method passes its customerToken to ClassInstance.GetSqlHelper,
 * which picks the database helper for that customer. Write methods build SQL text and parameters
 * and return true when the helper reports at least one affected row. Rows can be removed outright
 * or only flagged with del_sign=1, and HasEmp can include or skip such flagged rows. InsertList
 * replaces a project's whole set of rows by pairing one delete with one insert per model, reusing
 * insertsql and GetModelPara.
 */
using TortaVia.NetTrmp.Audit.IDAL;
using TortaVia.NetTrmp.Audit.Model;
using TortaVia.NetTrmp.Common.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
namespace TortaVia.NetTrmp.Audit.SQLServerDAL
{
    /// <summary>
    /// 数据访问类:EmpSelectrole
    /// </summary>
    public class EmpSelectrole : IEmpSelectrole

    {

        /// <summary>
        /// Column list and parameter names match the statement Add builds inline; GetModelPara
        /// supplies the ten parameters this text expects, so a column added here needs a matching
        /// parameter there.
        /// </summary>
        public static readonly string insertsql = "insert into audit_emp_selectrole(emp_selectrole_id,step_id,proj_id,role_company_id,emp_id,add_date,add_emp_id,modify_date,modify_emp_id,del_sign) values (@emp_selectrole_id,@step_id,@proj_id,@role_company_id,@emp_id,@add_date,@add_emp_id,@modify_date,@modify_emp_id,@del_sign)";


        public EmpSelectrole()
        { }

        /// <summary>
        /// Builds the ten parameters for insertsql from one model; SqlClient binds them by name, so
        /// the array order only matters to the index assignments below. InsertList calls it once
        /// per model, so each insert gets a new array.
        /// </summary>
        public static SqlParameter[] GetModelPara(TortaVia.NetTrmp.Audit.Model.EmpSelectrole model)
        {
            SqlParameter[] parameters = {
					new SqlParameter("@emp_selectrole_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@step_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@proj_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@role_company_id", SqlDbType.VarChar,1024),
					new SqlParameter("@emp_id", SqlDbType.VarChar,32),
					new SqlParameter("@add_date", SqlDbType.DateTime),
					new SqlParameter("@add_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@modify_date", SqlDbType.DateTime),
					new SqlParameter("@modify_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@del_sign", SqlDbType.Int,4)};
            // Indexes follow the declaration order above: 0 is the key, 7 is modify_date and 9 is
            // del_sign.
            parameters[0].Value = model.EmpSelectroleId;
            parameters[1].Value = model.StepId;
            parameters[2].Value = model.ProjId;
            parameters[3].Value = model.RoleCompanyId;
            parameters[4].Value = model.EmpId;
            parameters[5].Value = model.AddDate;
            parameters[6].Value = model.AddEmpId;
            // A null ModifyDate is sent as DBNull.Value, so the column is stored as SQL NULL.
            if (model.ModifyDate == null)
            {
                parameters[7].Value = DBNull.Value;
            }
            else
            {
                parameters[7].Value = model.ModifyDate;
            }
            parameters[8].Value = model.ModifyEmpId;
            parameters[9].Value = model.DelSign;
            return parameters;
        }
        #region 基础方法

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool Exists(string customerToken, Guid emp_selectrole_id)
        {
            // Counts rows with this id and lets SqlHelper_Extend.Exists turn the count into a
            // bool; the token only chooses which customer's helper runs the query.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(1) from audit_emp_selectrole");
            strSql.Append(" where emp_selectrole_id=@emp_selectrole_id ");
            SqlParameter[] parameters = {
					new SqlParameter("@emp_selectrole_id", SqlDbType.UniqueIdentifier,16)			};
            parameters[0].Value = emp_selectrole_id;

            return SqlHelper_Extend.Exists(ClassInstance.GetSqlHelper(customerToken), strSql.ToString(), parameters);
        }

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool Add(string customerToken, TortaVia.NetTrmp.Audit.Model.EmpSelectrole model)
        {
            // Same statement as insertsql, but built and bound inline instead of through
            // GetModelPara, so a column change must be made in both places.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into audit_emp_selectrole(");
            strSql.Append("emp_selectrole_id,step_id,proj_id,role_company_id,emp_id,add_date,add_emp_id,modify_date,modify_emp_id,del_sign)");
            strSql.Append(" values (");
            strSql.Append("@emp_selectrole_id,@step_id,@proj_id,@role_company_id,@emp_id,@add_date,@add_emp_id,@modify_date,@modify_emp_id,@del_sign)");
            SqlParameter[] parameters = {
					new SqlParameter("@emp_selectrole_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@step_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@proj_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@role_company_id", SqlDbType.VarChar,1024),
					new SqlParameter("@emp_id", SqlDbType.VarChar,32),
					new SqlParameter("@add_date", SqlDbType.DateTime),
					new SqlParameter("@add_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@modify_date", SqlDbType.DateTime),
					new SqlParameter("@modify_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@del_sign", SqlDbType.Int,4)};
            parameters[0].Value = model.EmpSelectroleId;
            parameters[1].Value = model.StepId;
            parameters[2].Value = model.ProjId;
            parameters[3].Value = model.RoleCompanyId;
            parameters[4].Value = model.EmpId;
            parameters[5].Value = model.AddDate;
            parameters[6].Value = model.AddEmpId;
            if (model.ModifyDate == null)
            {
                parameters[7].Value = DBNull.Value;
            }
            else
            {
                parameters[7].Value = model.ModifyDate;
            }
            parameters[8].Value = model.ModifyEmpId;
            parameters[9].Value = model.DelSign;

            // Returns true when the helper reports at least one inserted row, otherwise false.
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
        public bool Update(string customerToken, TortaVia.NetTrmp.Audit.Model.EmpSelectrole model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update audit_emp_selectrole set ");
            strSql.Append("step_id=@step_id,");
            strSql.Append("proj_id=@proj_id,");
            strSql.Append("role_company_id=@role_company_id,");
            strSql.Append("emp_id=@emp_id,");
            strSql.Append("add_date=@add_date,");
            strSql.Append("add_emp_id=@add_emp_id,");
            strSql.Append("modify_date=@modify_date,");
            strSql.Append("modify_emp_id=@modify_emp_id,");
            strSql.Append("del_sign=@del_sign");
            // The key appears only in the where clause; every other column, including add_date and
            // add_emp_id, is overwritten from the model, so callers must pass a fully loaded model
            // to keep the creation fields.
            strSql.Append(" where emp_selectrole_id=@emp_selectrole_id ");
            SqlParameter[] parameters = {
					new SqlParameter("@step_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@proj_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@role_company_id", SqlDbType.VarChar,1024),
					new SqlParameter("@emp_id", SqlDbType.VarChar,32),
					new SqlParameter("@add_date", SqlDbType.DateTime),
					new SqlParameter("@add_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@modify_date", SqlDbType.DateTime),
					new SqlParameter("@modify_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@del_sign", SqlDbType.Int,4),
					new SqlParameter("@emp_selectrole_id", SqlDbType.UniqueIdentifier,16)};
            parameters[0].Value = model.StepId;
            parameters[1].Value = model.ProjId;
            parameters[2].Value = model.RoleCompanyId;
            parameters[3].Value = model.EmpId;
            parameters[4].Value = model.AddDate;
            parameters[5].Value = model.AddEmpId;
            if (model.ModifyDate == null)
            {
                parameters[6].Value = DBNull.Value;
            }
            else
            {
                parameters[6].Value = model.ModifyDate;
            }
            parameters[7].Value = model.ModifyEmpId;
            parameters[8].Value = model.DelSign;
            // The key is the last parameter here, unlike in Add and GetModelPara, so every index
            // above is shifted down by one.
            parameters[9].Value = model.EmpSelectroleId;

            int rows = ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(strSql.ToString(), parameters);
            // False means no row had this id, so nothing was updated.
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
        public bool Delete(string customerToken, Guid emp_selectrole_id)
        {

            StringBuilder strSql = new StringBuilder();
            // Removes the row physically; DeleteDelSgin instead keeps it and only flags it.
            strSql.Append("delete from audit_emp_selectrole ");
            strSql.Append(" where emp_selectrole_id=@emp_selectrole_id ");
            SqlParameter[] parameters = {
					new SqlParameter("@emp_selectrole_id", SqlDbType.UniqueIdentifier,16)			};
            parameters[0].Value = emp_selectrole_id;

            int rows = ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(strSql.ToString(), parameters);
            // False means no row with this id existed.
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
        /// 用del_sign删除一条数据
        /// </summary>
        /// <param name="customerToken"></param>
        /// <param name="emp_selectrole_id"></param>
        /// <returns></returns>
        public bool DeleteDelSgin(string customerToken, Guid emp_selectrole_id)
        {

            StringBuilder strSql = new StringBuilder();
            // Soft delete: the row stays with del_sign set to 1, so HasEmp with isAll false no
            // longer finds it, while GetModel, the GetList overloads and HasEmp with isAll true
            // still return it.
            strSql.Append("update audit_emp_selectrole set del_sign=1");
            strSql.Append(" where emp_selectrole_id=@emp_selectrole_id ");
            SqlParameter[] parameters = {
					new SqlParameter("@emp_selectrole_id", SqlDbType.UniqueIdentifier,16)			};
            parameters[0].Value = emp_selectrole_id;

            int rows = ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(strSql.ToString(), parameters);
            // False means no row with this id existed; a row already flagged still counts as
            // affected and gives true.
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
        public bool DeleteList(string customerToken, string emp_selectrole_idlist)
        {
            // A null, empty or whitespace list returns false without reaching the database.
            if (string.IsNullOrWhiteSpace(emp_selectrole_idlist))
            {
                return false;
            }
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from audit_emp_selectrole ");
            strSql.Append(" where emp_selectrole_id in (" + emp_selectrole_idlist + ")");
            int rows = ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(strSql.ToString());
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
        /// 删除一个环节的人员
        /// </summary>
        public bool DeleteByStep(string customerToken, Guid step_id, Guid proj_id)
        {

            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from audit_emp_selectrole ");
            // Both step and project must match, so the same step in other projects keeps its rows;
            // rows flagged with del_sign=1 are removed as well.
            strSql.Append(" where step_id=@step_id ");
            strSql.Append(" and  proj_id=@proj_id ");
            SqlParameter[] parameters = {
					new SqlParameter("@step_id", SqlDbType.UniqueIdentifier,16),
                    new SqlParameter("@proj_id", SqlDbType.UniqueIdentifier,16)};
            parameters[0].Value = step_id;
            parameters[1].Value = proj_id;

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
        /// 得到一个对象实体
        /// </summary>
        public TortaVia.NetTrmp.Audit.Model.EmpSelectrole GetModel(string customerToken, Guid emp_selectrole_id)
        {

            StringBuilder strSql = new StringBuilder();
            // The where clause is on the key, so top 1 reads at most one row even if duplicates
            // exist.
            strSql.Append("select  top 1 emp_selectrole_id,step_id,proj_id,role_company_id,emp_id,add_date,add_emp_id,modify_date,modify_emp_id,del_sign from audit_emp_selectrole ");
            strSql.Append(" where emp_selectrole_id=@emp_selectrole_id ");
            SqlParameter[] parameters = {
					new SqlParameter("@emp_selectrole_id", SqlDbType.UniqueIdentifier,16)			};
            parameters[0].Value = emp_selectrole_id;

            TortaVia.NetTrmp.Audit.Model.EmpSelectrole model = new TortaVia.NetTrmp.Audit.Model.EmpSelectrole();
            // Holds the result rows; only the first is read below.
            DataTable ds = ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString(), parameters);
            // No matching row gives null rather than an empty model.
            if (ds.Rows.Count > 0)
            {
                // A NULL column converts to an empty string through DBNull.ToString, so each check
                // leaves that property at the model's default instead of parsing it.
                if (ds.Rows[0]["emp_selectrole_id"].ToString() != "")
                {
                    model.EmpSelectroleId = new Guid(ds.Rows[0]["emp_selectrole_id"].ToString());
                }
                if (ds.Rows[0]["step_id"].ToString() != "")
                {
                    model.StepId = new Guid(ds.Rows[0]["step_id"].ToString());
                }
                if (ds.Rows[0]["proj_id"].ToString() != "")
                {
                    model.ProjId = new Guid(ds.Rows[0]["proj_id"].ToString());
                }
                if (ds.Rows[0]["role_company_id"].ToString() != "")
                {
                    model.RoleCompanyId = ds.Rows[0]["role_company_id"].ToString();
                }

                if (ds.Rows[0]["emp_id"].ToString() != "")
                {
                    model.EmpId = ds.Rows[0]["emp_id"].ToString();
                }
                if (ds.Rows[0]["add_date"].ToString() != "")
                {
                    // Dates are read back by formatting the column value as text and parsing it
                    // with DateTime.Parse.
                    model.AddDate = DateTime.Parse(ds.Rows[0]["add_date"].ToString());
                }
                if (ds.Rows[0]["add_emp_id"].ToString() != "")
                {
                    model.AddEmpId = ds.Rows[0]["add_emp_id"].ToString();
                }
                if (ds.Rows[0]["modify_date"].ToString() != "")
                {
                    model.ModifyDate = DateTime.Parse(ds.Rows[0]["modify_date"].ToString());
                }
                if (ds.Rows[0]["modify_emp_id"].ToString() != "")
                {
                    model.ModifyEmpId = ds.Rows[0]["modify_emp_id"].ToString();
                }
                if (ds.Rows[0]["del_sign"].ToString() != "")
                {
                    // del_sign is read as an int, for example 0 for an active row or 1 after
                    // DeleteDelSgin.
                    model.DelSign = int.Parse(ds.Rows[0]["del_sign"].ToString());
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
            strSql.Append("select emp_selectrole_id,step_id,proj_id,role_company_id,emp_id,add_date,add_emp_id,modify_date,modify_emp_id,del_sign ");
            strSql.Append(" FROM audit_emp_selectrole ");
            // An empty or blank strWhere returns every row, including those with del_sign=1; a
            // null strWhere throws on Trim.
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
            // A Top of 0 or less omits the limit and returns all matching rows; for example Top=10
            // makes the text start with select  top 10 emp_selectrole_id.
            if (Top > 0)
            {
                strSql.Append(" top " + Top.ToString());
            }
            strSql.Append(" emp_selectrole_id,step_id,proj_id,role_company_id,emp_id,add_date,add_emp_id,modify_date,modify_emp_id,del_sign ");
            strSql.Append(" FROM audit_emp_selectrole ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            // The order clause is always appended, so filedOrder must name at least one column or
            // the statement ends with a bare order by.
            strSql.Append(" order by " + filedOrder);
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString());
        }

        /// <summary>
        /// 获得查询分页数据
        /// </summary>
        public DataTable GetList(string customerToken, string strWhere, PageInfo pageInfo)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select emp_selectrole_id,step_id,proj_id,role_company_id,emp_id,add_date,add_emp_id,modify_date,modify_emp_id,del_sign ");
            strSql.Append(" FROM audit_emp_selectrole ");
            // Same filtering rule as the other overloads: a blank strWhere selects all rows and a
            // null one throws.
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            //防止没有给排序查询条件而导致分页结果不准确
            if (pageInfo != null && string.IsNullOrWhiteSpace(pageInfo.SortField1)) { pageInfo.SortField1 = "emp_selectrole_id"; pageInfo.SortType1 = Common.Enums.SortType.Asc; }
            // When no first sort field was given, the caller's pageInfo object is changed to sort
            // by emp_selectrole_id ascending and keeps that value after the call. DoPageInfo
            // receives the plain select and returns a new statement for the requested page, which
            // a second helper for the same token then runs.
            var strSqlNew = SqlHelper_Extend.DoPageInfo(ClassInstance.GetSqlHelper(customerToken), strSql.ToString(), null, pageInfo);
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSqlNew);
        }
        #endregion  BasicMethod


        /// <summary>
        /// 是否负责人
        /// </summary>
        /// <param name="customerToken"></param>
        /// <param name="proj_id"></param>
        /// <param name="step_id"></param>
        /// <param name="emp_id"></param>
        /// <param name="isAll"></param>
        /// <returns></returns>
        public bool HasEmp(string customerToken, Guid proj_id, Guid step_id, string emp_id, bool isAll)
        {
            // Matches a row only when project, employee and step all agree.
            string strSql = " select top 1 emp_selectrole_id from audit_emp_selectrole where proj_id=@proj_id and emp_id=@emp_id and  step_id=@step_id ";
            // With isAll false, rows flagged by DeleteDelSgin are skipped; with isAll true they
            // count too.
            if (!isAll)
            {
                strSql += "and del_sign=0 ";
            }
            // These constructors let SqlClient infer each type from its value: uniqueidentifier
            // for the two Guids and a string type for emp_id.
            var parameters = new SqlParameter[] {
                new SqlParameter("@proj_id", proj_id),
                new SqlParameter("@emp_id", emp_id),
                new SqlParameter("@step_id", step_id)
            };
            object obj = ClassInstance.GetSqlHelper(customerToken).ExecuteScalar(strSql, parameters);
            // Only whether a value came back matters; the returned id is discarded and a null
            // result means no matching row.
            return obj != null;
        }
        /// <summary>
        /// 恢复slecterrole
        /// </summary>
        /// <param name="customerToken"></param>
        /// <param name="strsql"></param>
        public bool Recover(string customerToken, string strsql)
        {
            // Returns true only when the supplied statement affected at least one row; one that
            // matches nothing gives false.
            int rows = ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(strsql);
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
        /// 体系改造,插入项目负责人、项目监督人信息
        /// </summary>
       
        public bool InsertList(string customerToken, List<TortaVia.NetTrmp.Audit.Model.EmpSelectrole> emp_list, Guid proj_id)
        {


            // sqllist and plists are parallel: entry i of plists holds the parameters for entry i
            // of sqllist, so every Add to one list needs an Add to the other.
            List<string> sqllist = new List<string>();
            List<SqlParameter[]> plists = new List<SqlParameter[]>();
            // The delete clears every row of the project, across all steps and regardless of
            // del_sign, before the new list is inserted; an empty emp_list therefore leaves the
            // project with no rows.
            var delsql = "delete from audit_emp_selectrole where proj_id=@proj_id";
            sqllist.Add(delsql);
            SqlParameter[] delParameters = {   
					new SqlParameter("@proj_id", SqlDbType.UniqueIdentifier,16)};
            delParameters[0].Value = proj_id;
            plists.Add(delParameters);
          
            foreach (TortaVia.NetTrmp.Audit.Model.EmpSelectrole model in emp_list)
            {
                // Each model reuses the same insertsql text but gets its own parameter array; the
                // model's ProjId is inserted as given and is not compared with proj_id.
                sqllist.Add(insertsql);
                plists.Add(GetModelPara(model));
            }

            // The delete and all inserts go to ExeMulitSqlWithTrans in one call, and its bool
            // result is returned as is.
            return SqlHelper_Extend.ExeMulitSqlWithTrans(ClassInstance.GetSqlHelper(customerToken), sqllist, plists);
        }
    }
}
