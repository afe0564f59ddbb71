/*
 * Reads and writes the audit_flow_info table on SQL Server. Each method builds a SQL statement and
 * runs it through the helper that ClassInstance.GetSqlHelper returns for the customer token, so
 * every call goes to whichever database that token selects. The write methods return true only
 * when at least one row was affected. Deletes are soft: they set del_sign to 1 and keep the row.
 * Comma-separated id lists become one parameter per id through a shared private helper. Reads
 * return a mapped model, a single value, or a DataTable of the same eleven columns;
 * GetFlowActionIDs reads audit_step_info instead.
 */
using TortaVia.NetTrmp.Audit.IDAL;
using TortaVia.Utility.DataBase;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Collections.Generic;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Audit.SQLServerDAL
{
	/// <summary>
	/// 数据访问类:AuditFlowInfo
	/// </summary>
	public class AuditFlowInfo : IFlowInfo
	{
		public AuditFlowInfo()
		{}

		/// <summary>
		/// Counts rows with this flow_id and applies no del_sign filter, so a soft-deleted flow
		/// still reports true.
		/// </summary>
		public bool Exists(string customerToken, Guid flow_id)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select count(1) from audit_flow_info");
			strSql.Append(" where flow_id=@flow_id ");
			SqlParameter[] parameters = {
					new SqlParameter("@flow_id", SqlDbType.UniqueIdentifier,16)			};
			parameters[0].Value = flow_id;

			return ClassInstance.GetSqlHelper(customerToken).Exists(strSql.ToString(),parameters);
		}

		/// <summary>
		/// Inserts every column from the model, including flow_id, so the caller must supply the
		/// Guid because none is generated here.
		/// </summary>
		public bool Add(string customerToken, TortaVia.NetTrmp.Audit.Model.AuditFlowInfo model)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("insert into audit_flow_info(");
			strSql.Append("flow_id,flow_name,flow_remark,order_no,is_system,add_emp_id,add_date,modify_emp_id,modify_date,del_sign,del_emp_id)");
			strSql.Append(" values (");
			strSql.Append("@flow_id,@flow_name,@flow_remark,@order_no,@is_system,@add_emp_id,@add_date,@modify_emp_id,@modify_date,@del_sign,@del_emp_id)");
			SqlParameter[] parameters = {
					new SqlParameter("@flow_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@flow_name", SqlDbType.NVarChar,512),
					new SqlParameter("@flow_remark", SqlDbType.NVarChar,512),
					new SqlParameter("@order_no", SqlDbType.Int,4),
					new SqlParameter("@is_system", SqlDbType.Bit,1),
					new SqlParameter("@add_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@add_date", SqlDbType.DateTime),
					new SqlParameter("@modify_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@modify_date", SqlDbType.DateTime),
					new SqlParameter("@del_sign", SqlDbType.Int,4),
					new SqlParameter("@del_emp_id", SqlDbType.VarChar,64)};
			parameters[0].Value = model.FlowId;
			parameters[1].Value = model.FlowName;
			parameters[2].Value = model.FlowRemark;
			parameters[3].Value = model.OrderNo;
			parameters[4].Value = model.IsSystem;
			parameters[5].Value = model.AddEmpId;
			parameters[6].Value = model.AddDate;
			parameters[7].Value = model.ModifyEmpId;
            // A parameter whose Value is null counts as not supplied, so an unset ModifyDate is
            // sent as DBNull.Value to store SQL NULL.
            if (model.ModifyDate == null)
				parameters[8].Value = DBNull.Value;
            else
                parameters[8].Value = model.ModifyDate.Value;
			parameters[9].Value = model.DelSign;
			parameters[10].Value = model.DelEmpId;

			int rowsAffected = ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(strSql.ToString(),parameters);
			if (rowsAffected > 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Overwrites all columns except flow_id, including add_emp_id and add_date, for the row
		/// matching the model's id. A model built from scratch rather than loaded with GetModel
		/// replaces those creation fields. Returns false when no row has that id.
		/// </summary>
		public bool Update(string customerToken, TortaVia.NetTrmp.Audit.Model.AuditFlowInfo model)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("update audit_flow_info set ");
			strSql.Append("flow_name=@flow_name,");
			strSql.Append("flow_remark=@flow_remark,");
			strSql.Append("order_no=@order_no,");
			strSql.Append("is_system=@is_system,");
			strSql.Append("add_emp_id=@add_emp_id,");
			strSql.Append("add_date=@add_date,");
			strSql.Append("modify_emp_id=@modify_emp_id,");
			strSql.Append("modify_date=@modify_date,");
			strSql.Append("del_sign=@del_sign,");
			strSql.Append("del_emp_id=@del_emp_id");
			strSql.Append(" where flow_id=@flow_id ");
			SqlParameter[] parameters = {
					new SqlParameter("@flow_name", SqlDbType.NVarChar,512),
					new SqlParameter("@flow_remark", SqlDbType.NVarChar,512),
					new SqlParameter("@order_no", SqlDbType.Int,4),
					new SqlParameter("@is_system", SqlDbType.Bit,1),
					new SqlParameter("@add_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@add_date", SqlDbType.DateTime),
					new SqlParameter("@modify_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@modify_date", SqlDbType.DateTime),
					new SqlParameter("@del_sign", SqlDbType.Int,4),
					new SqlParameter("@del_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@flow_id", SqlDbType.UniqueIdentifier,16)};
			parameters[0].Value = model.FlowName;
			parameters[1].Value = model.FlowRemark;
			parameters[2].Value = model.OrderNo;
			parameters[3].Value = model.IsSystem;
			parameters[4].Value = model.AddEmpId;
			parameters[5].Value = model.AddDate;
			parameters[6].Value = model.ModifyEmpId;
            if (model.ModifyDate == null)
				parameters[7].Value = DBNull.Value;
            else
                parameters[7].Value = model.ModifyDate.Value;
			parameters[8].Value = model.DelSign;
			parameters[9].Value = model.DelEmpId;
			// The key comes last here, at index 10, unlike Add, where it sits at index 0.
			parameters[10].Value = model.FlowId;

			int rowsAffected = ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(strSql.ToString(),parameters);
			if (rowsAffected > 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Soft delete that sets only del_sign and leaves the modify fields untouched. A row that
		/// is already deleted still matches and counts as affected.
		/// </summary>
		public bool Delete(string customerToken, Guid flow_id)
		{
			StringBuilder strSql=new StringBuilder();
            strSql.Append("update audit_flow_info set [del_sign]=1 ");
			strSql.Append(" where flow_id=@flow_id ");
			SqlParameter[] parameters = {
					new SqlParameter("@flow_id", SqlDbType.UniqueIdentifier,16)			};
			parameters[0].Value = flow_id;

			int rowsAffected = ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(strSql.ToString(),parameters);
			if (rowsAffected > 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		public bool DeleteList(string customerToken, string flow_idlist )
		{
			StringBuilder strSql=new StringBuilder();
            strSql.Append("update audit_flow_info set [del_sign]=1 ");
			List<SqlParameter> parameters = new List<SqlParameter>();
			strSql.Append(" where flow_id in (" + AppendFlowIdParameters(flow_idlist, parameters) + ")");
            // An empty or comma-only list produces no parameters and an invalid "in ()" clause, so
            // the method returns false before anything is executed.
            if (parameters.Count == 0)
            {
                return false;
            }
			int rowsAffected = ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(strSql.ToString(), parameters.ToArray());
			if (rowsAffected > 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Loads one row by id whether or not it is soft-deleted, and returns null when nothing
		/// matches.
		/// </summary>
		public TortaVia.NetTrmp.Audit.Model.AuditFlowInfo GetModel(string customerToken, Guid flow_id)
		{
			
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select  top 1 flow_id,flow_name,flow_remark,order_no,is_system,add_emp_id,add_date,modify_emp_id,modify_date,del_sign,del_emp_id from audit_flow_info ");
			strSql.Append(" where flow_id=@flow_id ");
			SqlParameter[] parameters = {
					new SqlParameter("@flow_id", SqlDbType.UniqueIdentifier,16)			};
			parameters[0].Value = flow_id;

			TortaVia.NetTrmp.Audit.Model.AuditFlowInfo model=new TortaVia.NetTrmp.Audit.Model.AuditFlowInfo();
			DataTable dt=ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString(),parameters);
			if(dt.Rows.Count>0)
			{
				// DBNull converts to an empty string, so each of these checks skips NULL columns
				// and leaves the model's default value in place.
				if (dt.Rows[0]["flow_id"].ToString() != "")
				{
					model.FlowId = new Guid(dt.Rows[0]["flow_id"].ToString());
				}
				if (dt.Rows[0]["flow_name"].ToString() != "")
				{
					model.FlowName = dt.Rows[0]["flow_name"].ToString();
				}
				if (dt.Rows[0]["flow_remark"].ToString() != "")
				{
					model.FlowRemark= dt.Rows[0]["flow_remark"].ToString();
				}
				if (dt.Rows[0]["order_no"].ToString() != "")
				{
					model.OrderNo=int.Parse(dt.Rows[0]["order_no"].ToString());
				}
				if (dt.Rows[0]["is_system"].ToString() != "")
				{
					// A bit column comes back as a bool whose text is "True" or "False".
					// Lower-casing covers that form and "1" covers a numeric one; any other value
					// maps to false.
					if((dt.Rows[0]["is_system"].ToString()=="1")||(dt.Rows[0]["is_system"].ToString().ToLower()=="true"))
					{
					model.IsSystem=true;
					}
					else
					{
						model.IsSystem=false;
					}
				}
				if (dt.Rows[0]["add_emp_id"].ToString() != "")
				{
					model.AddEmpId = dt.Rows[0]["add_emp_id"].ToString();
				}
				if (dt.Rows[0]["add_date"].ToString() != "")
				{
					model.AddDate = DateTime.Parse(dt.Rows[0]["add_date"].ToString());
				}
				if (dt.Rows[0]["modify_emp_id"].ToString() != "")
				{
					model.ModifyEmpId= dt.Rows[0]["modify_emp_id"].ToString();
				}
				if (dt.Rows[0]["modify_date"].ToString() != "")
				{
					model.ModifyDate =DateTime.Parse(dt.Rows[0]["modify_date"].ToString());
				}
				if (dt.Rows[0]["del_sign"].ToString() != "")
				{
					model.DelSign=int.Parse(dt.Rows[0]["del_sign"].ToString());
				}
				if (dt.Rows[0]["del_emp_id"].ToString() != "")
				{
					model.DelEmpId= dt.Rows[0]["del_emp_id"].ToString();
				}
				return model;
			}
			else
			{
				return null;
			}
		}
		/// <summary>
		/// strWhere is appended verbatim after "where", so it must be a complete SQL condition and
		/// must not be null, since Trim is called on it. A blank value returns every row,
		/// soft-deleted ones included.
		/// </summary>
		public DataTable GetList(string customerToken, string strWhere)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select flow_id,flow_name,flow_remark,order_no,is_system,add_emp_id,add_date,modify_emp_id,modify_date,del_sign,del_emp_id ");
			strSql.Append(" FROM audit_flow_info ");
			if (strWhere.Trim() != "")
			{
				strSql.Append(" where " + strWhere);
			}
			return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString());
		}

		/// <summary>
		/// When Top is zero or negative the TOP clause is dropped and every match is returned.
		/// filedOrder is appended after "order by" unchecked, so it must name at least one column.
		/// </summary>
		public DataTable GetList(string customerToken, int Top, string strWhere, string filedOrder)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select ");
			if(Top>0)
			{
				strSql.Append(" top "+Top.ToString());
			}
			strSql.Append(" flow_id,flow_name,flow_remark,order_no,is_system,add_emp_id,add_date,modify_emp_id,modify_date,del_sign,del_emp_id ");
			strSql.Append(" FROM audit_flow_info ");
			if (strWhere.Trim() != "")
			{
				strSql.Append(" where " + strWhere);
			}
			strSql.Append(" order by " + filedOrder);
			return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString());
		}

        /// <summary>
        /// Builds the unsorted query and passes it to DoPageInfo along with pageInfo, then executes
        /// the SQL that DoPageInfo returns.
        /// </summary>
        public DataTable GetList(string customerToken, string strWhere, PageInfo pageInfo)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select flow_id,flow_name,flow_remark,order_no,is_system,add_emp_id,add_date,modify_emp_id,modify_date,del_sign,del_emp_id ");
            strSql.Append(" FROM audit_flow_info ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            // Writes the default ordering into the caller's own pageInfo object: flow_name
            // ascending, then flow_id ascending as a second key. The caller sees these values
            // after the call returns. A null pageInfo skips this step and is passed on unchanged.
            if (pageInfo != null && string.IsNullOrWhiteSpace(pageInfo.SortField1))
            {
                pageInfo.SortField1 = "flow_name";
                pageInfo.SortType1 = Common.Enums.SortType.Asc;

                pageInfo.SortField2 = "flow_id";
                pageInfo.SortType2 = Common.Enums.SortType.Asc;

            }
            var sql = ClassInstance.GetSqlHelper(customerToken).DoPageInfo(strSql.ToString(), null, pageInfo);
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(sql);
        }

		/// <summary>
		/// Returns the highest order_no across all rows, deleted ones included, or 0 for an empty
		/// table. SQL Server sorts NULLs last in descending order, so DBNull appears only when
		/// every order_no is NULL.
		/// </summary>
		public int GetMaxOrderNo(string customerToken)
		{
			string sql = "select top 1 order_no from [audit_flow_info] order by order_no desc";
			object obj = ClassInstance.GetSqlHelper(customerToken).ExecuteScalar(sql);
			if (obj == null || obj == DBNull.Value) return 0;
			return Convert.ToInt32(obj);
		}

		/// <summary>
		/// Collects the action_id values of the flow's steps in audit_step_info, and only
		/// non-deleted steps unless isAll is true. The Guid is written into the SQL text in its
		/// default hyphenated form. Rows A, B and C yield "A|B|C", and no rows yields an empty
		/// string.
		/// </summary>
		public string GetFlowActionIDs(string customerToken, Guid flow_id, bool isAll)
		{
			//有效
			string sql = string.Format("select action_id from [audit_step_info] where flow_id='{0}' {1} "
				, flow_id
				, isAll ? string.Empty : string.Format(" and del_sign=0 "));
			var res = ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(sql);
			if (res == null || res.Rows.Count < 1) return string.Empty;

			StringBuilder sb = new StringBuilder();
			foreach (DataRow row in res.Rows)
			{
				sb.Append(row["action_id"].ToString());
				sb.Append('|');
			}
			// Strips the trailing separator after the last id. This line is only reached with at
			// least one row, so the buffer is never empty here.
			sb.Remove(sb.Length - 1, 1);
			return sb.ToString();
		}

        /// <summary>
        /// Soft-deletes like the other DeleteList and also stamps modify_date with the
        /// application's local DateTime.Now and modify_emp_id with del_emp_id, which becomes NULL
        /// when del_emp_id is null. The del_emp_id column itself is not written.
        /// </summary>
        public bool DeleteList(string customerToken, string flow_idlist, string del_emp_id)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update audit_flow_info set del_sign=1,modify_date=@modify_date,modify_emp_id=@modify_emp_id ");
            List<SqlParameter> idParameters = new List<SqlParameter>();
            strSql.Append(" where flow_id in (" + AppendFlowIdParameters(flow_idlist, idParameters) + ")");
            if (idParameters.Count == 0)
            {
                return false;
            }
            SqlParameter[] parameters = {
                    new SqlParameter("@modify_date", SqlDbType.DateTime),
                    new SqlParameter("@modify_emp_id", SqlDbType.VarChar,64)};
            parameters[0].Value = DateTime.Now;
            parameters[1].Value = (object)del_emp_id ?? DBNull.Value;
            // Adds the two stamp parameters after the id parameters. All parameters are bound by
            // name, so this order does not affect the SQL.
            idParameters.AddRange(parameters);
            int rowsAffected = ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(strSql.ToString(), idParameters.ToArray());
            if (rowsAffected > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Splits on commas and drops empty entries. Each entry is trimmed of spaces, then single
        /// quotes, then spaces again, so "a, 'b'" gives the two Guids a and b. A blank entry such
        /// as " " survives the split, becomes "" after trimming, and makes Guid.Parse throw. Any
        /// malformed entry throws FormatException before any SQL runs.
        /// </summary>
        private static string AppendFlowIdParameters(string flow_idlist, List<SqlParameter> parameters)
        {
            List<string> names = new List<string>();
            foreach (string item in flow_idlist.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Names are numbered by how many were added before, giving @flow_id0, @flow_id1
                // and so on, so they stay unique within one statement.
                string name = "@flow_id" + names.Count;
                SqlParameter p = new SqlParameter(name, SqlDbType.UniqueIdentifier, 16);
                p.Value = Guid.Parse(item.Trim().Trim('\'').Trim());
                parameters.Add(p);
                names.Add(name);
            }
            // Returns the joined parameter names, or an empty string when no ids were given. Both
            // callers detect that case through the parameter count.
            return string.Join(",", names);
        }

        /// <summary>
        /// Returns an empty string when no row matches, because ExecuteScalar then returns null. A
        /// NULL flow_name also comes out empty, since DBNull converts to "". The parameter type is
        /// inferred from the Guid value.
        /// </summary>
        public string GetFlowName(string customerToken, Guid flow_id)
        {
            string sql = "select flow_name from audit_flow_info where flow_id=@flow_id ";
            SqlParameter para = new SqlParameter("@flow_id", flow_id);
            object obj = ClassInstance.GetSqlHelper(customerToken).ExecuteScalar(sql, new SqlParameter[] { para });
            if (obj == null) return string.Empty;
            return obj.ToString();
        }
    }
}
