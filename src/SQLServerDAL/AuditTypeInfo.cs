/*
 * Reads and writes rows of the SQL Server table audit_type_info. Each public method builds a SQL
 * statement, gets the per-customer SqlHelper from ClassInstance.GetSqlHelper using customerToken,
 * and runs it. Records are keyed either by the Guid type_id or by the integer u_type_id, and
 * Exists, GetModel and Delete each come in both forms. Deletes only set del_sign to 1 and stamp
 * modify_emp_id and modify_date; rows stay in the table. Single-record reads map the returned
 * DataTable through DataTableToList and take its first element, while list reads return the raw
 * DataTable.
 */
using TortaVia.NetTrmp.Audit.IDAL;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Text;
using TortaVia.Utility.DataBase;

namespace TortaVia.NetTrmp.Audit.SQLServerDAL
{
	 	//audit_type_info
		public class AuditTypeInfo:ITypeInfo
	{
   		     
      	/// <summary>
		/// 是否存在该记录
		/// </summary>
		public bool Exists(string customerToken,Guid type_id)
		{
			// Counts the rows with this type_id, soft-deleted ones included;
			// SqlHelper_Extend.Exists turns the count into the yes/no answer.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select count(1) from audit_type_info");
			strSql.Append(" where type_id=@type_id ");
			SqlParameter[] parameters = {
					new SqlParameter("@type_id", SqlDbType.UniqueIdentifier,16)			};
			// The key is bound as a uniqueidentifier parameter, so the value is never spliced into
			// the SQL text.
			parameters[0].Value = type_id;

            return SqlHelper_Extend.Exists(ClassInstance.GetSqlHelper(customerToken), strSql.ToString(), parameters);
		}
		
