using System;

namespace TortaVia.NetTrmp.Audit.Model
{
    /// <summary>
    /// 审核项目
    /// </summary>
    [Serializable]
    public class AuditProj
    {
        /// <summary>
        /// 项目GUID
        /// </summary>
        public Guid ProjId { get; set; }

        /// <summary>
        /// 项目名称
        /// </summary>
        public string ProjName { get; set; }

        /// <summary>
        /// 审核类型ID
        /// </summary>
        public Guid TypeId { get; set; }

        /// <summary>
        /// 流程ID
        /// </summary>
        public Guid FlowId { get; set; }

        /// <summary>
        /// 当前环节ID
        /// </summary>
        public Guid StepId { get; set; }

        /// <summary>
        /// 当前角色ID
        /// </summary>
        public Guid RoleId { get; set; }

        /// <summary>
        /// 步骤序号
        /// </summary>
        public int StepNum { get; set; }

        /// <summary>
        /// 环节需同意人数
        /// </summary>
        public int StepAgreeNo { get; set; }

        /// <summary>
        /// 单位ID
        /// </summary>
        public string CompanyId { get; set; }

        /// <summary>
        /// 业务表名
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 业务表主键列名
        /// </summary>
        public string KeyName { get; set; }

        /// <summary>
        /// 业务表审核状态列名
        /// </summary>
        public string AuditName { get; set; }

        /// <summary>
        /// 审核状态值
        /// </summary>
        public int AuditValue { get; set; }

        /// <summary>
        /// 年度
        /// </summary>
        public int YearInfo { get; set; }

        /// <summary>
        /// 添加人员ID
        /// </summary>
        public string AddEmpId { get; set; }

        /// <summary>
        /// 添加日期
        /// </summary>
        public DateTime AddDate { get; set; }

        /// <summary>
        /// 修改日期
        /// </summary>
        public DateTime? ModifyDate { get; set; }

        /// <summary>
        /// 删除标识
        /// </summary>
        public int DelSign { get; set; }

        /// <summary>
        /// 预览地址
        /// </summary>
        public string UrlPreview { get; set; }

        /// <summary>
        /// 业务类全名
        /// </summary>
        public string BllTypeFullName { get; set; }

        /// <summary>
        /// 业务类程序集
        /// </summary>
        public string BllAssembly { get; set; }
    }
}
