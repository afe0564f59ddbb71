/*
 * Reads and writes rows of the audit_consult table on SQL Server. Each method builds its SQL text,
 * binds its values and runs it through the helper that ClassInstance.GetSqlHelper returns for the
 * given customerToken, so the token picks the database on every call. Write methods return true
 * when at least one row was affected. Read methods return a populated model, null or a DataTable.
 * The paged readers fill default sort fields into the caller's PageInfo before DoPageInfo turns
 * the query into a paged one, so that object is left changed after the call.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using TortaVia.NetTrmp.Audit.IDAL;
using TortaVia.Utility.DataBase;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.Enums;

namespace TortaVia.NetTrmp.Audit.SQLServerDAL
{
	/// <summary>
	/// 数据访问类:AuditConsult
	/// </summary>
	public class AuditConsult : IConsult
	{
		/// <summary>
		/// The class has no fields, so one instance keeps no state between calls and can serve any
		/// number of customer tokens.
		/// </summary>
		public AuditConsult()
		{}
        #region  BasicMethod

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool Exists(string customerToken, Guid consult_id)
		{
			// The count(1) result goes to SqlHelper_Extend.Exists, which turns it into the
			// returned bool.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select count(1) from audit_consult");
			strSql.Append(" where consult_id=@consult_id ");
			SqlParameter[] parameters = {
					new SqlParameter("@consult_id", SqlDbType.UniqueIdentifier,16)			};
			parameters[0].Value = consult_id;

			return SqlHelper_Extend.Exists(ClassInstance.GetSqlHelper(customerToken), strSql.ToString(),parameters);
		}
		/// <summary>
		/// 增加一条数据
		/// </summary>
		public bool Add(string customerToken, TortaVia.NetTrmp.Audit.Model.AuditConsult model)
		{
			// The column list and the parameter array share one order: index 0 is consult_id and
			// index 10 is modify_date. The assignments below rely on these indices, so a new
			// column must be added at the same place in all three spots.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("insert into audit_consult(");
			strSql.Append("consult_id,proj_id,flow_id,step_id,role_id,step_num,consult_emp_id,emp_id,consult_note,add_date,modify_date)");
			strSql.Append(" values (");
			strSql.Append("@consult_id,@proj_id,@flow_id,@step_id,@role_id,@step_num,@consult_emp_id,@emp_id,@consult_note,@add_date,@modify_date)");
			SqlParameter[] parameters = {
					new SqlParameter("@consult_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@proj_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@flow_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@step_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@role_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@step_num", SqlDbType.Int,4),
					new SqlParameter("@consult_emp_id", SqlDbType.VarChar,128),
					new SqlParameter("@emp_id", SqlDbType.VarChar,128),
					new SqlParameter("@consult_note", SqlDbType.VarChar,1024),
					new SqlParameter("@add_date", SqlDbType.DateTime),
					new SqlParameter("@modify_date", SqlDbType.DateTime)};
			parameters[0].Value = model.ConsultId;
			parameters[1].Value = model.ProjId;
			parameters[2].Value = model.FlowId;
			parameters[3].Value = model.StepId;
			parameters[4].Value = model.RoleId;
			// A null Nullable is swapped for DBNull.Value because a parameter whose Value is null
			// counts as not supplied in ADO.NET, and the command would fail.
			if (model.StepNum == null)
			{
				parameters[5].Value = DBNull.Value;
			}
			else
			{
				parameters[5].Value = model.StepNum.Value;
			}
			parameters[6].Value = model.ConsultEmpId;
			parameters[7].Value = model.EmpId;
			// Both an empty string and null are stored as SQL NULL, so GetModel reads either one
			// back as an unset ConsultNote.
			if (string.IsNullOrEmpty(model.ConsultNote))
			{
				parameters[8].Value = DBNull.Value;
			}
			else
			{
				parameters[8].Value = model.ConsultNote;
			}
			// AddDate is bound without a null check, so it always receives a value.
			parameters[9].Value = model.AddDate;
			if (model.ModifyDate == null)
			{
				parameters[10].Value = DBNull.Value;
			}
			else
			{
				parameters[10].Value = model.ModifyDate.Value;
			}

			// Returns true when the insert reports one or more affected rows, and false for zero.
			int rows=ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(strSql.ToString(),parameters);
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
		public bool Update(string customerToken, TortaVia.NetTrmp.Audit.Model.AuditConsult model)
		{
			// Every column except the key is overwritten, so the model must be fully loaded. For
			// example, a model whose ModifyDate is null clears that column, and an empty
			// ConsultNote sets it to NULL.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("update audit_consult set ");
			strSql.Append("proj_id=@proj_id,");
			strSql.Append("flow_id=@flow_id,");
			strSql.Append("step_id=@step_id,");
			strSql.Append("role_id=@role_id,");
			strSql.Append("step_num=@step_num,");
			strSql.Append("consult_emp_id=@consult_emp_id,");
			strSql.Append("emp_id=@emp_id,");
			strSql.Append("consult_note=@consult_note,");
			strSql.Append("add_date=@add_date,");
			strSql.Append("modify_date=@modify_date");
			strSql.Append(" where consult_id=@consult_id ");
			// Unlike in Add, @consult_id comes last here (index 10), and the index-based
			// assignments below follow this order.
			SqlParameter[] parameters = {
					new SqlParameter("@proj_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@flow_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@step_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@role_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@step_num", SqlDbType.Int,4),
					new SqlParameter("@consult_emp_id", SqlDbType.VarChar,128),
					new SqlParameter("@emp_id", SqlDbType.VarChar,128),
					new SqlParameter("@consult_note", SqlDbType.VarChar,1024),
					new SqlParameter("@add_date", SqlDbType.DateTime),
					new SqlParameter("@modify_date", SqlDbType.DateTime),
					new SqlParameter("@consult_id", SqlDbType.UniqueIdentifier,16)};
			parameters[0].Value = model.ProjId;
			parameters[1].Value = model.FlowId;
			parameters[2].Value = model.StepId;
			parameters[3].Value = model.RoleId;
			if (model.StepNum == null)
			{
				parameters[4].Value = DBNull.Value;
			}
			else
			{
				parameters[4].Value = model.StepNum.Value;
			}
			parameters[5].Value = model.ConsultEmpId;
			parameters[6].Value = model.EmpId;
			if (string.IsNullOrEmpty(model.ConsultNote))
			{
				parameters[7].Value = DBNull.Value;
			}
			else
			{
				parameters[7].Value = model.ConsultNote;
			}
			parameters[8].Value = model.AddDate;
			if (model.ModifyDate == null)
			{
				parameters[9].Value = DBNull.Value;
			}
			else
			{
				parameters[9].Value = model.ModifyDate.Value;
			}
			// The key is bound last. If no row has this id, zero rows are affected and the method
			// returns false.
			parameters[10].Value = model.ConsultId;

			int rows=ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(strSql.ToString(),parameters);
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
		public bool Delete(string customerToken, Guid consult_id)
		{
			
			// Removes the single row with this key and returns false when no such row existed.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("delete from audit_consult ");
			strSql.Append(" where consult_id=@consult_id ");
			SqlParameter[] parameters = {
					new SqlParameter("@consult_id", SqlDbType.UniqueIdentifier,16)			};
			parameters[0].Value = consult_id;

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
        /// 根据项目ID删除征求意见表
        /// </summary>
        public bool DeleteByProjID(string customerToken, Guid proj_id)
        {
            // Deletes every consult row for the project. A project with no consult rows gives
            // false, so false here only means nothing was removed.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from audit_consult ");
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
        public bool DeleteList(string customerToken, string consult_idlist)
		{
            // A null, empty or whitespace-only list returns false without reaching the database.
            if (string.IsNullOrWhiteSpace(consult_idlist))
            {
                return false;
            }
			StringBuilder strSql=new StringBuilder();
			// Each entry becomes its own UniqueIdentifier parameter. Spaces are trimmed, then
			// single quotes, then spaces again, so an input of "'A', B" gives the two GUID strings
			// A and B. An entry that is empty, such as one from a trailing comma, or that is not a
			// GUID makes new Guid throw before any SQL runs.
			string[] ids = consult_idlist.Split(',');
			SqlParameter[] parameters = new SqlParameter[ids.Length];
			StringBuilder names = new StringBuilder();
			for (int i = 0; i < ids.Length; i++)
			{
				// The names are numbered from zero and joined with commas. Three ids give the list
				// "@consult_id0,@consult_id1,@consult_id2", which is placed inside the IN clause.
				string name = "@consult_id" + i.ToString();
				parameters[i] = new SqlParameter(name, SqlDbType.UniqueIdentifier, 16);
				parameters[i].Value = new Guid(ids[i].Trim().Trim('\'').Trim());
				if (i > 0)
				{
					names.Append(",");
				}
				names.Append(name);
			}
			strSql.Append("delete from audit_consult ");
			strSql.Append(" where consult_id in (" + names.ToString() + ")");

            // Returns true if any listed id was deleted, so a list where only some ids matched
            // still counts as success.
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
		public TortaVia.NetTrmp.Audit.Model.AuditConsult GetModel(string customerToken, Guid consult_id)
		{
			
			// Fetches at most one row by key and copies it column by column into a new model.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select  top 1 consult_id,proj_id,flow_id,step_id,role_id,step_num,consult_emp_id,emp_id,consult_note,add_date,modify_date from audit_consult ");
			strSql.Append(" where consult_id=@consult_id ");
			SqlParameter[] parameters = {
					new SqlParameter("@consult_id", SqlDbType.UniqueIdentifier,16)			};
			parameters[0].Value = consult_id;

			TortaVia.NetTrmp.Audit.Model.AuditConsult model=new TortaVia.NetTrmp.Audit.Model.AuditConsult();


            // Each column is checked through ToString. DBNull turns into an empty string, so a
            // NULL column leaves that model property at its default value instead of failing.
            DataTable dataTable = ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString(), parameters);
			if(dataTable.Rows.Count > 0)
			{
				if(!string.IsNullOrEmpty(dataTable.Rows[0]["consult_id"].ToString()))
				{
					model.ConsultId = new Guid(dataTable.Rows[0]["consult_id"].ToString());
				}
				if(!string.IsNullOrEmpty(dataTable.Rows[0]["proj_id"].ToString()))
				{
					model.ProjId = new Guid(dataTable.Rows[0]["proj_id"].ToString());
				}
				if(!string.IsNullOrEmpty(dataTable.Rows[0]["flow_id"].ToString()))
				{
					model.FlowId = new Guid(dataTable.Rows[0]["flow_id"].ToString());
				}
				if(!string.IsNullOrEmpty(dataTable.Rows[0]["step_id"].ToString()))
				{
					model.StepId = new Guid(dataTable.Rows[0]["step_id"].ToString());
				}
				if(!string.IsNullOrEmpty(dataTable.Rows[0]["role_id"].ToString()))
				{
					model.RoleId = new Guid(dataTable.Rows[0]["role_id"].ToString());
				}
				if(!string.IsNullOrEmpty(dataTable.Rows[0]["step_num"].ToString()))
				{
					// step_num and both date columns are rebuilt by parsing their text form. The
					// date round trip formats and parses with the current culture.
					model.StepNum = int.Parse(dataTable.Rows[0]["step_num"].ToString());
				}
				if(!string.IsNullOrEmpty(dataTable.Rows[0]["consult_emp_id"].ToString()))
				{
					model.ConsultEmpId=dataTable.Rows[0]["consult_emp_id"].ToString();
				}
				if(!string.IsNullOrEmpty(dataTable.Rows[0]["emp_id"].ToString()))
				{
					model.EmpId=dataTable.Rows[0]["emp_id"].ToString();
				}
				if(!string.IsNullOrEmpty(dataTable.Rows[0]["consult_note"].ToString()))
				{
					model.ConsultNote=dataTable.Rows[0]["consult_note"].ToString();
				}
				if(!string.IsNullOrEmpty(dataTable.Rows[0]["add_date"].ToString()))
				{
					model.AddDate=DateTime.Parse(dataTable.Rows[0]["add_date"].ToString());
				}
				if(!string.IsNullOrEmpty(dataTable.Rows[0]["modify_date"].ToString()))
				{
					model.ModifyDate=DateTime.Parse(dataTable.Rows[0]["modify_date"].ToString());
				}
				return model;
			}
			else
			{
				// The method returns null when no row matches, so callers must check the result
				// before using it.
				return null;
			}
		}

		/// <summary>
		/// 获得数据列表
		/// </summary>
		public DataTable GetList(string customerToken, string strWhere)
		{
			// strWhere is placed verbatim after "where", so it is a raw SQL condition. An empty or
			// whitespace value returns the whole table, and a null value throws at Trim.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select consult_id,proj_id,flow_id,step_id,role_id,step_num,consult_emp_id,emp_id,consult_note,add_date,modify_date ");
			strSql.Append(" FROM audit_consult ");
			if(strWhere.Trim()!="")
			{
				strSql.Append(" where "+strWhere);
			}
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString(), null);
		}

		/// <summary>
		/// 获得前几行数据
		/// </summary>
		public DataTable GetList(string customerToken, int Top,string strWhere,string filedOrder)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select ");
			// A Top of zero or less adds no "top" clause, so every matching row is returned.
			if(Top>0)
			{
				strSql.Append(" top "+Top.ToString());
			}
			strSql.Append(" consult_id,proj_id,flow_id,step_id,role_id,step_num,consult_emp_id,emp_id,consult_note,add_date,modify_date ");
			strSql.Append(" FROM audit_consult ");
			if(strWhere.Trim()!="")
			{
				strSql.Append(" where "+strWhere);
			}
			// filedOrder is appended verbatim. An empty value leaves a bare "order by", which SQL
			// Server rejects.
			strSql.Append(" order by " + filedOrder);
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString());
		}

        /// <summary>
        /// 分页获取数据列表
        /// </summary>
        public DataTable GetList(string customerToken, string strWhere, PageInfo pageInfo)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select consult_id,proj_id,flow_id,step_id,role_id,step_num,consult_emp_id,emp_id,consult_note,add_date,modify_date ");
            strSql.Append(" FROM audit_consult ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            // Defaults apply only when a PageInfo is given and its SortField1 is blank. Rows are
            // then sorted by add_date ascending, with ties ordered by consult_id descending. These
            // values are written into the caller's object, so later calls that reuse it keep them.
            if (pageInfo != null && string.IsNullOrWhiteSpace(pageInfo.SortField1))
            {
                pageInfo.SortField1 = "add_date";
                pageInfo.SortType1 = SortType.Ascending;

                pageInfo.SortField2 = "consult_id";
                pageInfo.SortType2 = SortType.Descending;
            }
            var strSql1 = ClassInstance.GetSqlHelper(customerToken).DoPageInfo(strSql.ToString(), null, pageInfo);
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql1);
        }

        /// <summary>
        /// 根据条件获取意见征求ID
        /// 值索引字段： 项目id、流程ID 、环节ID、 部门ID 、步骤序号、音指征求人 ，唯一
        /// </summary>
        public Guid Exists(string customerToken, Guid proj_id, Guid flow_id, Guid role_id, Guid step_id, int step_num, string consult_emp_id)
        {
            // Returns the consult_id that matches all six values, or Guid.Empty when none does.
            // Each parameter takes its SQL type from its value, since no type is given.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select top 1 consult_id from audit_consult ");
            strSql.Append(" where proj_id=@proj_id and flow_id=@flow_id and step_id=@step_id and role_id=@role_id and step_num=@step_num and consult_emp_id=@consult_emp_id ");
            SqlParameter[] parameters = {
					new SqlParameter("@proj_id",proj_id),
                    new SqlParameter("@flow_id",flow_id),
                    new SqlParameter("@step_id",step_id),
                    new SqlParameter("@role_id",role_id),
                    new SqlParameter("@step_num",step_num),
                    new SqlParameter("@consult_emp_id",consult_emp_id)
            };
            object r = ClassInstance.GetSqlHelper(customerToken).ExecuteScalar(strSql.ToString(), parameters);
            Guid guid = Guid.Empty;
            // ExecuteScalar gives null when no row matches. The check also sends any value whose
            // text is not a GUID to Guid.Empty, so Guid.Empty is the only "not found" signal.
            if (r == null || !Guid.TryParse(r.ToString(), out guid))
            {
                return Guid.Empty;
            }
            return guid;
        }

        /// <summary>
        /// 获取意见征求表和项目表联合查询列表数据
        /// </summary>
        public DataTable GetConsultJoinProjList(string customerToken, string strWhere, string sortField, string sortType, PageInfo pageInfo)
        {
            // The inner join drops consult rows whose proj_id has no matching audit_proj row.
            // proj_id exists in both tables, so strWhere must use the a. or b. prefix for it.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" select a.consult_id,a.proj_id,a.flow_id,a.step_id,a.role_id,a.step_num,a.consult_emp_id,a.emp_id,a.consult_note,a.add_date,a.modify_date ");
            strSql.Append(" ,b.proj_name,b.table_name,b.key_name,b.type_id ");
            strSql.Append(" FROM audit_consult a ");
            strSql.Append(" inner join audit_proj b on a.proj_id=b.proj_id ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            if (pageInfo != null)
            {
                // A sort field already set on pageInfo wins. Otherwise the sortField argument is
                // used, and sortType is matched to a SortType name ignoring case. A null or
                // unmatched sortType falls back to SortType.ASC.
                if (string.IsNullOrWhiteSpace(pageInfo.SortField1) && !string.IsNullOrWhiteSpace(sortField))
                {
                    pageInfo.SortField1 = sortField;
                    pageInfo.SortType1 = Enum.TryParse(sortType, true, out SortType type) ? type : SortType.ASC;
                }
                // If no sort field was supplied from either source, rows are ordered by
                // modify_date descending and then add_date descending.
                if (string.IsNullOrWhiteSpace(pageInfo.SortField1))
                {
                    pageInfo.SortField1 = "modify_date";
                    pageInfo.SortType1 = SortType.Descending;

                    pageInfo.SortField2 = "add_date";
                    pageInfo.SortType2 = SortType.Descending;
                }
            }
            var strSql1 = ClassInstance.GetSqlHelper(customerToken).DoPageInfo(strSql.ToString(), null, pageInfo);
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql1);
        }

        /// <summary>
        /// 获取意见征求列表
        /// </summary>
        public DataTable GetConsultJoinList(string customerToken, string username, string auditType, DateTime startDate, DateTime endDate, string searchText, PageInfo pageInfo)
        {
            // Filters are written into the SQL text. "where 1=1" lets every optional filter begin
            // with AND, and single quotes in the string filters are doubled.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" select a.consult_id,a.proj_id,a.flow_id,a.step_id,a.role_id,a.step_num,a.consult_emp_id,a.emp_id,a.consult_note,a.add_date,a.modify_date ");
            strSql.Append(" ,b.proj_name,b.table_name,b.key_name,b.type_id ");
            strSql.Append(" FROM audit_consult a ");
            strSql.Append(" inner join audit_proj b on a.proj_id=b.proj_id where 1=1 ");
            if (!string.IsNullOrEmpty(username))
            {
                strSql.AppendFormat(" AND a.emp_id = '{0}' ", username.Replace("'", "''"));
            }
            // DateTime.MinValue means no bound. The range includes startDate and excludes endDate,
            // and the "s" format writes the pattern yyyy-MM-ddTHH:mm:ss. To cover a whole day,
            // pass the next midnight as endDate.
            if (startDate != DateTime.MinValue)
            {
                strSql.AppendFormat(" AND a.add_date >= '{0:s}' ", startDate);
            }
            if (endDate != DateTime.MinValue)
            {
                strSql.AppendFormat(" AND a.add_date < '{0:s}' ", endDate);
            }
            if (!string.IsNullOrEmpty(searchText))
            {
                // Only quotes are doubled, so % or _ inside searchText still act as LIKE
                // wildcards.
                strSql.AppendFormat(" AND b.proj_name like '%{0}%' ", searchText.Replace("'", "''"));
            }
            if (!string.IsNullOrEmpty(auditType))
            {
                strSql.AppendFormat(" AND b.type_id = '{0}' ", auditType.Replace("'", "''"));
            }
            string sql = strSql.ToString();
            // Without a PageInfo, the query runs unpaged and without any ORDER BY.
            if (pageInfo != null)
            {
                sql = ClassInstance.GetSqlHelper(customerToken).DoPageInfo(sql, null, pageInfo);
            }
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(sql);
        }

        #endregion  BasicMethod
    }
}
