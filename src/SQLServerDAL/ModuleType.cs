/*
 * Reads and writes rows of the Audit_ModuleType table in SQL Server: an existence check, insert,
 * update and delete by ID, and a filtered, paged listing. Every method gets its SQL helper from
 * ClassInstance.GetSqlHelper with the caller's customerToken, so the database used depends on that
 * token. Add and Update share static SQL text and the parameter array built by GetModelPara, so
 * the parameter names there must stay in step with both statements. Search and GetList build the
 * same WHERE clause from optional filters, pass it with pageInfo to SqlHelper_Extend.DoPageInfo,
 * and run the command text it returns.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using TortaVia.Utility.DataBase;
using TortaViaIdAudit = TortaVia.NetTrmp.Audit.IDAL;
using TortaVia.NetTrmp.Audit.Model;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.Enums;
namespace TortaVia.NetTrmp.Audit.SQLServerDAL
{
	/// <summary>
	/// 数据访问类ModuleType。
	/// </summary>
	public class ModuleType : TortaViaIdAudit.IModuleType
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public ModuleType()
		{
		}

		#region 添加/修改/删除/快速删除

		public static readonly string insertsql = "insert into [Audit_ModuleType]([ID],[ModuleCode],[ModuleName],[AuditTypeID],[RelationType]) values (@ID,@ModuleCode,@ModuleName,@AuditTypeID,@RelationType)";
		public static readonly string updatesql = "update [Audit_ModuleType] set [ModuleCode]=@ModuleCode,[ModuleName]=@ModuleName,[AuditTypeID]=@AuditTypeID,[RelationType]=@RelationType where [ID]=@ID";

		/// <summary>
		/// 将实例modle的参数值填充到参数列表para中
		/// </summary>
		/// <param name="model">实体</param>
		public static SqlParameter[] GetModelPara(Model.ModuleType model)
        {
            // The rest of the method fills this array by index 0 to 4, so the order here must stay
            // as it is. Sizes are 16 bytes for uniqueidentifier, 4 bytes for int and 64 characters
            // for nvarchar.
            SqlParameter[] para = new SqlParameter[] {
                        new SqlParameter("@ID", SqlDbType.UniqueIdentifier, 16),
                        new SqlParameter("@ModuleCode", SqlDbType.Int, 4),
                        new SqlParameter("@ModuleName", SqlDbType.NVarChar, 64),
                        new SqlParameter("@AuditTypeID", SqlDbType.UniqueIdentifier, 16),
                        new SqlParameter("@RelationType", SqlDbType.Int, 4)};

            para[0].Value = model.ID;
            para[1].Value = model.ModuleCode;
            para[2].Value = model.ModuleName;
            // A nullable AuditTypeID without a value is sent as DBNull.Value, so the column is
            // stored as SQL NULL rather than the parameter being left unset.
            if (model.AuditTypeID.HasValue) para[3].Value = model.AuditTypeID; else para[3].Value = DBNull.Value;
            para[4].Value = model.RelationType;
            return para;
        }
		
		/// <summary>
		/// 数据是否存在表Audit_ModuleType
		/// </summary>
		public bool Exists(string customerToken,Guid ID )
		{
			// Builds a count(1) query on the ID; SqlHelper_Extend.Exists runs it with the single
			// parameter below and turns the result into the bool.
			StringBuilder strSql=new StringBuilder();
            strSql.Append("select count(1) from [Audit_ModuleType]");
			strSql.Append(" where  [ID]=@ID ");
			List<SqlParameter> sqlParaList = new List<SqlParameter>();
            sqlParaList.Add(new SqlParameter("@ID", SqlDbType.UniqueIdentifier, 16));
            sqlParaList[sqlParaList.Count - 1].Value = ID;
            return SqlHelper_Extend.Exists(ClassInstance.GetSqlHelper(customerToken), strSql.ToString(), sqlParaList.ToArray());
		}


		/// <summary>
		/// 向表Audit_ModuleType 插入实体Model的数据
		/// </summary>
		public bool Add(string customerToken,Model.ModuleType model)
		{
			// rows > 0 means the insert wrote a row; a result of zero gives false.
			int rows = ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(insertsql, GetModelPara(model), System.Data.CommandType.Text);
			return rows > 0;
		}
		
		/// <summary>
		/// 修改表Audit_ModuleType 实体Model对应数据
		/// </summary>
		public bool Update(string customerToken,Model.ModuleType model)
		{
            // An ID with no matching row affects zero rows, so the method returns false and does
            // not raise an error.
            int rows = ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(updatesql, GetModelPara(model), System.Data.CommandType.Text);
            return rows > 0;
		}

		/// <summary>
		/// 删除表Audit_ModuleType 数据
		/// </summary>
		public bool Delete(string customerToken,Guid ID )
		{
			
			StringBuilder strSql=new StringBuilder();
			strSql.Append("delete from [Audit_ModuleType] ");
			strSql.Append(" where  [ID]=@ID ");
			List<SqlParameter> sqlParaList = new List<SqlParameter>();
            sqlParaList.Add(new SqlParameter("@ID", SqlDbType.UniqueIdentifier, 16));
            sqlParaList[sqlParaList.Count - 1].Value = ID;
            // Deleting an ID that is not in the table affects zero rows and returns false.
            int rows = ClassInstance.GetSqlHelper(customerToken).ExecuteNonQuery(strSql.ToString(), sqlParaList.ToArray(), System.Data.CommandType.Text);
            return rows > 0;
		}

		#endregion

		#region 生成列表和实体
		/// <summary>
		/// 指定条件查询列表表Audit_ModuleType的数据，并返回强类型实体
		/// </summary>
		public T[] Search<T>(string customerToken, Guid? ID, int? ModuleCode, string ModuleName, bool IsSearchAuditTypeID, Guid? AuditTypeID, int? RelationType, PageInfo pageInfo) where T : Model.ModuleType, new()
        {
        	StringBuilder strSql = new StringBuilder();
            List<SqlParameter> sqlParaList = new List<SqlParameter>();
            // "where 1=1" lets each filter add " AND ..." without checking whether it is the first
            // condition. Example: with ID and RelationType set and the others empty, the text ends
            // "where 1=1 AND [ID] = @ID AND [RelationType] = @RelationType" and the list holds two
            // parameters.
            strSql.Append("select [ID],[ModuleCode],[ModuleName],[AuditTypeID],[RelationType] FROM Audit_ModuleType where 1=1 ");
            if (ID != null)
            {
				strSql.Append(" AND [ID] = @ID ");
                SqlParameter paraID = new SqlParameter("@ID", SqlDbType.UniqueIdentifier, 16);
                paraID.Value = ID;
                sqlParaList.Add(paraID);
                
            }
            if (ModuleCode != null)
            {
				strSql.Append(" AND [ModuleCode] = @ModuleCode ");
                SqlParameter paraModuleCode = new SqlParameter("@ModuleCode", SqlDbType.Int, 4);
                paraModuleCode.Value = ModuleCode;
                sqlParaList.Add(paraModuleCode);
                
            }
            // A null, empty or whitespace-only name adds no filter. Any other value goes to LIKE
            // exactly as given, so any wildcards must come from the caller.
            if (!string.IsNullOrWhiteSpace(ModuleName))
            {
				strSql.Append(" AND [ModuleName] like @ModuleName ");
                SqlParameter paraModuleName = new SqlParameter("@ModuleName", SqlDbType.NVarChar, 64);
                paraModuleName.Value = ModuleName;
                sqlParaList.Add(paraModuleName);
                
            }
            // IsSearchAuditTypeID decides whether AuditTypeID is filtered at all. When it is true
            // and AuditTypeID is null, "is null" is used, because "= @AuditTypeID" with a NULL
            // value matches no row in SQL.
            if (IsSearchAuditTypeID)
            {
            	if (AuditTypeID != null)
				{
					strSql.Append(" AND [AuditTypeID] = @AuditTypeID ");
					SqlParameter paraAuditTypeID = new SqlParameter("@AuditTypeID", SqlDbType.UniqueIdentifier, 16);
					paraAuditTypeID.Value = AuditTypeID;
					sqlParaList.Add(paraAuditTypeID);
					
				}
				else
				{
					strSql.Append(" AND [AuditTypeID] is null ");
				}
				
			}
            if (RelationType != null)
            {
				strSql.Append(" AND [RelationType] = @RelationType ");
                SqlParameter paraRelationType = new SqlParameter("@RelationType", SqlDbType.Int, 4);
                paraRelationType.Value = RelationType;
                sqlParaList.Add(paraRelationType);
                
            }

            // The same parameter array goes to DoPageInfo and then to ExecuteDataTable, and the
            // command text that DoPageInfo returns is the one that runs.
            SqlParameter[] sqlParams = sqlParaList.ToArray();
            string sqlCmd = SqlHelper_Extend.DoPageInfo(ClassInstance.GetSqlHelper(customerToken), strSql, sqlParams, pageInfo);

            DataTable dt = ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(sqlCmd, sqlParams, System.Data.CommandType.Text);
            // Converts the rows to an array of T. T must derive from Model.ModuleType and have a
            // parameterless constructor.
            return Model.ModuleType.DataTableToArray<T>(dt);
        }
		/// <summary>
		/// 指定条件查询列表表Audit_ModuleType的数据，并返回通用数据表DataTable
		/// </summary>
		public DataTable GetList(string customerToken, Guid? ID, int? ModuleCode, string ModuleName, bool IsSearchAuditTypeID, Guid? AuditTypeID, int? RelationType, PageInfo pageInfo)
        {
        	StringBuilder strSql = new StringBuilder();
            List<SqlParameter> sqlParaList = new List<SqlParameter>();
            // GetList uses the same filters as Search and differs only in what it returns. A
            // change to one filter block should be made in both so the two stay in agreement.
            strSql.Append("select [ID],[ModuleCode],[ModuleName],[AuditTypeID],[RelationType] FROM Audit_ModuleType where 1=1 ");
            if (ID != null)
            {
				strSql.Append(" AND [ID] = @ID ");
                SqlParameter paraID = new SqlParameter("@ID", SqlDbType.UniqueIdentifier, 16);
                paraID.Value = ID;
                sqlParaList.Add(paraID);
                
            }
            if (ModuleCode != null)
            {
				strSql.Append(" AND [ModuleCode] = @ModuleCode ");
                SqlParameter paraModuleCode = new SqlParameter("@ModuleCode", SqlDbType.Int, 4);
                paraModuleCode.Value = ModuleCode;
                sqlParaList.Add(paraModuleCode);
                
            }
            if (!string.IsNullOrWhiteSpace(ModuleName))
            {
				strSql.Append(" AND [ModuleName] like @ModuleName ");
                SqlParameter paraModuleName = new SqlParameter("@ModuleName", SqlDbType.NVarChar, 64);
                paraModuleName.Value = ModuleName;
                sqlParaList.Add(paraModuleName);
                
            }
            // Same rule as in Search: when the flag is true, a null AuditTypeID selects rows whose
            // column is NULL, and when it is false the column is not filtered.
            if (IsSearchAuditTypeID)
            {
            	if (AuditTypeID != null)
				{
					strSql.Append(" AND [AuditTypeID] = @AuditTypeID ");
					SqlParameter paraAuditTypeID = new SqlParameter("@AuditTypeID", SqlDbType.UniqueIdentifier, 16);
					paraAuditTypeID.Value = AuditTypeID;
					sqlParaList.Add(paraAuditTypeID);
					
				}
				else
				{
					strSql.Append(" AND [AuditTypeID] is null ");
				}
				
			}
            if (RelationType != null)
            {
				strSql.Append(" AND [RelationType] = @RelationType ");
                SqlParameter paraRelationType = new SqlParameter("@RelationType", SqlDbType.Int, 4);
                paraRelationType.Value = RelationType;
                sqlParaList.Add(paraRelationType);
                
            }
            
            SqlParameter[] sqlParams = sqlParaList.ToArray();
            string sqlCmd = SqlHelper_Extend.DoPageInfo(ClassInstance.GetSqlHelper(customerToken), strSql, sqlParams, pageInfo);

            // Returns the raw DataTable with columns in the order of the select list, for callers
            // that do not want typed entities.
            return ClassInstance.GetSqlHelper(customerToken).ExecuteDataTable(sqlCmd, sqlParams, System.Data.CommandType.Text);
        }

		#endregion
	}
}
