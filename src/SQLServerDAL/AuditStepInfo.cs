/*
 * Reads and writes rows of the audit_step_info table for one customer: each public method takes a
 * customer token, passes it to ClassInstance.GetSqlHelper to get the helper that runs its SQL, and
 * either maps models to SqlParameters or maps result rows back into models. Deleting never removes
 * rows; it sets del_sign to 1. The step-sequence queries (first, next, previous) work within one
 * flow_id, order by step_order_no and skip rows whose del_sign is not 0. The same twelve-column
 * insert appears three ways: insertsql with GetModelPara, inline in Add, and as literal text in
 * AddBatch. Column lists, parameter order and model properties must therefore be kept aligned in
 * all three.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using TortaVia.NetTrmp.Audit.IDAL;
using Utility = TortaVia.Utility;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.Enums;

namespace TortaVia.NetTrmp.Audit.SQLServerDAL
{
	/// <summary>
	/// 数据访问类:audit_step_info
	/// </summary>
	public class AuditStepInfo:IStepInfo
	{
        /// <summary>
        /// Used with GetModelPara in InsertList; its twelve @ names must match the names
        /// GetModelPara creates, because SqlParameter binds by name, not by position in the
        /// statement.
        /// </summary>
        public static readonly string insertsql = "insert into audit_step_info(step_id,flow_id,action_id,role_id,step_order_no,step_repeat_no,add_date,add_emp_id,modify_date,modify_emp_id,del_sign,isauto) values (@step_id,@flow_id,@action_id,@role_id,@step_order_no,@step_repeat_no,@add_date,@add_emp_id,@modify_date,@modify_emp_id,@del_sign,@isauto)";
        public AuditStepInfo()
		{}
		/// <summary>
		/// 自定义公共方法
		/// </summary> 
		#region 获取参数
		public static SqlParameter[] GetModelPara(TortaVia.NetTrmp.Audit.Model.AuditStepInfo model)
		{
			// Values are assigned below by array index 0 to 11, so adding or moving a parameter
			// here shifts every later assignment.
			SqlParameter[] parameters = {
					new SqlParameter("@step_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@flow_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@action_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@role_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@step_order_no", SqlDbType.Int,4),
					new SqlParameter("@step_repeat_no", SqlDbType.Int,4),
					new SqlParameter("@add_date", SqlDbType.DateTime),
					new SqlParameter("@add_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@modify_date", SqlDbType.DateTime),
					new SqlParameter("@modify_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@del_sign", SqlDbType.Int,4),
					new SqlParameter("@isauto", SqlDbType.Int,4)};
			parameters[0].Value = model.StepId;
			parameters[1].Value = model.FlowId;
			parameters[2].Value = model.ActionId;
			parameters[3].Value = model.RoleId;
			parameters[4].Value = model.StepOrderNo;
			// A SqlParameter whose Value is null is treated as not supplied rather than as SQL
			// NULL, so a missing repeat number is sent as DBNull.Value.
			if (model.StepRepeatNo == null)
			{
				parameters[5].Value = DBNull.Value;
			}
			else
			{
				parameters[5].Value = model.StepRepeatNo.Value;
			}
			parameters[6].Value = model.AddDate;
			parameters[7].Value = model.AddEmpId;
			// Same null-to-DBNull mapping as StepRepeatNo, so a model that was never modified
			// stores NULL in modify_date.
			if (model.ModifyDate == null)
			{
				parameters[8].Value = DBNull.Value;
			}
			else
			{
				parameters[8].Value = model.ModifyDate.Value;
			}
			parameters[9].Value = model.ModifyEmpId;
			parameters[10].Value = model.DelSign;
			parameters[11].Value = model.isauto;

			return parameters;
		}
		#endregion
		#region  BasicMethod

		/// <summary>
		/// 是否存在该记录
		/// </summary>
		public bool Exists(string customerToken,Guid step_id)
		{
			// Counts rows with this step_id whatever their del_sign, so a soft-deleted step still
			// exists here; the helper's Exists turns the count into the boolean.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select count(1) from audit_step_info");
			strSql.Append(" where step_id=@step_id ");
			SqlParameter[] parameters = {
					new SqlParameter("@step_id", SqlDbType.UniqueIdentifier,16)			};
			parameters[0].Value = step_id;

			return ClassInstance.GetSqlHelper(customerToken).Exists(strSql.ToString(),parameters);
		}

		/// <summary>
		/// 增加一条数据
		/// </summary>
		public bool Add(string customerToken,TortaVia.NetTrmp.Audit.Model.AuditStepInfo model)
		{
			// Repeats insertsql and the GetModelPara assignments inline, so a column change must
			// be made here as well.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("insert into audit_step_info(");
			strSql.Append("step_id,flow_id,action_id,role_id,step_order_no,step_repeat_no,add_date,add_emp_id,modify_date,modify_emp_id,del_sign,isauto)");
			strSql.Append(" values (");
			strSql.Append("@step_id,@flow_id,@action_id,@role_id,@step_order_no,@step_repeat_no,@add_date,@add_emp_id,@modify_date,@modify_emp_id,@del_sign,@isauto)");
			SqlParameter[] parameters = {
					new SqlParameter("@step_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@flow_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@action_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@role_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@step_order_no", SqlDbType.Int,4),
					new SqlParameter("@step_repeat_no", SqlDbType.Int,4),
					new SqlParameter("@add_date", SqlDbType.DateTime),
					new SqlParameter("@add_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@modify_date", SqlDbType.DateTime),
					new SqlParameter("@modify_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@del_sign", SqlDbType.Int,4),
					new SqlParameter("@isauto", SqlDbType.Int,4)};
			parameters[0].Value = model.StepId;
			parameters[1].Value = model.FlowId;
			parameters[2].Value = model.ActionId;
			parameters[3].Value = model.RoleId;
			parameters[4].Value = model.StepOrderNo;
			if (model.StepRepeatNo == null)
			{
				parameters[5].Value = DBNull.Value;
			}
			else
			{
				parameters[5].Value = model.StepRepeatNo.Value;
			}
			parameters[6].Value = model.AddDate;
			parameters[7].Value = model.AddEmpId;
			if (model.ModifyDate == null)
			{
				parameters[8].Value = DBNull.Value;
			}
			else
			{
				parameters[8].Value = model.ModifyDate.Value;
			}
			parameters[9].Value = model.ModifyEmpId;
			parameters[10].Value = model.DelSign;
			parameters[11].Value = model.isauto;
			// ExecuteNonQuery returns the affected row count; a single-row insert yields 1, so
			// true means the row was written.
			if (ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(strSql.ToString(), parameters) > 0)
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
		public bool Update(string customerToken,TortaVia.NetTrmp.Audit.Model.AuditStepInfo model)
		{
			// Rewrites every column except the key, including add_date and add_emp_id, so the
			// caller must pass a fully loaded model (for example, one from GetModel); properties
			// left unset overwrite the stored values.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("update audit_step_info set ");
			strSql.Append("flow_id=@flow_id,");
			strSql.Append("action_id=@action_id,");
			strSql.Append("role_id=@role_id,");
			strSql.Append("step_order_no=@step_order_no,");
			strSql.Append("step_repeat_no=@step_repeat_no,");
			strSql.Append("add_date=@add_date,");
			strSql.Append("add_emp_id=@add_emp_id,");
			strSql.Append("modify_date=@modify_date,");
			strSql.Append("modify_emp_id=@modify_emp_id,");
			strSql.Append("del_sign=@del_sign,");
			strSql.Append("isauto=@isauto");
			strSql.Append(" where step_id=@step_id ");
			// Here @step_id comes last to match the where clause, so indexes 0 to 10 are the SET
			// columns and index 11 is the key, one position off from Add.
			SqlParameter[] parameters = {
					new SqlParameter("@flow_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@action_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@role_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@step_order_no", SqlDbType.Int,4),
					new SqlParameter("@step_repeat_no", SqlDbType.Int,4),
					new SqlParameter("@add_date", SqlDbType.DateTime),
					new SqlParameter("@add_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@modify_date", SqlDbType.DateTime),
					new SqlParameter("@modify_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@del_sign", SqlDbType.Int,4),
					new SqlParameter("@isauto", SqlDbType.Int,4),
					new SqlParameter("@step_id", SqlDbType.UniqueIdentifier,16)};
			parameters[0].Value = model.FlowId;
			parameters[1].Value = model.ActionId;
			parameters[2].Value = model.RoleId;
			parameters[3].Value = model.StepOrderNo;
			if (model.StepRepeatNo == null)
			{
				parameters[4].Value = DBNull.Value;
			}
			else
			{
				parameters[4].Value = model.StepRepeatNo.Value;
			}
			parameters[5].Value = model.AddDate;
			parameters[6].Value = model.AddEmpId;
			if (model.ModifyDate == null)
			{
				parameters[7].Value = DBNull.Value;
			}
			else
			{
				parameters[7].Value = model.ModifyDate.Value;
			}
			parameters[8].Value = model.ModifyEmpId;
			parameters[9].Value = model.DelSign;
			parameters[10].Value = model.isauto;
			parameters[11].Value = model.StepId;

			// False when no row has this step_id, since nothing is updated.
			if (ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(strSql.ToString(),parameters) > 0)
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
		public bool Delete(string customerToken,Guid step_id)
		{
			
			// Soft delete: the row stays in the table with del_sign set to 1. Queries that filter
			// on del_sign = 0 then ignore it, but GetModel by step_id still returns it.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("update audit_step_info set [del_sign]=1 ");
			strSql.Append(" where step_id=@step_id ");
			SqlParameter[] parameters = {
					new SqlParameter("@step_id", SqlDbType.UniqueIdentifier,16)			};
			parameters[0].Value = step_id;

			if (ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(strSql.ToString(),parameters) > 0)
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
		public bool DeleteList(string customerToken,string step_idlist )
		{
			// Takes comma-separated ids, optionally wrapped in single quotes. Each id becomes its
			// own uniqueidentifier parameter, so the id text never enters the SQL.
			StringBuilder strSql=new StringBuilder();
            List<string> paramNames = new List<string>();
            List<SqlParameter> parameters = new List<SqlParameter>();
            // A null list is treated as empty, and RemoveEmptyEntries drops the empty pieces
            // between adjacent commas.
            foreach (string item in (step_idlist ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Strips whitespace, then quotes, then whitespace again, so " 'id' " becomes "id";
                // a piece made only of spaces or quotes ends up empty and is skipped below.
                string idText = item.Trim().Trim('\'').Trim();
                if (idText.Length == 0)
                {
                    continue;
                }
                Guid stepId;
                // One unparsable entry throws before any SQL runs, so a list with a single bad id
                // updates nothing.
                if (!Guid.TryParse(idText, out stepId))
                {
                    throw new ArgumentException("step_idlist");
                }
                // The suffix comes from the count of parameters already added, so skipped pieces
                // leave no gaps: "a, ,b" yields @step_id0 and @step_id1.
                string name = "@step_id" + parameters.Count;
                SqlParameter parameter = new SqlParameter(name, SqlDbType.UniqueIdentifier, 16);
                parameter.Value = stepId;
                paramNames.Add(name);
                parameters.Add(parameter);
            }
            // With no valid ids the method returns false without calling the database, since an
            // empty "in ()" list would not be valid SQL.
            if (parameters.Count == 0)
            {
                return false;
            }
            strSql.Append("update audit_step_info set [del_sign]=1 ");
			strSql.Append(" where step_id in (" + string.Join(",", paramNames) + ")  ");
            // True if at least one listed row was updated; an id listed twice still matches its
            // row only once.
            if (ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(strSql.ToString(), parameters.ToArray()) > 0)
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
		public TortaVia.NetTrmp.Audit.Model.AuditStepInfo GetModel(string customerToken,Guid step_id)
		{
			
			// Looks up by key without checking del_sign, so soft-deleted steps are returned too;
			// null means no row has this step_id.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select  top 1 step_id,flow_id,action_id,role_id,step_order_no,step_repeat_no,add_date,add_emp_id,modify_date,modify_emp_id,del_sign,isauto from audit_step_info ");
			strSql.Append(" where step_id=@step_id ");
			SqlParameter[] parameters = {
					new SqlParameter("@step_id", SqlDbType.UniqueIdentifier,16)			};
			parameters[0].Value = step_id;

			TortaVia.NetTrmp.Audit.Model.AuditStepInfo model=new TortaVia.NetTrmp.Audit.Model.AuditStepInfo();
			DataTable dt=ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString(),parameters);
			if(dt.Rows.Count>0)
			{
				// DBNull.ToString() is an empty string, so each IsNullOrEmpty check leaves a NULL
				// column's property as the new model set it; non-null values are turned into text
				// and parsed back.
				if(!string.IsNullOrEmpty(dt.Rows[0]["step_id"].ToString()))
				{
					model.StepId=new Guid(dt.Rows[0]["step_id"].ToString());
				}
				if(!string.IsNullOrEmpty(dt.Rows[0]["flow_id"].ToString()))
				{
					model.FlowId=new Guid(dt.Rows[0]["flow_id"].ToString());
				}
				if(!string.IsNullOrEmpty(dt.Rows[0]["action_id"].ToString()))
				{
					model.ActionId=new Guid(dt.Rows[0]["action_id"].ToString());
				}
				if(!string.IsNullOrEmpty(dt.Rows[0]["role_id"].ToString()))
				{
					model.RoleId=new Guid(dt.Rows[0]["role_id"].ToString());
				}
				if(!string.IsNullOrEmpty(dt.Rows[0]["step_order_no"].ToString()))
				{
					model.StepOrderNo=int.Parse(dt.Rows[0]["step_order_no"].ToString());
				}
				if(!string.IsNullOrEmpty(dt.Rows[0]["step_repeat_no"].ToString()))
				{
					// A NULL step_repeat_no is skipped above, so StepRepeatNo keeps whatever value
					// the new model holds instead of being parsed.
					model.StepRepeatNo=int.Parse(dt.Rows[0]["step_repeat_no"].ToString());
				}
				if(!string.IsNullOrEmpty(dt.Rows[0]["add_date"].ToString()))
				{
					// The DateTime is formatted and then parsed in the current culture, so the
					// round trip depends on both calls using the same culture settings.
					model.AddDate=DateTime.Parse(dt.Rows[0]["add_date"].ToString());
				}
				if(!string.IsNullOrEmpty(dt.Rows[0]["add_emp_id"].ToString()))
				{
					model.AddEmpId=dt.Rows[0]["add_emp_id"].ToString();
				}
				if(!string.IsNullOrEmpty(dt.Rows[0]["modify_date"].ToString()))
				{
					model.ModifyDate=DateTime.Parse(dt.Rows[0]["modify_date"].ToString());
				}
				if(!string.IsNullOrEmpty(dt.Rows[0]["modify_emp_id"].ToString()))
				{
					model.ModifyEmpId=dt.Rows[0]["modify_emp_id"].ToString();
				}
				if(!string.IsNullOrEmpty(dt.Rows[0]["del_sign"].ToString()))
				{
					model.DelSign=int.Parse(dt.Rows[0]["del_sign"].ToString());
				}
				if(!string.IsNullOrEmpty(dt.Rows[0]["isauto"].ToString()))
				{
					model.isauto=int.Parse(dt.Rows[0]["isauto"].ToString());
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
		public DataTable GetList(string customerToken,string strWhere)
		{
			// strWhere must not be null, because Trim is called on it; pass an empty or blank
			// string for no filter. Otherwise it is appended after "where" as the whole condition.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select step_id,flow_id,action_id,role_id,step_order_no,step_repeat_no,add_date,add_emp_id,modify_date,modify_emp_id,del_sign,isauto ");
			strSql.Append(" FROM audit_step_info ");
			if(strWhere.Trim()!="")
			{
				strSql.Append(" where "+strWhere);
			}
			return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString());
		}
        /// <summary>
        /// 获得前几行数据
        /// </summary>
        public DataTable GetList(string customerToken,int Top,string strWhere,string filedOrder)
        {
            StringBuilder strSql=new StringBuilder();
            strSql.Append("select ");
            // A Top of zero or less adds no top clause, which returns every matching row.
            if(Top>0)
            {
                strSql.Append(" top "+Top.ToString());
            }
            strSql.Append(" step_id,flow_id,action_id,role_id,step_order_no,step_repeat_no,add_date,add_emp_id,modify_date,modify_emp_id,del_sign,isauto ");
            strSql.Append(" FROM audit_step_info ");
            if(strWhere.Trim()!="")
            {
                strSql.Append(" where "+strWhere);
            }
            // filedOrder is always appended, so it must be a non-empty order expression; an empty
            // value leaves "order by" with nothing after it.
            strSql.Append(" order by " + filedOrder);
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString());
        }

		/// <summary>
		/// 分页获取数据列表
		/// </summary>
		public DataTable GetList(string customerToken,string strWhere, PageInfo pageInfo)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select step_id,flow_id,action_id,role_id,step_order_no,step_repeat_no,add_date,add_emp_id,modify_date,modify_emp_id,del_sign,isauto ");
			strSql.Append(" FROM audit_step_info ");
			if(strWhere.Trim()!="")
			{
				strSql.Append(" where "+strWhere);
			}
			// When pageInfo has no first sort field, this writes step_id descending into the
			// caller's own PageInfo object, so the chosen sort is visible to the caller
			// afterwards.
			if (pageInfo != null && string.IsNullOrWhiteSpace(pageInfo.SortField1))
			{
				pageInfo.SortField1 = "step_id";
				pageInfo.SortType1 = SortType.Desc;
			}
			// Passes the unpaged query to DoPageInfo and runs the SQL text it returns on a second
			// helper obtained from the same token.
			string tempSql = ClassInstance.GetSqlHelper(customerToken).DoPageInfo(strSql.ToString(), null, pageInfo);
			return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(tempSql); 
		}


		/// <summary>
		/// 批量添加关联关系
		/// </summary>
		public int AddBatch(string customerToken,List<TortaVia.NetTrmp.Audit.Model.AuditStepInfo> list)
		{
            // An empty list returns 0 without calling the database. Otherwise every model adds one
            // literal insert statement ending in a semicolon, and the whole batch runs as one
            // ExecuteNonQuery, whose result is the total of rows inserted: for example, 3 models
            // give 3.
            if (list.Count < 1) return 0;
            StringBuilder strSql = new StringBuilder();
			foreach(TortaVia.NetTrmp.Audit.Model.AuditStepInfo model in list)
			{
                strSql.Append("insert into audit_step_info(step_id,flow_id,action_id,role_id,step_order_no,step_repeat_no,add_date,add_emp_id,modify_date,modify_emp_id,del_sign,isauto)");
                // The "s" format writes dates in the sortable yyyy-MM-ddTHH:mm:ss pattern, which
                // drops fractional seconds that the parameterized Add keeps. A null StepRepeatNo
                // or ModifyDate and an empty ModifyEmpId become unquoted null, while a null
                // AddEmpId becomes an empty string. Single quotes are doubled, so a'b is written
                // as a''b.
                strSql.AppendFormat(" values ('{0}','{1}','{2}','{3}',{4},{5},'{6:s}','{7}',{8},{9},{10},{11}); "
                    , model.StepId
                    , model.FlowId
                    , model.ActionId
                    , model.RoleId
                    , model.StepOrderNo
                    , model.StepRepeatNo == null ? "null" : model.StepRepeatNo.Value.ToString()
                    , model.AddDate
                    , (model.AddEmpId ?? string.Empty).Replace("'", "''")
                    , model.ModifyDate == null ? "null" : string.Format("'{0:s}'",model.ModifyDate)
                    , string.IsNullOrEmpty(model.ModifyEmpId) ? "null" : string.Format("'{0}'", model.ModifyEmpId.Replace("'", "''"))
                    , model.DelSign
                    , model.isauto);
            }
            return ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(strSql.ToString());
		}

        /// <summary>
        /// 根据流程id和动作id获取对象
        /// </summary>
        public TortaVia.NetTrmp.Audit.Model.AuditStepInfo GetModel(string customerToken, Guid flow_id, Guid action_id)
        {
            // Matches flow_id and action_id with no del_sign filter and no order by, so when
            // several rows match, which one comes back is not fixed; null when none match.
            string sql = string.Format(@"select  top 1 step_id,flow_id,action_id,role_id,step_order_no,step_repeat_no,add_date,add_emp_id,modify_date,modify_emp_id,del_sign,isauto from audit_step_info where flow_id='{0}' and action_id='{1}' "
                , flow_id
                , action_id);

            DataTable dt = ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(sql);
           // Unlike GetModel by key, this also returns null if the helper returns no table.
           if(dt==null || dt.Rows.Count<1) return null;

            TortaVia.NetTrmp.Audit.Model.AuditStepInfo model = new TortaVia.NetTrmp.Audit.Model.AuditStepInfo();
            if (!string.IsNullOrEmpty(dt.Rows[0]["step_id"].ToString()))
            {
                model.StepId = new Guid(dt.Rows[0]["step_id"].ToString());
            }
            if (!string.IsNullOrEmpty(dt.Rows[0]["flow_id"].ToString()))
            {
                model.FlowId = new Guid(dt.Rows[0]["flow_id"].ToString());
            }
            if (!string.IsNullOrEmpty(dt.Rows[0]["action_id"].ToString()))
            {
                model.ActionId = new Guid(dt.Rows[0]["action_id"].ToString());
            }
            if (!string.IsNullOrEmpty(dt.Rows[0]["role_id"].ToString()))
            {
                model.RoleId = new Guid(dt.Rows[0]["role_id"].ToString());
            }
            if (!string.IsNullOrEmpty(dt.Rows[0]["step_order_no"].ToString()))
            {
                model.StepOrderNo = int.Parse(dt.Rows[0]["step_order_no"].ToString());
            }
            if (!string.IsNullOrEmpty(dt.Rows[0]["step_repeat_no"].ToString()))
            {
                model.StepRepeatNo = int.Parse(dt.Rows[0]["step_repeat_no"].ToString());
            }
            if (!string.IsNullOrEmpty(dt.Rows[0]["add_date"].ToString()))
            {
                model.AddDate = DateTime.Parse(dt.Rows[0]["add_date"].ToString());
            }
            if (!string.IsNullOrEmpty(dt.Rows[0]["add_emp_id"].ToString()))
            {
                model.AddEmpId = dt.Rows[0]["add_emp_id"].ToString();
            }
            if (!string.IsNullOrEmpty(dt.Rows[0]["modify_date"].ToString()))
            {
                model.ModifyDate = DateTime.Parse(dt.Rows[0]["modify_date"].ToString());
            }
            if (!string.IsNullOrEmpty(dt.Rows[0]["modify_emp_id"].ToString()))
            {
                model.ModifyEmpId = dt.Rows[0]["modify_emp_id"].ToString();
            }
            if (!string.IsNullOrEmpty(dt.Rows[0]["del_sign"].ToString()))
            {
                model.DelSign = int.Parse(dt.Rows[0]["del_sign"].ToString());
            }
            if (!string.IsNullOrEmpty(dt.Rows[0]["isauto"].ToString()))
            {
                model.isauto = int.Parse(dt.Rows[0]["isauto"].ToString());
            }
            return model;
        }

        /// <summary>
        /// 根据step_id得到下一步的对象
        /// </summary>
        public TortaVia.NetTrmp.Audit.Model.AuditStepInfo GetNextStep(string customerToken, Guid flow_id, Guid cur_step_id)
        {
            // The subquery reads the current step's order number, and the outer query takes the
            // lowest greater one among live steps of the flow. For example, with orders 1, 2 and 3
            // where 2 is deleted, the step after 1 is 3. A step sharing the current order number
            // is never chosen.
            string sql = @"select top 1 * from audit_step_info where flow_id='{0}' and del_sign = 0 and step_order_no>(select step_order_no from audit_step_info where step_id='{1}') order by step_order_no ASC ";

            // If cur_step_id has no row, the subquery yields NULL, the comparison matches nothing,
            // and the method returns null.
            DataTable dt = ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(string.Format(sql, flow_id, cur_step_id));
            if (dt.Rows.Count > 0)
            {
                return TortaVia.NetTrmp.Audit.Model.AuditStepInfo.DataRowToModel(dt.Rows[0]);
            }
            return null;
        }

        /// <summary>
        /// 根据step_id得到下一步的ID,没有的话返回空GUID
        /// </summary>
        public Guid GetNextStepID(string customerToken, Guid cur_flow_id, Guid cur_step_id)
        {
            // Same selection as GetNextStep but returns only the key, with Guid.Empty when the
            // scalar result is null, which includes the last step and an unknown current step.
            string sql = @"select top 1 step_id from audit_step_info where flow_id='{0}' and del_sign = 0 and step_order_no>(select step_order_no from audit_step_info where step_id='{1}') order by step_order_no ASC ";

            object cur = ClassInstance.GetSqlHelper(customerToken).ExecuteScalar(string.Format(sql, cur_flow_id, cur_step_id));
            // The cast requires step_id to come back as a Guid, which a uniqueidentifier column
            // does.
            if (cur == null) return Guid.Empty;
            else return (Guid)cur;
        }

        /// <summary>
        /// 根据当前步骤和流程得到上一步的，没有的话返回空GUID
        /// </summary>
        public Guid GetPrevStepID(string customerToken, Guid cur_flow_id, Guid cur_step_id)
        {
            // Mirror of GetNextStepID: takes the highest order number below the current one, hence
            // the DESC sort, with Guid.Empty when the current step is first.
            string sql = @"select top 1 step_id from audit_step_info where flow_id='{0}' and del_sign = 0 and step_order_no<(select step_order_no from audit_step_info where step_id='{1}') order by step_order_no DESC ";

            object cur = ClassInstance.GetSqlHelper(customerToken).ExecuteScalar(string.Format(sql, cur_flow_id, cur_step_id));
            if (cur == null) return Guid.Empty;
            else return (Guid)cur;
        }

        /// <summary>
        /// 获取流程的第一步ID
        /// </summary>
        public Guid GetFirstStepID(string customerToken, Guid flow_id)
        {
            // Lowest step_order_no among live steps of the flow; Guid.Empty when the flow has no
            // live steps.
            string sql = @"select top 1 step_id from audit_step_info where flow_id='{0}' and del_sign = 0 order by step_order_no ASC ";

            object cur = ClassInstance.GetSqlHelper(customerToken).ExecuteScalar(string.Format(sql, flow_id));
            if (cur == null) return Guid.Empty;
            else return (Guid)cur;
        }

        /// <summary>
        /// 判断当前步骤是否是该流程第一步
        /// </summary>
        public bool IsFirstStep(string customerToken, Guid flow_id, Guid step_id)
        {
            // Same query as GetFirstStepID, compared with the given id; for a flow with no live
            // steps the result is false.
            string sql = @" select top 1 step_id from audit_step_info where flow_id='{0}' and del_sign = 0 order by step_order_no ASC ";

            object cur = ClassInstance.GetSqlHelper(customerToken).ExecuteScalar(string.Format(sql, flow_id));
            
            // cur holds the Guid read from the column, so both sides are compared in the same Guid
            // string format.
            return cur != null && cur.ToString().Equals(step_id.ToString());
        }

        /// <summary>
        ///通过一级审批阶段步骤ID获取指定角色ID值，如果没有则返回空GUID
        /// </summary>
        public Guid GetStepRoleID(string customerToken, Guid step_id)
        {

            // Reads the step with GetModel, which ignores del_sign; a missing step gives
            // Guid.Empty.
            TortaVia.NetTrmp.Audit.Model.AuditStepInfo audit_step_info = GetModel(customerToken, step_id);
            if (audit_step_info == null)
            {
                return Guid.Empty;
            }
            // Only steps whose isauto equals AuditAuto.Manual return a role id; any other isauto
            // value falls through to Guid.Empty.
            if (audit_step_info.isauto == (int)AuditAuto.Manual)
            {
                string sql = @" select role_id from audit_step_info where step_id='{0}' ";

                // Reads role_id again by key; a null scalar result maps to Guid.Empty.
                object cur = ClassInstance.GetSqlHelper(customerToken).ExecuteScalar(string.Format(sql, step_id));
                if (cur == null) return Guid.Empty;
                else return (Guid)cur;
            }
            else
            {
                //如果是自动步骤返回空GUID
                return Guid.Empty;
            }
        }

        /// <summary>
        /// 根据审核步骤ID返回步骤名称
        /// </summary>
        public string GetStepName(string customerToken, Guid step_id)
        {
            // Joins the step to audit_action_info on action_id to read the action's name; returns
            // an empty string when the step or its action is missing.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select b.action_name from audit_step_info a ");
            strSql.Append("inner join audit_action_info b on a.action_id=b.action_id ");
            strSql.AppendFormat("where a.step_id='{0}'", step_id);

            object cur = ClassInstance.GetSqlHelper(customerToken).ExecuteScalar(strSql.ToString());
            if (cur != null) return cur.ToString();
            else return string.Empty;
        }

        /// <summary>
        /// 根据项目、流程和当前权限角色的步骤获取项目审核可选步骤列表
        /// </summary>
        public DataTable GetStepInfo(string customerToken, Guid proj_id, Guid flow_id, Guid step_id)
        {
            // Combines two row sources with the same seven columns. Planned rows are this flow's
            // live steps from the current step's order number onward, with empty employee and
            // note, a NULL result and one constant step_time. Recorded rows are the project's
            // audit_proc entries, with a NULL step_order_no.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(@"select A.* from ((select step_id,role_id,'' step_emp_id,'' step_note,NULL step_result,'2900-01-01 00:00:00.000' step_time,step_order_no from audit_step_info ");
            // The subquery requires the current step itself to be live; if it is deleted or
            // unknown, the subquery gives NULL and no planned rows appear.
            strSql.AppendFormat(" where step_order_no>=(select step_order_no from audit_step_info where step_id='{0}' and del_sign=0) and flow_id='{1}' and del_sign=0)", step_id, flow_id);
            // union, not union all, merges rows that are identical in every column, so a planned
            // row and a recorded row collapse only if all seven values match.
            strSql.Append(" union (select step_id,role_id,step_emp_id,step_note,step_result,step_time,NULL step_order_no from audit_proc ");
            // Sorting by step_time and then step_order_no puts recorded rows in time order and
            // keeps the planned rows, which share one step_time, in step order.
            strSql.AppendFormat(" where proj_id='{0}' and Sync_DeleteFlag=0 )) A order by A.step_time,step_order_no", proj_id);
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString());
        }

        /// <summary>
        /// 获得流程的第一个步骤
        /// </summary>
        public Model.AuditStepInfo GetFirstStep(string customerToken, Guid flowId)
        {
            // Full-model counterpart of GetFirstStepID: lowest step_order_no among live steps of
            // the flow, or null when there is none.
            string sql = string.Format(@"select  top 1 step_id,flow_id,action_id,role_id,step_order_no,step_repeat_no,add_date,add_emp_id,modify_date,modify_emp_id,del_sign,isauto from audit_step_info where flow_id='{0}' and del_sign=0  order by step_order_no ASC"
                    , flowId);

            DataTable dt = ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(sql);
            if (dt == null || dt.Rows.Count < 1) return null;

            TortaVia.NetTrmp.Audit.Model.AuditStepInfo model = new TortaVia.NetTrmp.Audit.Model.AuditStepInfo();
            if (!string.IsNullOrEmpty(dt.Rows[0]["step_id"].ToString()))
            {
                model.StepId = new Guid(dt.Rows[0]["step_id"].ToString());
            }
            if (!string.IsNullOrEmpty(dt.Rows[0]["flow_id"].ToString()))
            {
                model.FlowId = new Guid(dt.Rows[0]["flow_id"].ToString());
            }
            if (!string.IsNullOrEmpty(dt.Rows[0]["action_id"].ToString()))
            {
                model.ActionId = new Guid(dt.Rows[0]["action_id"].ToString());
            }
            if (!string.IsNullOrEmpty(dt.Rows[0]["role_id"].ToString()))
            {
                model.RoleId = new Guid(dt.Rows[0]["role_id"].ToString());
            }
            if (!string.IsNullOrEmpty(dt.Rows[0]["step_order_no"].ToString()))
            {
                model.StepOrderNo = int.Parse(dt.Rows[0]["step_order_no"].ToString());
            }
            if (!string.IsNullOrEmpty(dt.Rows[0]["step_repeat_no"].ToString()))
            {
                model.StepRepeatNo = int.Parse(dt.Rows[0]["step_repeat_no"].ToString());
            }
            if (!string.IsNullOrEmpty(dt.Rows[0]["add_date"].ToString()))
            {
                model.AddDate = DateTime.Parse(dt.Rows[0]["add_date"].ToString());
            }
            if (!string.IsNullOrEmpty(dt.Rows[0]["add_emp_id"].ToString()))
            {
                model.AddEmpId = dt.Rows[0]["add_emp_id"].ToString();
            }
            if (!string.IsNullOrEmpty(dt.Rows[0]["modify_date"].ToString()))
            {
                model.ModifyDate = DateTime.Parse(dt.Rows[0]["modify_date"].ToString());
            }
            if (!string.IsNullOrEmpty(dt.Rows[0]["modify_emp_id"].ToString()))
            {
                model.ModifyEmpId = dt.Rows[0]["modify_emp_id"].ToString();
            }
            if (!string.IsNullOrEmpty(dt.Rows[0]["del_sign"].ToString()))
            {
                model.DelSign = int.Parse(dt.Rows[0]["del_sign"].ToString());
            }
            if (!string.IsNullOrEmpty(dt.Rows[0]["isauto"].ToString()))
            {
                model.isauto = int.Parse(dt.Rows[0]["isauto"].ToString());
            }
            return model;
        }

        /// <summary>
        /// 获得动作所在的步骤id
        /// </summary>
        public DataTable GetStepByAction(string customerToken, Guid proj_ID)
        {
            StringBuilder strSql = new StringBuilder();
            // Finds the project's flow through audit_proj and lists every step of that flow with
            // its action name and the project's company_id, in step order; there is no del_sign
            // filter, so deleted steps are listed too.
            strSql.AppendFormat(@"select b.step_id,b.isauto,c.action_name,a.company_id from audit_step_info b join audit_proj a on a.flow_id=b.flow_id join audit_action_info c on c.action_id=b.action_id where a.proj_id='{0}' order by step_order_no asc", proj_ID);

            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString());
        }

        /// <summary>
        /// 根据model集合循环插入对应的记录
        /// </summary>
        public bool InsertList(string customerToken, List<Model.AuditStepInfo> step_list)
        {
            // Builds two lists in step: each model adds insertsql to the first and its
            // GetModelPara array to the second, so entry i of each belongs to the same model.
            List<string> sqllist = new List<string>();
            List<SqlParameter[]> paramsList = new List<SqlParameter[]>();
            foreach (Model.AuditStepInfo model in step_list)
            {
                sqllist.Add(insertsql);
                paramsList.Add(GetModelPara(model));
            }
            // Both lists go to ExeMulitSqlWithTrans together, and its boolean is returned as is;
            // an empty step_list passes two empty lists.
            return ClassInstance.GetSqlHelper(customerToken).ExeMulitSqlWithTrans(sqllist, paramsList);
        }

		#endregion  BasicMethod
	}
}
