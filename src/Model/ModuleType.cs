/*
 * Maps modules to audit types: each row links a module code and name to an optional audit type
 * GUID with a relation type. DataTableToArray turns a whole DataTable into an array of ModuleType
 * or a subclass of it.
 */
using System;
using System.Data;

namespace TortaVia.NetTrmp.Audit.Model
{
    /// <summary>
    /// 模块与审核类型关系
    /// </summary>
    [Serializable]
    public class ModuleType
    {
        /// <summary>
        /// 关系GUID
        /// </summary>
        public Guid ID { get; set; }

        /// <summary>
        /// 模块编号
        /// </summary>
        public int ModuleCode { get; set; }

        /// <summary>
        /// 模块名称
        /// </summary>
        public string ModuleName { get; set; }

        /// <summary>
        /// 审核类型ID
        /// </summary>
        public Guid? AuditTypeID { get; set; }

        /// <summary>
        /// 关系类型
        /// </summary>
        public int RelationType { get; set; }

        /// <summary>
        /// 数据表转为实体数组
        /// </summary>
        public static T[] DataTableToArray<T>(DataTable dt) where T : ModuleType, new()
        {
            // The array has one slot per row, so an empty table gives an empty array, not null.
            T[] models = new T[dt.Rows.Count];
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                models[i] = new T();
                // ID, ModuleCode and RelationType are parsed with no empty check, so a null in any
                // of them throws FormatException. Only AuditTypeID may be null.
                models[i].ID = new Guid(row["ID"].ToString());
                models[i].ModuleCode = int.Parse(row["ModuleCode"].ToString());
                models[i].ModuleName = row["ModuleName"].ToString();
                if (row["AuditTypeID"].ToString() != "") models[i].AuditTypeID = new Guid(row["AuditTypeID"].ToString());
                models[i].RelationType = int.Parse(row["RelationType"].ToString());
            }
            return models;
        }
    }
}