		/// <summary>
		/// 增加一条数据
		/// </summary>
		public bool Add(string customerToken,TortaVia.NetTrmp.Audit.Model.AuditTypeInfo model)
		{
			// Inserts all twelve columns, including type_id, which the caller must supply because
			// nothing here generates a key. Returns true when at least one row was affected.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("insert into audit_type_info(");
			strSql.Append("type_id,u_type_id,type_name,type_remark,is_system,add_date,add_emp_id,modify_date,modify_emp_id,del_emp_id,del_sign,IsEnabled)");
			strSql.Append(" values (");
			strSql.Append("@type_id,@u_type_id,@type_name,@type_remark,@is_system,@add_date,@add_emp_id,@modify_date,@modify_emp_id,@del_emp_id,@del_sign,@IsEnabled)");
			SqlParameter[] parameters = {
					new SqlParameter("@type_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@u_type_id", SqlDbType.Int,4),
					new SqlParameter("@type_name", SqlDbType.NVarChar,128),
					new SqlParameter("@type_remark", SqlDbType.NVarChar,512),
					new SqlParameter("@is_system", SqlDbType.Bit,1),
					new SqlParameter("@add_date", SqlDbType.DateTime),
					new SqlParameter("@add_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@modify_date", SqlDbType.DateTime),
					new SqlParameter("@modify_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@del_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@del_sign", SqlDbType.Int,4),
					new SqlParameter("@IsEnabled", SqlDbType.Int,4)};
			// Values are assigned by array position, so this order must match the parameter array
			// above: index 0 is @type_id and index 11 is @IsEnabled.
			parameters[0].Value = model.TypeId;
			parameters[1].Value = model.UTypeId;
			parameters[2].Value = model.TypeName;
			parameters[3].Value = model.TypeRemark;
			parameters[4].Value = model.IsSystem;
			parameters[5].Value = model.AddDate;
			parameters[6].Value = model.AddEmpId;
			// ModifyDate is nullable. A null is sent as DBNull.Value because ADO.NET treats a
			// parameter whose Value is null as not supplied, not as SQL NULL.
			if (model.ModifyDate == null)
			{
				parameters[7].Value = DBNull.Value;
			}
			else
			{
				parameters[7].Value = model.ModifyDate.Value;
			}
			parameters[8].Value = model.ModifyEmpId;
			parameters[9].Value = model.DelEmpId;
			parameters[10].Value = model.DelSign;
			parameters[11].Value = model.IsEnabled;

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
		public bool Update(string customerToken,TortaVia.NetTrmp.Audit.Model.AuditTypeInfo model)
		{
			// Overwrites every column except u_type_id in the row matched by type_id. add_date and
			// add_emp_id are also rewritten from the model, so the model must carry their original
			// values or those values are replaced.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("update audit_type_info set ");
			strSql.Append("type_name=@type_name,");
			strSql.Append("type_remark=@type_remark,");
			strSql.Append("is_system=@is_system,");
			strSql.Append("add_date=@add_date,");
			strSql.Append("add_emp_id=@add_emp_id,");
			strSql.Append("modify_date=@modify_date,");
			strSql.Append("modify_emp_id=@modify_emp_id,");
			strSql.Append("del_emp_id=@del_emp_id,");
			strSql.Append("del_sign=@del_sign,");
            strSql.Append("IsEnabled=@IsEnabled");
			strSql.Append(" where type_id=@type_id ");
			// Here @type_id sits at index 9 and @IsEnabled at index 10, which differs from Add, so
			// the assignments below follow this array's order.
			SqlParameter[] parameters = {
					new SqlParameter("@type_name", SqlDbType.NVarChar,128),
					new SqlParameter("@type_remark", SqlDbType.NVarChar,512),
					new SqlParameter("@is_system", SqlDbType.Bit,1),
					new SqlParameter("@add_date", SqlDbType.DateTime),
					new SqlParameter("@add_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@modify_date", SqlDbType.DateTime),
					new SqlParameter("@modify_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@del_emp_id", SqlDbType.VarChar,64),
					new SqlParameter("@del_sign", SqlDbType.Int,4),
					new SqlParameter("@type_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@IsEnabled", SqlDbType.Int,4)};
			parameters[0].Value = model.TypeName;
			parameters[1].Value = model.TypeRemark;
			parameters[2].Value = model.IsSystem;
			parameters[3].Value = model.AddDate;
			parameters[4].Value = model.AddEmpId;
			// Uses the same null-to-DBNull handling for modify_date as Add.
			if (model.ModifyDate == null)
			{
				parameters[5].Value = DBNull.Value;
			}
			else
			{
				parameters[5].Value = model.ModifyDate.Value;
			}
			parameters[6].Value = model.ModifyEmpId;
			parameters[7].Value = model.DelEmpId;
			parameters[8].Value = model.DelSign;
			parameters[9].Value = model.TypeId;
			parameters[10].Value = model.IsEnabled;

			// The result is false when no row has this type_id.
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
		/// 转换实体
		/// </summary>
		private List<TortaVia.NetTrmp.Audit.Model.AuditTypeInfo> DataTableToList(DataTable dt)
		{
			// Maps each row to a model by column name, so any SELECT passed in must contain all
			// twelve columns. A column whose text is empty, which includes DBNull because its
			// ToString gives "", leaves the model property at its default. For example, a NULL
			// modify_date leaves ModifyDate unset.
			List<TortaVia.NetTrmp.Audit.Model.AuditTypeInfo> modelList = new List<TortaVia.NetTrmp.Audit.Model.AuditTypeInfo>();
			int rowsCount = dt.Rows.Count;
			if (rowsCount > 0)
			{
                TortaVia.NetTrmp.Audit.Model.AuditTypeInfo model;
                for (int n = 0; n < rowsCount; n++)
				{
					model = new TortaVia.NetTrmp.Audit.Model.AuditTypeInfo();
					// Guid, int and DateTime values are round-tripped through their string form
					// and parsed back. The DateTime text is therefore produced and parsed under
					// the current culture.
					if(dt.Rows[n]["type_id"].ToString()!="")
					{
						model.TypeId= new Guid(dt.Rows[n]["type_id"].ToString());
					}
					if(dt.Rows[n]["u_type_id"].ToString()!="")
					{
						model.UTypeId=int.Parse(dt.Rows[n]["u_type_id"].ToString());
					}
					if(dt.Rows[n]["type_name"].ToString()!="")
					{
						model.TypeName=dt.Rows[n]["type_name"].ToString();
					}
					if(dt.Rows[n]["type_remark"].ToString()!="")
					{
						model.TypeRemark=dt.Rows[n]["type_remark"].ToString();
					}
					if(dt.Rows[n]["is_system"].ToString()!="")
					{
						// "1", or "true" in any letter case, gives true. A bit column arrives as a
						// bool whose ToString is "True", which lowercases to "true". Any other
						// non-empty text gives false.
						if((dt.Rows[n]["is_system"].ToString()=="1")||(dt.Rows[n]["is_system"].ToString().ToLower()=="true"))
						{
							model.IsSystem=true;
						}
						else
						{
							model.IsSystem=false;
						}
					}
					if(dt.Rows[n]["add_date"].ToString()!="")
					{
						model.AddDate=DateTime.Parse(dt.Rows[n]["add_date"].ToString());
					}
					if(dt.Rows[n]["add_emp_id"].ToString()!="")
					{
						model.AddEmpId=dt.Rows[n]["add_emp_id"].ToString();
					}
					if(dt.Rows[n]["modify_date"].ToString()!="")
					{
						model.ModifyDate=DateTime.Parse(dt.Rows[n]["modify_date"].ToString());
					}
					if(dt.Rows[n]["modify_emp_id"].ToString()!="")
					{
						model.ModifyEmpId=dt.Rows[n]["modify_emp_id"].ToString();
					}
					if(dt.Rows[n]["del_emp_id"].ToString()!="")
					{
						model.DelEmpId=dt.Rows[n]["del_emp_id"].ToString();
					}
					if(dt.Rows[n]["del_sign"].ToString()!="")
					{
						model.DelSign=int.Parse(dt.Rows[n]["del_sign"].ToString());
					}
					if(dt.Rows[n]["IsEnabled"].ToString()!="")
					{
						model.IsEnabled=int.Parse(dt.Rows[n]["IsEnabled"].ToString());
					}
					
					modelList.Add(model);
				}
			}
			return modelList;
		}


		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public TortaVia.NetTrmp.Audit.Model.AuditTypeInfo GetModel(string customerToken, Guid type_id)
		{
			// Returns the first row with this type_id, or null when none match. Soft-deleted rows
			// (del_sign=1) are not excluded.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select  top 1 type_id,u_type_id,type_name,type_remark,is_system,add_date,add_emp_id,modify_date,modify_emp_id,del_emp_id,del_sign,IsEnabled from audit_type_info ");
			strSql.Append(" where type_id=@type_id ");
			SqlParameter[] parameters = {
					new SqlParameter("@type_id", SqlDbType.UniqueIdentifier,16)			};
			parameters[0].Value = type_id;

			// The DataTable holds at most one row because of top 1, so element [0] of the mapped
			// list is that row.
			DataTable ds=ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString(),parameters);
			if(ds.Rows.Count>0)
			{
				return DataTableToList(ds)[0];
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
			// strWhere is appended verbatim after "where", so it must be a complete SQL condition.
			// An empty or whitespace-only string returns every row, and a null throws on Trim.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select type_id,u_type_id,type_name,type_remark,is_system,add_date,add_emp_id,modify_date,modify_emp_id,del_emp_id,del_sign,IsEnabled ");
			strSql.Append(" FROM audit_type_info ");
			if(strWhere.Trim()!="")
			{
				strSql.Append(" where "+strWhere);
			}
			return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString());
		}

		/// <summary>
		/// 获得前几行数据
		/// </summary>
		public DataTable GetList(string customerToken, int Top, string strWhere, string filedOrder)
		{
			// When Top is 0 or negative, the TOP clause is left out. For example, Top=5,
			// strWhere="del_sign=0" and filedOrder="type_name" give "select top 5 ... where
			// del_sign=0 order by type_name".
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select ");
			if(Top>0)
			{
				strSql.Append(" top "+Top.ToString());
			}
			strSql.Append(" type_id,u_type_id,type_name,type_remark,is_system,add_date,add_emp_id,modify_date,modify_emp_id,del_emp_id,del_sign,IsEnabled ");
			strSql.Append(" FROM audit_type_info ");
			if(strWhere.Trim()!="")
			{
				strSql.Append(" where "+strWhere);
			}
			// "order by" is always appended, so filedOrder must be a non-empty column list or the
			// statement cannot run.
			strSql.Append(" order by " + filedOrder);
			return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString());
		}

