using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Audit.Model;
using TortaVia.NetTrmp.Common.Model;
namespace TortaVia.NetTrmp.Audit.IDAL
{
    /// <summary>
    /// 接口层AuditProj
    /// </summary>
    public interface IProj
    {
        /// <summary>
        /// 是否存在该记录
        /// </summary>
        bool Exists(string customerToken, Guid proj_id);
        /// <summary>
        /// 增加一条数据
        /// </summary>
        bool Add(string customerToken, Model.AuditProj model);
        /// <summary>
        /// 更新一条数据
        /// </summary>
        bool Update(string customerToken, Model.AuditProj model);
        /// <summary>
        /// 删除一条数据
        /// </summary>
        bool Delete(string customerToken, Guid proj_id);
        /// <summary>
        /// 批量删除数据
        /// </summary>
        bool DeleteList(string customerToken, string proj_idlist);
        /// <summary>
        /// 获得数据列表
        /// </summary>
        DataTable GetList(string customerToken,string strWhere);
        /// <summary>
        /// 获得数据列表
        /// </summary>
        DataTable GetList(string customerToken,int Top, string strWhere, string filedOrder);
        /// <summary>
        /// 分页获取数据列表
        /// </summary>
        DataTable GetList(string customerToken, string strWhere, PageInfo pageInfo);
        /// <summary>
        /// 返回项目名称
        /// </summary>
        string GetProjName(string customerToken, Guid proj_id);
        /// <summary>
        /// 获取下一步操作的责任人列表
        /// </summary>
        string[] GetNextAuditPeopleList(string customerToken, Guid proj_id);
        /// <summary>
        /// 待征求意见的项目
        /// </summary>
        DataTable GetProjsToConsult(string customerToken, string emp_id);
        /// <summary>
        /// 得到一个对象实体,hasAll=true时包括已删除
        /// </summary>
        Model.AuditProj GetModel(string customerToken, Guid proj_id, bool hasAll);
        /// <summary>
        /// 项目的审批视图
        /// </summary>
        DataTable GetAuditViewOfProj(string customerToken, Guid proj_id, Guid flow_id,Guid step_id);
        /// <summary>
        /// 获取上一步操作的责任人列表
        /// </summary>
        string[] GetPrevAuditPeopleList(string customerToken, Guid proj_id);
        /// <summary>
        /// 获取当前环节的责任人
        /// </summary>
        DataTable GetNowPeople(string customerToken,Model.AuditProj proj);
    }
}
