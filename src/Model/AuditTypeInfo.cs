using System;

namespace TortaVia.NetTrmp.Audit.Model
{
    /// <summary>
    /// 审核类型
    /// </summary>
    [Serializable]
    public class AuditTypeInfo
    {
        /// <summary>
        /// 类型GUID
        /// </summary>
        public Guid TypeId { get; set; }

        /// <summary>
        /// 类型编号
        /// </summary>
        public int UTypeId { get; set; }

        /// <summary>
        /// 类型名称
        /// </summary>
        public string TypeName { get; set; }

        /// <summary>
        /// 类型说明
        /// </summary>
        public string TypeRemark { get; set; }

        /// <summary>
        /// 是否系统内置
        /// </summary>
        public bool IsSystem { get; set; }

        /// <summary>
        /// 添加日期
        /// </summary>
        public DateTime AddDate { get; set; }

        /// <summary>
        /// 添加人员ID
        /// </summary>
        public string AddEmpId { get; set; }

        /// <summary>
        /// 修改日期
        /// </summary>
        public DateTime? ModifyDate { get; set; }

        /// <summary>
        /// 修改人员ID
        /// </summary>
        public string ModifyEmpId { get; set; }

        /// <summary>
        /// 删除人员ID
        /// </summary>
        public string DelEmpId { get; set; }

        /// <summary>
        /// 删除标识
        /// </summary>
        public int DelSign { get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        public int IsEnabled { get; set; }
    }
}
