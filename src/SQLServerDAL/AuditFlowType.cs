/*
 * Stores and reads flow authorization rows in the audit_flow_type table, one customer database at
 * a time, taking the connection from ClassInstance.GetSqlHelper with the customer token that every
 * method receives. Writes bind model fields to typed SqlParameters. Delete and DeleteList only set
 * del_sign to 1, while CopyFlowType removes rows outright. Reads turn DataTable rows back into
 * AuditFlowType models, and a field keeps its model default when its column is NULL. HasType,
 * GetMinYear, GetModelList and CopyFlowType group rows by year_info and type_id, so a year's
 * authorizations can be checked and rebuilt from the previous year.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using System.Collections.Generic;
using TortaVia.NetTrmp.Audit.IDAL;
using TortaVia.NetTrmp.Audit.Model;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.Utility.DataBase;

namespace TortaVia.NetTrmp.Audit.SQLServerDAL
{
    /// <summary>
    /// 数据访问类:流程授权
    /// </summary>
    public class AuditFlowType : IFlowType
    {
        public AuditFlowType()
        { }
        #region BasicMethod

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool Exists(string customerToken, Guid flow_type_id)
        {
            // Counts every row with this id, including rows already marked deleted by Delete or
            // DeleteList, so true here does not mean the record is live.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(1) from audit_flow_type");
            strSql.Append(" where flow_type_id=@flow_type_id ");
            SqlParameter[] parameters = {
					new SqlParameter("@flow_type_id", SqlDbType.UniqueIdentifier,16)			};
            parameters[0].Value = flow_type_id;

            return SqlHelper_Extend.Exists(ClassInstance.GetSqlHelper(customerToken), strSql.ToString(), parameters);
        }

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool Add(string customerToken, TortaVia.NetTrmp.Audit.Model.AuditFlowType model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into audit_flow_type(");
            strSql.Append("flow_type_id,type_id,flow_id,year_info,add_date,add_emp_id,modify_date,modify_emp_id,del_emp_id,del_sign,filter,description,order_index)");
            strSql.Append(" values (");
            strSql.Append("@flow_type_id,@type_id,@flow_id,@year_info,@add_date,@add_emp_id,@modify_date,@modify_emp_id,@del_emp_id,@del_sign,@filter,@description,@order_index)");
            SqlParameter[] parameters = {
					new SqlParameter("@flow_type_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@type_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@flow_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@year_info", SqlDbType.Int,4),
					new SqlParameter("@add_date", SqlDbType.DateTime),
					new SqlParameter("@add_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@modify_date", SqlDbType.DateTime),
					new SqlParameter("@modify_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@del_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@del_sign", SqlDbType.Int,4),
					new SqlParameter("@filter", SqlDbType.VarChar,1024),
					new SqlParameter("@description", SqlDbType.NVarChar,256),
					new SqlParameter("@order_index", SqlDbType.Int)};
            // These indexes follow the order of the array above. Adding a column means adding it
            // to the column list, the VALUES list, the array and these assignments together.
            parameters[0].Value = model.FlowTypeId;
            parameters[1].Value = model.TypeId;
            parameters[2].Value = model.FlowId;
            parameters[3].Value = model.YearInfo;
            parameters[4].Value = model.AddDate;
            parameters[5].Value = model.AddEmpId;
            // A parameter whose Value is a C# null is treated as not supplied and the command
            // fails, so an unset ModifyDate must become DBNull to store SQL NULL.
            if (model.ModifyDate == null)
            {
                parameters[6].Value = DBNull.Value;
            }
            else
            {
                parameters[6].Value = model.ModifyDate;
            }
            parameters[7].Value = model.ModifyEmpId;
            parameters[8].Value = model.DelEmpId;
            parameters[9].Value = model.DelSign;
            parameters[10].Value = model.Filter;
            parameters[11].Value = model.Description;
            parameters[12].Value = model.OrderIndex;

            // A single-row insert reports one affected row, so true means the row was written and
            // any other count gives false.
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
        public bool Update(string customerToken, TortaVia.NetTrmp.Audit.Model.AuditFlowType model)
        {
            // Overwrites every column except flow_type_id, including add_date and add_emp_id, so
            // the model must still carry the original creation values or they are replaced.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update audit_flow_type set ");
            strSql.Append("type_id=@type_id,");
            strSql.Append("flow_id=@flow_id,");
            strSql.Append("year_info=@year_info,");
            strSql.Append("add_date=@add_date,");
            strSql.Append("add_emp_id=@add_emp_id,");
            strSql.Append("modify_date=@modify_date,");
            strSql.Append("modify_emp_id=@modify_emp_id,");
            strSql.Append("del_emp_id=@del_emp_id,");
            strSql.Append("del_sign=@del_sign,");
            strSql.Append("filter=@filter,");
            strSql.Append("description=@description,");
            strSql.Append("order_index=@order_index");
            strSql.Append(" where flow_type_id=@flow_type_id ");
            // Here @flow_type_id sits at index 9, unlike in Add. Parameters bind to the
            // placeholders by name, but the Value assignments below rely on these positions, so
            // reordering the array means reordering them too.
            SqlParameter[] parameters = {
					new SqlParameter("@type_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@flow_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@year_info", SqlDbType.Int,4),
					new SqlParameter("@add_date", SqlDbType.DateTime),
					new SqlParameter("@add_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@modify_date", SqlDbType.DateTime),
					new SqlParameter("@modify_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@del_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@del_sign", SqlDbType.Int,4),
					new SqlParameter("@flow_type_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@filter", SqlDbType.VarChar,1024),
					new SqlParameter("@description", SqlDbType.NVarChar,256),
					new SqlParameter("@order_index", SqlDbType.Int)};
            parameters[0].Value = model.TypeId;
            parameters[1].Value = model.FlowId;
            parameters[2].Value = model.YearInfo;
            parameters[3].Value = model.AddDate;
            parameters[4].Value = model.AddEmpId;
            if (model.ModifyDate == null)
            {
                parameters[5].Value = DBNull.Value;
            }
            else
            {
                parameters[5].Value = model.ModifyDate;
            }
            parameters[6].Value = model.ModifyEmpId;
            parameters[7].Value = model.DelEmpId;
            parameters[8].Value = model.DelSign;
            parameters[9].Value = model.FlowTypeId;
            parameters[10].Value = model.Filter;
            parameters[11].Value = model.Description;
            parameters[12].Value = model.OrderIndex;

            // False means no row has this flow_type_id, for example after CopyFlowType has removed
            // it outright.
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
        public bool Delete(string customerToken, Guid flow_type_id)
        {

            StringBuilder strSql = new StringBuilder();
            // Soft delete: the row stays and only del_sign becomes 1. GetModelList skips such
            // rows, while Exists, GetModel, HasType, GetMinYear and the GetList overloads without
            // a filter still see them.
            strSql.Append("update audit_flow_type set [del_sign]=1 ");
            strSql.Append(" where flow_type_id=@flow_type_id ");
            SqlParameter[] parameters = {
					new SqlParameter("@flow_type_id", SqlDbType.UniqueIdentifier,16)			};
            parameters[0].Value = flow_type_id;

            // Marking an already deleted row again still counts as one affected row, so true does
            // not show that the row was live before.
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
        public bool DeleteList(string customerToken, string flow_type_idlist)
        {
            // Each id gets its own parameter named @id0, @id1 and so on, numbered by names.Count,
            // so the IN list holds only placeholders.
            List<SqlParameter> parameters = new List<SqlParameter>();
            List<string> names = new List<string>();
            // A null list is treated as empty. Splitting an empty string gives one empty item,
            // which fails to parse, so the method ends up returning false.
            foreach (string item in (flow_type_idlist ?? string.Empty).Split(','))
            {
                Guid id;
                // Items are trimmed of spaces and then of single quotes, so both quoted and bare
                // ids parse. Any item that is not a Guid is dropped silently. For example, with
                // three items where only the last two are Guids, the IN list becomes (@id0,@id1).
                if (Guid.TryParse(item.Trim().Trim('\''), out id))
                {
                    string name = "@id" + names.Count;
                    names.Add(name);
                    SqlParameter parameter = new SqlParameter(name, SqlDbType.UniqueIdentifier, 16);
                    parameter.Value = id;
                    parameters.Add(parameter);
                }
            }
            // Stops before an empty "in ()" clause is built, which SQL Server rejects, and skips
            // the database call entirely.
            if (names.Count == 0)
            {
                return false;
            }
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update audit_flow_type set [del_sign]=1 ");
            strSql.Append(" where flow_type_id in (" + string.Join(",", names) + ")");
            // True when at least one listed id matched a row; ids that match nothing do not turn
            // the result into false.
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
        public TortaVia.NetTrmp.Audit.Model.AuditFlowType GetModel(string customerToken, Guid flow_type_id)
        {

            StringBuilder strSql = new StringBuilder();
            // There is no del_sign filter, so a soft-deleted row is returned like any other.
            strSql.Append("select  top 1 flow_type_id,type_id,flow_id,year_info,add_date,add_emp_id,modify_date,modify_emp_id,del_emp_id,del_sign,filter,description,order_index from audit_flow_type ");
            strSql.Append(" where flow_type_id=@flow_type_id ");
            SqlParameter[] parameters = {
					new SqlParameter("@flow_type_id", SqlDbType.UniqueIdentifier,16)			};
            parameters[0].Value = flow_type_id;

            TortaVia.NetTrmp.Audit.Model.AuditFlowType model = new TortaVia.NetTrmp.Audit.Model.AuditFlowType();
            DataTable ds = ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString(), parameters);
            if (ds.Rows.Count > 0)
            {
                // Each column goes through ToString. A NULL column comes back as DBNull, whose
                // string is empty, so that field keeps the default of a new model. Dates and
                // numbers are parsed back from text in the current culture.
                if (!string.IsNullOrEmpty(ds.Rows[0]["flow_type_id"].ToString()))
                {
                    model.FlowTypeId = new Guid(ds.Rows[0]["flow_type_id"].ToString());
                }
                if (!string.IsNullOrEmpty(ds.Rows[0]["type_id"].ToString()))
                {
                    model.TypeId = new Guid(ds.Rows[0]["type_id"].ToString());
                }
                if (!string.IsNullOrEmpty(ds.Rows[0]["flow_id"].ToString()))
                {
                    model.FlowId = new Guid(ds.Rows[0]["flow_id"].ToString());
                }
                if (!string.IsNullOrEmpty(ds.Rows[0]["year_info"].ToString()))
                {
                    model.YearInfo = int.Parse(ds.Rows[0]["year_info"].ToString());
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
                if (!string.IsNullOrEmpty(ds.Rows[0]["del_emp_id"].ToString()))
                {
                    model.DelEmpId = ds.Rows[0]["del_emp_id"].ToString();
                }
                if (!string.IsNullOrEmpty(ds.Rows[0]["del_sign"].ToString()))
                {
                    model.DelSign = int.Parse(ds.Rows[0]["del_sign"].ToString());
                }
                if (!string.IsNullOrEmpty(ds.Rows[0]["filter"].ToString()))
                {
                    model.Filter = ds.Rows[0]["filter"].ToString();
                }
                if (!string.IsNullOrEmpty(ds.Rows[0]["description"].ToString()))
                {
                    model.Description = ds.Rows[0]["description"].ToString();
                }
                if (!string.IsNullOrEmpty(ds.Rows[0]["order_index"].ToString()))
                {
                    model.OrderIndex = int.Parse(ds.Rows[0]["order_index"].ToString());
                }
                return model;
            }
            else
            {
                // No matching row gives null rather than an empty model, so callers must check for
                // null before using the result.
                return null;
            }
        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public DataTable GetList(string customerToken, string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select flow_type_id,type_id,flow_id,year_info,add_date,add_emp_id,modify_date,modify_emp_id,del_emp_id,del_sign,filter,description,order_index ");
            strSql.Append(" FROM audit_flow_type ");
            // strWhere is appended as raw SQL text and Trim is called on it, so callers pass an
            // empty string, not null, to get every row including deleted ones. There is no ORDER
            // BY, so row order is not fixed.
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
            // With Top at 0 or below no TOP clause is added. With Top 5 the text starts "select
            // top 5 flow_type_id,...".
            if (Top > 0)
            {
                strSql.Append(" top " + Top.ToString());
            }
            strSql.Append(" flow_type_id,type_id,flow_id,year_info,add_date,add_emp_id,modify_date,modify_emp_id,del_emp_id,del_sign,filter,description,order_index ");
            strSql.Append(" FROM audit_flow_type ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            // The ORDER BY is always appended, so filedOrder must name at least one column, for
            // example "order_index asc".
            strSql.Append(" order by " + filedOrder);
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString());
        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public DataTable GetList(string customerToken, string strWhere, PageInfo pageInfo)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select flow_type_id,type_id,flow_id,year_info,add_date,add_emp_id,modify_date,modify_emp_id,del_emp_id,del_sign,filter,description,order_index ");
            strSql.Append(" FROM audit_flow_type ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }

            // When the caller's PageInfo has no first sort field, that same object is filled in
            // with add_date DESC and then flow_type_id DESC, and the caller sees these values
            // afterwards. The second key breaks ties between rows with equal add_date.
            if (pageInfo != null && string.IsNullOrWhiteSpace(pageInfo.SortField1))
            {
                pageInfo.SortField1 = "add_date";
                pageInfo.SortType1 = SortType.DESC;
                pageInfo.SortField2 = "flow_type_id";
                pageInfo.SortType2 = SortType.DESC;
            }
            // DoPageInfo turns the base select and pageInfo into the SQL that is actually run. A
            // null pageInfo is passed to it unchanged.
            var exeSql = SqlHelper_Extend.DoPageInfo(ClassInstance.GetSqlHelper(customerToken), strSql.ToString(), null, pageInfo);
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(exeSql);
        }

        /// <summary>
        /// 判断指定年度中类型是否已存在过流程授权
        /// </summary>
        public Guid HasType(string customerToken, int year, Guid type_id)
        {
            // There is no del_sign filter, so a soft-deleted authorization still counts here. With
            // several matches there is no ORDER BY, so which flow_type_id TOP 1 returns is not
            // fixed.
            string sql = string.Format("select top 1 [flow_type_id] from [audit_flow_type] where year_info={0} and type_id='{1}' ", year, type_id);
            var r = ClassInstance.GetSqlHelper(customerToken).ExecuteScalar(sql);
            // A null scalar result is reported as Guid.Empty, so callers test against Guid.Empty
            // rather than null.
            if (r == null)
                return Guid.Empty;
            else
                return Guid.Parse(r.ToString());
        }

        /// <summary>
        /// 获取授权中的最小年度
        /// </summary>
        public int GetMinYear(string customerToken)
        {
            // Ascending order with TOP 1 gives the smallest year_info, counting deleted rows too.
            string sql = "select top 1 [year_info] from [audit_flow_type] order by year_info ";
            var r = ClassInstance.GetSqlHelper(customerToken).ExecuteScalar(sql);
            // On an empty table this falls back to the current calendar year, so callers still get
            // a year to start from.
            if (r == null)
                return DateTime.Now.Year;
            else
                return Convert.ToInt32(r);
        }

        /// <summary>
        /// 获取符合条件的授权列表
        /// </summary>
        public List<TortaVia.NetTrmp.Audit.Model.AuditFlowType> GetModelList(string customerToken, Guid type_id, int year)
        {
            StringBuilder strSql = new StringBuilder();
            // Unlike GetModel, this select leaves out del_emp_id, so DelEmpId in the returned
            // models keeps its default. A mapping for it needs the column added here first.
            strSql.Append("select flow_type_id,type_id,flow_id,year_info,add_date,add_emp_id,modify_date,modify_emp_id,del_sign,filter,description,order_index  from audit_flow_type ");
            // Only live rows, with del_sign 0, for one type and one year are returned. No match
            // gives an empty list rather than null.
            strSql.Append(" where type_id=@type_id and year_info=@year_info and del_sign=0 ");
            SqlParameter[] parameters = {
					new SqlParameter("@type_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@year_info", SqlDbType.Int,4)};
            parameters[0].Value = type_id;
            parameters[1].Value = year;
            List<TortaVia.NetTrmp.Audit.Model.AuditFlowType> list = new List<TortaVia.NetTrmp.Audit.Model.AuditFlowType>();
            DataTable ds = ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString(), parameters);
            if (ds.Rows.Count > 0)
            {
                foreach (DataRow dr in ds.Rows)
                {
                    TortaVia.NetTrmp.Audit.Model.AuditFlowType model = new TortaVia.NetTrmp.Audit.Model.AuditFlowType();
                    // Same NULL-to-default mapping as GetModel, applied to each row in turn.
                    if (!string.IsNullOrEmpty(dr["flow_type_id"].ToString()))
                    {
                        model.FlowTypeId = new Guid(dr["flow_type_id"].ToString());
                    }
                    if (!string.IsNullOrEmpty(dr["type_id"].ToString()))
                    {
                        model.TypeId = new Guid(dr["type_id"].ToString());
                    }
                    if (!string.IsNullOrEmpty(dr["flow_id"].ToString()))
                    {
                        model.FlowId = new Guid(dr["flow_id"].ToString());
                    }
                    if (!string.IsNullOrEmpty(dr["year_info"].ToString()))
                    {
                        model.YearInfo = int.Parse(dr["year_info"].ToString());
                    }
                    if (!string.IsNullOrEmpty(dr["add_date"].ToString()))
                    {
                        model.AddDate = DateTime.Parse(dr["add_date"].ToString());
                    }
                    if (!string.IsNullOrEmpty(dr["add_emp_id"].ToString()))
                    {
                        model.AddEmpId = dr["add_emp_id"].ToString();
                    }
                    if (!string.IsNullOrEmpty(dr["modify_date"].ToString()))
                    {
                        model.ModifyDate = DateTime.Parse(dr["modify_date"].ToString());
                    }
                    if (!string.IsNullOrEmpty(dr["modify_emp_id"].ToString()))
                    {
                        model.ModifyEmpId = dr["modify_emp_id"].ToString();
                    }
                    if (!string.IsNullOrEmpty(dr["del_sign"].ToString()))
                    {
                        model.DelSign = int.Parse(dr["del_sign"].ToString());
                    }
                    if (!string.IsNullOrEmpty(dr["filter"].ToString()))
                    {
                        model.Filter = dr["filter"].ToString();
                    }
                    if (!string.IsNullOrEmpty(dr["description"].ToString()))
                    {
                        model.Description = dr["description"].ToString();
                    }
                    if (!string.IsNullOrEmpty(dr["order_index"].ToString()))
                    {
                        model.OrderIndex = int.Parse(dr["order_index"].ToString());
                    }
                    list.Add(model);
                }
            }
            return list;
        }

        /// <summary>
        /// 复制上年度的流程授权
        /// </summary>
        public bool CopyFlowType(string customerToken, int iCurYear, int iPrevYear, string sCurUserName)
        {
            StringBuilder strSql = new StringBuilder();
            // Both statements run as one batch in this order. First, current-year rows whose
            // type_id also has a live row in the previous year are removed outright, whatever
            // their del_sign. Then the previous year's live rows are copied in, so each copied
            // type is not doubled. Current-year rows for types absent from the previous year stay
            // as they are.
            strSql.Append(" delete from audit_flow_type where year_info=@CurYear and type_id in(select type_id from audit_flow_type where year_info=@PrevYear and del_sign=0); ");
            // Each copy gets a fresh NEWID key, the current year, GETDATE as its add date,
            // sCurUserName as its creator, null modify and delete fields, and del_sign 0. type_id,
            // flow_id, filter, description and order_index are carried over unchanged.
            strSql.Append(@"
insert into audit_flow_type(
    [flow_type_id],
    [type_id],
    [flow_id],
    [year_info],

    [add_date],
    [add_emp_id],
    [modify_date],
    [modify_emp_id],

    [del_emp_id],
    [del_sign],
    [filter],
    [description],

    [order_index]
)
    select 
        NEWID(),
        [type_id],
        [flow_id],
        @CurYear,

        GETDATE(),
        @CurUserName,
        null,
        null,

        null,
        0,
        [filter],
        [description],

        [order_index]
    from 
        audit_flow_type where year_info=@PrevYear and del_sign=0");

            // These parameters use the value constructor, so their SQL types are inferred: two
            // ints and a string.
            SqlParameter[] parameters = {
					new SqlParameter("@CurYear", iCurYear),
					new SqlParameter("@PrevYear", iPrevYear),
                    new SqlParameter("@CurUserName", sCurUserName)
                                        };

            // rows is the count reported for the whole batch. For example, 3 live rows in the
            // previous year and 2 matching current-year rows give 2 deleted plus 3 inserted, so
            // the result is true. With no live rows in the previous year nothing is deleted or
            // inserted, and the result is false.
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
        /// 获取协调后合适的流程类型
        /// </summary>
        public List<TortaVia.NetTrmp.Audit.Model.AuditFlowType> GetAppropriateModelList(string customerToken, Guid type_id, int year, string formatedResource)
        {
            // The stored procedure dbo.GetAppropriateFlowType receives the type, the year, and
            // formatedResource as @resource, which holds up to 8000 non-Unicode characters. The
            // choice of rows happens inside the database.
            SqlParameter[] parameters = {
					new SqlParameter("@typeId", SqlDbType.UniqueIdentifier),
					new SqlParameter("@year", SqlDbType.Int,4),
                    new SqlParameter("@resource", SqlDbType.VarChar,8000)};
            parameters[0].Value = type_id;
            parameters[1].Value = year;
            parameters[2].Value = formatedResource;
            List<TortaVia.NetTrmp.Audit.Model.AuditFlowType> list = new List<TortaVia.NetTrmp.Audit.Model.AuditFlowType>();
            // The result set must contain every column name read below, because DataRow throws on
            // an unknown column. del_emp_id is not read, so DelEmpId stays at its default.
            DataTable ds = ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable("dbo.GetAppropriateFlowType", parameters, CommandType.StoredProcedure);
            if (ds.Rows.Count > 0)
            {
                foreach (DataRow dr in ds.Rows)
                {
                    TortaVia.NetTrmp.Audit.Model.AuditFlowType model = new TortaVia.NetTrmp.Audit.Model.AuditFlowType();
                    // Same NULL-to-default mapping as GetModelList; an empty procedure result
                    // gives an empty list.
                    if (!string.IsNullOrEmpty(dr["flow_type_id"].ToString()))
                    {
                        model.FlowTypeId = new Guid(dr["flow_type_id"].ToString());
                    }
                    if (!string.IsNullOrEmpty(dr["type_id"].ToString()))
                    {
                        model.TypeId = new Guid(dr["type_id"].ToString());
                    }
                    if (!string.IsNullOrEmpty(dr["flow_id"].ToString()))
                    {
                        model.FlowId = new Guid(dr["flow_id"].ToString());
                    }
                    if (!string.IsNullOrEmpty(dr["year_info"].ToString()))
                    {
                        model.YearInfo = int.Parse(dr["year_info"].ToString());
                    }
                    if (!string.IsNullOrEmpty(dr["add_date"].ToString()))
                    {
                        model.AddDate = DateTime.Parse(dr["add_date"].ToString());
                    }
                    if (!string.IsNullOrEmpty(dr["add_emp_id"].ToString()))
                    {
                        model.AddEmpId = dr["add_emp_id"].ToString();
                    }
                    if (!string.IsNullOrEmpty(dr["modify_date"].ToString()))
                    {
                        model.ModifyDate = DateTime.Parse(dr["modify_date"].ToString());
                    }
                    if (!string.IsNullOrEmpty(dr["modify_emp_id"].ToString()))
                    {
                        model.ModifyEmpId = dr["modify_emp_id"].ToString();
                    }
                    if (!string.IsNullOrEmpty(dr["del_sign"].ToString()))
                    {
                        model.DelSign = int.Parse(dr["del_sign"].ToString());
                    }
                    if (!string.IsNullOrEmpty(dr["filter"].ToString()))
                    {
                        model.Filter = dr["filter"].ToString();
                    }
                    if (!string.IsNullOrEmpty(dr["description"].ToString()))
                    {
                        model.Description = dr["description"].ToString();
                    }
                    if (!string.IsNullOrEmpty(dr["order_index"].ToString()))
                    {
                        model.OrderIndex = int.Parse(dr["order_index"].ToString());
                    }
                    list.Add(model);
                }
            }
            return list;
        }

        #endregion  BasicMethod
    }
}