		/// <summary>
		/// 分页获取数据列表
		/// </summary>
		public DataTable GetList(string customerToken, string strWhere, Common.Model.PageInfo pageInfo)
		{
			// Builds the unpaged select and filter. Paging is then applied by
			// SqlHelper_Extend.DoPageInfo according to pageInfo.
			StringBuilder strSql = new StringBuilder();
			strSql.Append("select type_id,u_type_id,type_name,type_remark,is_system,add_date,add_emp_id,modify_date,modify_emp_id,del_emp_id,del_sign,IsEnabled ");
			strSql.Append(" FROM audit_type_info ");
			if(strWhere.Trim() != "")
			{
				strSql.Append(" where " + strWhere);
			}

			// When the caller leaves SortField1 blank, sorting defaults to type_id descending.
			// This writes into the caller's pageInfo, so the default stays on that object
			// afterwards. A null pageInfo is passed on unchanged.
			if (pageInfo != null)
			{
				if (string.IsNullOrWhiteSpace(pageInfo.SortField1))
				{
					pageInfo.SortField1 = "type_id";
					pageInfo.SortType1 = Common.Enums.SortType.Desc;
				}
			}

            // DoPageInfo receives the unpaged select and returns the statement actually executed.
            // Both GetSqlHelper calls return the helper cached for this customer.
            string sql = SqlHelper_Extend.DoPageInfo(ClassInstance.GetSqlHelper(customerToken), strSql.ToString(), null, pageInfo);
			return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(sql);
		}

	
		/// <summary>
		/// 是否存在该记录
		/// </summary>
		public bool Exists(string customerToken, int u_type_id)
		{
			// Same counting as the Guid overload, keyed by u_type_id, and soft-deleted rows still
			// count.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select count(1) from audit_type_info");
			strSql.Append(" where u_type_id=@u_type_id ");
			SqlParameter[] parameters = {
					new SqlParameter("@u_type_id", SqlDbType.Int,4)			};
			parameters[0].Value = u_type_id;

            return SqlHelper_Extend.Exists(ClassInstance.GetSqlHelper(customerToken), strSql.ToString(), parameters);
		}


