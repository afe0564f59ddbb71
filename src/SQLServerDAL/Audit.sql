-- 审核模块数据库结构 (T-SQL; GO 分隔批次)
create table audit_action_info (
    action_id uniqueidentifier not null primary key,
    action_name nvarchar(512) null,
    action_remark nvarchar(512) null,
    order_no int null,
    is_system bit null,
    add_emp_id varchar(64) null,
    add_date datetime null,
    modify_emp_id varchar(64) null,
    modify_date datetime null,
    del_sign int null,
    del_emp_id varchar(64) null
)
GO
create table audit_consult (
    consult_id uniqueidentifier not null primary key,
    proj_id uniqueidentifier null,
    flow_id uniqueidentifier null,
    step_id uniqueidentifier null,
    role_id uniqueidentifier null,
    step_num int null,
    consult_emp_id varchar(128) null,
    emp_id varchar(128) null,
    consult_note varchar(1024) null,
    add_date datetime null,
    modify_date datetime null
)
GO
create table audit_emp_role (
    emp_role_id uniqueidentifier not null primary key,
    emp_id varchar(20) null,
    role_id uniqueidentifier null,
    role_company_id varchar(1024) null,
    add_date datetime null,
    add_emp_id varchar(64) null,
    modify_date datetime null,
    modify_emp_id varchar(64) null,
    del_sign int null
)
GO
create table audit_emp_selectrole (
    emp_selectrole_id uniqueidentifier not null primary key,
    step_id uniqueidentifier null,
    proj_id uniqueidentifier null,
    role_company_id varchar(1024) null,
    emp_id varchar(32) null,
    add_date datetime null,
    add_emp_id varchar(64) null,
    modify_date datetime null,
    modify_emp_id varchar(64) null,
    del_sign int null
)
GO
create table audit_flow_info (
    flow_id uniqueidentifier not null primary key,
    flow_name nvarchar(512) null,
    flow_remark nvarchar(512) null,
    order_no int null,
    is_system bit null,
    add_emp_id varchar(64) null,
    add_date datetime null,
    modify_emp_id varchar(64) null,
    modify_date datetime null,
    del_sign int null,
    del_emp_id varchar(64) null
)
GO
create table audit_flow_type (
    flow_type_id uniqueidentifier not null primary key,
    type_id uniqueidentifier null,
    flow_id uniqueidentifier null,
    year_info int null,
    add_date datetime null,
    add_emp_id varchar(64) null,
    modify_date datetime null,
    modify_emp_id varchar(64) null,
    del_emp_id varchar(64) null,
    del_sign int null,
    filter varchar(1024) null,
    description nvarchar(256) null,
    order_index int null
)
GO
create table audit_proc (
    proc_id uniqueidentifier not null primary key,
    proj_id uniqueidentifier null,
    step_id uniqueidentifier null,
    role_id uniqueidentifier null,
    step_num int null,
    step_emp_id varchar(128) null,
    step_company_id varchar(128) null,
    step_note nvarchar(1024) null,
    step_result int null,
    step_time datetime null,
    Sync_DeleteFlag int null default 0
)
GO
create table audit_proj (
    proj_id uniqueidentifier not null primary key,
    proj_name nvarchar(1024) null,
    type_id uniqueidentifier null,
    flow_id uniqueidentifier null,
    step_id uniqueidentifier null,
    role_id uniqueidentifier null,
    step_num int null,
    step_agree_no int null,
    company_id varchar(1024) null,
    table_name varchar(128) null,
    key_name varchar(64) null,
    audit_name varchar(64) null,
    audit_value int null,
    year_info int null,
    add_emp_id varchar(64) null,
    add_date datetime null,
    modify_date datetime null,
    del_sign int null,
    url_preview varchar(1024) null,
    bll_typefullname varchar(128) null,
    bll_assembly varchar(128) null,
    Sync_AddTime datetime null default getdate()
)
GO
create table audit_role_info (
    role_id uniqueidentifier not null primary key,
    role_name nvarchar(512) null,
    role_remark nvarchar(512) null,
    is_system bit null,
    add_date datetime null,
    add_emp_id varchar(64) null,
    modify_date datetime null,
    modify_emp_id varchar(64) null,
    del_sign int null
)
GO
create table audit_step_info (
    step_id uniqueidentifier not null primary key,
    flow_id uniqueidentifier null,
    action_id uniqueidentifier null,
    role_id uniqueidentifier null,
    step_order_no int null,
    step_repeat_no int null,
    add_date datetime null,
    add_emp_id varchar(64) null,
    modify_date datetime null,
    modify_emp_id varchar(64) null,
    del_sign int null,
    isauto int null
)
GO
create table audit_type_info (
    type_id uniqueidentifier not null primary key,
    u_type_id int null,
    type_name nvarchar(128) null,
    type_remark nvarchar(512) null,
    is_system bit null,
    add_date datetime null,
    add_emp_id varchar(64) null,
    modify_date datetime null,
    modify_emp_id varchar(64) null,
    del_emp_id varchar(64) null,
    del_sign int null,
    IsEnabled int null
)
GO
create table Audit_ModuleType (
    ID uniqueidentifier not null primary key,
    ModuleCode int null,
    ModuleName nvarchar(64) null,
    AuditTypeID uniqueidentifier null,
    RelationType int null
)
GO
-- 外部程序的人员与单位 (单位ID为路径: 下级单位ID = 上级单位ID + ':' + 本级编号)
create table People (
    Username varchar(64) not null primary key,
    Name nvarchar(64) null,
    Company varchar(1024) null
)
GO
create table Company (
    ID varchar(1024) not null primary key,
    Name nvarchar(128) null
)
GO
-- 类型在指定年度下适合该资源的流程授权
create procedure GetAppropriateFlowType @typeId uniqueidentifier, @year int, @resource varchar(8000)
as
select flow_type_id,type_id,flow_id,year_info,add_date,add_emp_id,modify_date,modify_emp_id,del_sign,filter,description,order_index
from audit_flow_type
where type_id=@typeId and year_info=@year and del_sign=0 and (filter is null or filter='' or @resource like filter)
order by order_index
GO