		/// <summary>
		/// 删除一条数据
		/// </summary>
		public bool Delete(string customerToken, Guid type_id, string del_emp_id)
		{
			// Sets del_sign to 1 instead of removing the row. The deleting employee is written to
			// modify_emp_id, not del_emp_id, and modify_date is the application machine's local
			// DateTime.Now. Returns false when no row matched.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("update audit_type_info set [del_sign]=1, ");
            strSql.Append("modify_emp_id=@modify_emp_id,");
			strSql.Append("modify_date=@modify_date");
			strSql.Append(" where type_id=@type_id ");

			SqlParameter[] parameters = {
					new SqlParameter("@type_id", SqlDbType.UniqueIdentifier,16),
					new SqlParameter("@modify_emp_id", SqlDbType.VarChar,128),
					new SqlParameter("@modify_date", SqlDbType.DateTime)
			};
			parameters[0].Value = type_id;
            parameters[1].Value = del_emp_id;
            parameters[2].Value = DateTime.Now;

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
		public bool Delete(string customerToken, int u_type_id, string del_emp_id)
		{
			// Same soft delete, keyed by u_type_id. If several rows share that u_type_id, all are
			// flagged and the result is true.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("update audit_type_info set [del_sign]=1, ");
			strSql.Append("modify_emp_id=@modify_emp_id,");
			strSql.Append("modify_date=@modify_date");
			strSql.Append(" where u_type_id=@u_type_id ");
			SqlParameter[] parameters = {
					new SqlParameter("@u_type_id", SqlDbType.Int,4),
					new SqlParameter("@modify_emp_id", SqlDbType.VarChar,128),
					new SqlParameter("@modify_date", SqlDbType.DateTime)
			};
			parameters[0].Value = u_type_id;
            parameters[1].Value = del_emp_id;
            parameters[2].Value = DateTime.Now;

            int rows = ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(strSql.ToString(),parameters);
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
		public bool DeleteList(string customerToken, string type_idlist, string del_emp_id)
		{
			// type_idlist is a comma-separated list of Guids, and each one is bound as its own
			// parameter. For example, "'G1', G2,," becomes "where type_id in
			// (@type_id0,@type_id1)".
			StringBuilder strSql=new StringBuilder();
			strSql.Append("update audit_type_info set del_sign=1, ");
            strSql.Append("modify_emp_id=@modify_emp_id,");
            strSql.Append("modify_date=@modify_date");
			List<SqlParameter> parameters = new List<SqlParameter>
			{
					new SqlParameter("@modify_emp_id", SqlDbType.VarChar,128),
					new SqlParameter("@modify_date", SqlDbType.DateTime)
			};
            // A null del_emp_id is sent as DBNull here, unlike the two single-row Delete methods.
            parameters[0].Value = (object)del_emp_id ?? DBNull.Value;
            parameters[1].Value = DateTime.Now;

            StringBuilder inList = new StringBuilder();
            int index = 0;
            foreach (string item in (type_idlist ?? string.Empty).Split(','))
            {
                // Each item loses its surrounding whitespace and quote characters. Empty items
                // from leading, trailing or doubled commas are skipped and do not use up an index.
                string idText = item.Trim().Trim('\'', '"').Trim();
                if (idText == "")
                {
                    continue;
                }
                // index counts the accepted items, so parameter names run @type_id0, @type_id1, …
                // without gaps. A comma is placed before every name except the first.
                string name = "@type_id" + index.ToString();
                if (index > 0)
                {
                    inList.Append(",");
                }
                inList.Append(name);
                // Guid.Parse throws FormatException on any item that is not a Guid, before any SQL
                // is run.
                parameters.Add(new SqlParameter(name, SqlDbType.UniqueIdentifier, 16) { Value = Guid.Parse(idText) });
                index++;
            }
            // With no usable ids (null, empty or only commas), the method returns false without
            // touching the database, since "in ()" is not valid SQL.
            if (index == 0)
            {
                return false;
            }
            strSql.Append(" where type_id in (" + inList.ToString() + ")");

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
		public TortaVia.NetTrmp.Audit.Model.AuditTypeInfo GetModel(string customerToken, int u_type_id)
		{
			// Uses the same mapping as the Guid overload. When several rows share this u_type_id,
			// top 1 with no order by returns any one of them.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select  top 1 type_id,u_type_id,type_name,type_remark,is_system,add_date,add_emp_id,modify_date,modify_emp_id,del_emp_id,del_sign,IsEnabled from audit_type_info ");
			strSql.Append(" where u_type_id=@u_type_id ");
			SqlParameter[] parameters = {
					new SqlParameter("@u_type_id", SqlDbType.Int,4)			};
			parameters[0].Value = u_type_id;

			DataTable ds = ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(strSql.ToString(),parameters);
			if(ds.Rows.Count>0)
			{
				return DataTableToList(ds)[0];
			}
			else
			{
				return null;
			}
		}


        /// <summary>
        /// 根据 u_type_id 查询type_id
        /// </summary>
        public Guid GetTypeID(string customerToken, int u_type_id)
        {
            StringBuilder strSql = new StringBuilder();
            // The int is formatted into the SQL text as a numeric literal. A null scalar, meaning
            // no matching row, gives Guid.Empty.
            strSql.AppendFormat("select top 1 type_id from audit_type_info where u_type_id={0} ", u_type_id);

            object obj = ClassInstance.GetSqlHelper(customerToken).ExecuteScalar(strSql.ToString());
            if (obj == null) return Guid.Empty;
            return Guid.Parse(obj.ToString());
        }


        /// <summary>
        /// 根据 type_id 查询type_name
        /// </summary>
        public string GetTypeName(string customerToken, Guid type_id)
        {
            StringBuilder strSql = new StringBuilder();
            // The Guid's default hyphenated text is quoted, and SQL Server converts it to
            // uniqueidentifier for the comparison. Returns string.Empty when nothing is found.
            strSql.AppendFormat("select top 1 [type_name] from [audit_type_info] where [type_id]='{0}' ", type_id);

            object obj = ClassInstance.GetSqlHelper(customerToken).ExecuteScalar(strSql.ToString());
            if (obj == null) return string.Empty;
            return obj.ToString();
        }

        /// <summary>
        /// 根据类型名称查找相关类型
        /// </summary>
        public DataTable GetList(string customerToken, string typeName, int year, Common.Model.PageInfo pageInfo)
        {
            //修改为按需求显示时间范围内的类型
            StringBuilder strSql = new StringBuilder( string.Format(@"
select type_id,u_type_id,type_name,type_remark,is_system,add_date,add_emp_id,modify_date,modify_emp_id,del_emp_id,del_sign,IsEnabled,(
    select count(*) from audit_flow_type where [type_id]=audit_type_info.[type_id] and del_sign=0 and [year_info]={1}
) as 'CountFlow'

 from audit_type_info 
where del_sign = 0 and [type_name] like '{0}%'
", (typeName ?? string.Empty).Replace("'", "''"), year ));

            // The query above lists non-deleted types whose name starts with typeName, plus
            // CountFlow, the number of non-deleted audit_flow_type rows for the type in the given
            // year. Single quotes in typeName are doubled, so the prefix stays one literal. % and
            // _ still act as LIKE wildcards, and an empty typeName matches every name.
            if (pageInfo != null)
            {
                // With no caller sort, the order defaults to type_name ascending, then type_id
                // ascending as a tiebreak. These defaults are written into pageInfo.
                if (string.IsNullOrWhiteSpace(pageInfo.SortField1))
                {
                    pageInfo.SortField1 = "type_name";
                    pageInfo.SortType1 = Common.Enums.SortType.Asc;
                    pageInfo.SortField2 = "type_id";
                    pageInfo.SortType2 = Common.Enums.SortType.Asc;
                }
            }

            string sql = SqlHelper_Extend.DoPageInfo(ClassInstance.GetSqlHelper(customerToken), strSql.ToString(), null,pageInfo);
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(sql);
        }


        /// <summary>
        /// 产品（HR,Rule） 中获取审批流程支持类型的环节
        /// </summary>
        public DataTable GetAuditStepByType(string customerToken, Guid auditTypeId, int yearInfo)
        {
            // Returns one row per step of each flow for this type and year, with the step's action
            // id and name. Left joins keep a flow with no steps as a single row whose step and
            // action columns are NULL. Rows are ordered by step_order_no across all flows.
            string sql = @"select flowType.flow_id,step.step_id,action.action_id,action.action_name from audit_flow_type flowType 
                            left join audit_step_info step on step.flow_id = flowType.flow_id
                            left join audit_action_info action on action.action_id =step.action_id
                            where flowType.type_id = @auditTypeId and flowType.year_info = @yearInfo 
                            order by step.step_order_no asc";
			var param = new List<SqlParameter> 
			{
                new SqlParameter("@auditTypeId",SqlDbType.UniqueIdentifier){ Value = auditTypeId },
                new SqlParameter("@yearInfo",SqlDbType.Int){ Value = yearInfo }
            };
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable( sql , param.ToArray() );
        }

    }
}
