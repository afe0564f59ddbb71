/*
 * Tests three classes. AuditTypeInfo handles approval types, found by Guid or by an integer code.
 * EmpSelectrole handles the people chosen to act at a project's step, and ModuleType links module
 * codes to approval types. Types are only flagged through del_sign on deletion, while chosen
 * people can be flagged or removed depending on the call. Random codes and fresh name prefixes
 * keep each test's lookups to its own rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Audit.SQLServerDAL;
using TortaVia.NetTrmp.Common.Model;
using Xunit;
using M = TortaVia.NetTrmp.Audit.Model;

namespace Audit.Tests
{
    public class TypeSelectModuleTests
    {
        /// <summary>
        /// Each call draws a code from 100000 to int.MaxValue - 1, since Random.Next excludes its
        /// upper bound.
        /// </summary>
        private static int NewCode() => new Random().Next(100000, int.MaxValue);

        [Fact]
        public void Types_ByIdAndByNumber()
        {
            var dal = new AuditTypeInfo();
            int code = NewCode();
            var type = Db.Type(null, code);
            var two = Db.Type(type.TypeName + "2", NewCode());
            var three = Db.Type(type.TypeName + "3", NewCode());
            Assert.True(dal.Exists(Db.Token, type.TypeId));
            // Exists accepts either the Guid or the integer code.
            Assert.True(dal.Exists(Db.Token, code));
            Assert.False(dal.Exists(Db.Token, Guid.NewGuid()));
            type.TypeRemark = "remark";
            type.IsEnabled = 0;
            Assert.True(dal.Update(Db.Token, type));
            var model = dal.GetModel(Db.Token, code);
            // GetModel by code returns the same type with the updated remark and disabled flag.
            Assert.Equal((type.TypeId, "remark", 0), (model.TypeId, model.TypeRemark, model.IsEnabled));
            Assert.Equal(type.TypeName, dal.GetModel(Db.Token, type.TypeId).TypeName);
            Assert.Equal(type.TypeId, dal.GetTypeID(Db.Token, code));
            // A code with no type gives Guid.Empty, and an unknown id gives an empty name.
            Assert.Equal(Guid.Empty, dal.GetTypeID(Db.Token, -1));
            Assert.Equal(type.TypeName, dal.GetTypeName(Db.Token, type.TypeId));
            Assert.Equal("", dal.GetTypeName(Db.Token, Guid.NewGuid()));

            // The other two names extend this type's name, so the pattern matches all three.
            string where = "type_name like '" + type.TypeName + "%'";
            Assert.Equal(3, dal.GetList(Db.Token, where).Rows.Count);
            Assert.Equal(new[] { three.TypeName }, Db.Column(dal.GetList(Db.Token, 1, where, "type_name desc"), "type_name"));
            var page = new PageInfo { PageSize = 2 };
            Assert.Equal(2, dal.GetList(Db.Token, where, page).Rows.Count);
            Assert.Equal(3, page.RecordCount);

            // Delete accepts either TypeId or UTypeId together with the modifier. Like DeleteList,
            // it sets DelSign 1 and records the modifier rather than removing the row.
            Assert.True(dal.Delete(Db.Token, type.TypeId, "boss"));
            Assert.True(dal.Delete(Db.Token, two.UTypeId, "boss"));
            Assert.True(dal.DeleteList(Db.Token, "'" + three.TypeId + "'", "boss"));
            model = dal.GetModel(Db.Token, two.TypeId);
            Assert.Equal((1, "boss"), (model.DelSign, model.ModifyEmpId));
            Assert.Equal(new[] { "1", "1", "1" }, Db.Column(dal.GetList(Db.Token, where), "del_sign"));
        }

        [Fact]
        public void TypesByNameWithFlowCount()
        {
            string prefix = Db.NewName("t");
            var counted = Db.Type(prefix + "a");
            var none = Db.Type(prefix + "b");
            var deleted = Db.Type(prefix + "c");
            new AuditTypeInfo().Delete(Db.Token, deleted.TypeId, "boss");
            Db.FlowType(counted.TypeId, Guid.NewGuid(), 2070);
            Db.FlowType(counted.TypeId, Guid.NewGuid(), 2070);
            Db.FlowType(counted.TypeId, Guid.NewGuid(), 2071);
            // This name contains the prefix but does not start with it, so it must not be listed.
            Db.Type("x" + prefix);

            var page = new PageInfo { PageSize = 10 };
            // Only names starting with the prefix match, and the deleted type is left out. Only
            // year 2070 links are counted: two for the first type, and none for the second, which
            // is still listed.
            var dt = new AuditTypeInfo().GetList(Db.Token, prefix, 2070, page);
            Assert.Equal(new[] { counted.TypeName, none.TypeName }, Db.Column(dt, "type_name"));
            Assert.Equal(new[] { "2", "0" }, Db.Column(dt, "CountFlow"));
            Assert.Equal(2, page.RecordCount);
        }

        [Fact]
        public void StepsOfATypesFlow()
        {
            var type = Db.Type();
            var flow = Db.Flow();
            var first = Db.Action("first");
            var second = Db.Action("second");
            // Steps are added in reverse order, so any order in the result must come from their
            // order numbers.
            Db.Step(flow.FlowId, second.ActionId, Guid.NewGuid(), 2);
            Db.Step(flow.FlowId, first.ActionId, Guid.NewGuid(), 1);
            Db.FlowType(type.TypeId, flow.FlowId, 2080);

            // The 2080 link leads to the flow, whose steps come back in step order with the flow
            // id on each row. A year with no link returns no rows.
            var dt = new AuditTypeInfo().GetAuditStepByType(Db.Token, type.TypeId, 2080);
            Assert.Equal(new[] { "first", "second" }, Db.Column(dt, "action_name"));
            Assert.Equal(flow.FlowId.ToString(), dt.Rows[0]["flow_id"].ToString());
            Assert.Empty(new AuditTypeInfo().GetAuditStepByType(Db.Token, type.TypeId, 2081).Rows);
        }

        [Fact]
        public void ChosenPeople_AddUpdateListsAndDeletes()
        {
            var dal = new EmpSelectrole();
            var proj = Guid.NewGuid();
            var step = Guid.NewGuid();
            var chosen = Db.Chosen(proj, step, "e1", "c1");
            var two = Db.Chosen(proj, step, "e2", "c1");
            var three = Db.Chosen(proj, Guid.NewGuid(), "e3", "c1");
            Assert.True(dal.Exists(Db.Token, chosen.EmpSelectroleId));
            chosen.RoleCompanyId = "c2";
            Assert.True(dal.Update(Db.Token, chosen));
            Assert.Equal("c2", dal.GetModel(Db.Token, chosen.EmpSelectroleId).RoleCompanyId);
            // HasEmp with false ignores soft-deleted rows and with true includes them, as the
            // checks after DeleteDelSgin show.
            Assert.True(dal.HasEmp(Db.Token, proj, step, "e1", false));

            string where = "proj_id='" + proj + "'";
            Assert.Equal(3, dal.GetList(Db.Token, where).Rows.Count);
            // Descending emp_id puts e3 first across both steps of the project.
            Assert.Equal(new[] { "e3" }, Db.Column(dal.GetList(Db.Token, 1, where, "emp_id desc"), "emp_id"));
            var page = new PageInfo { PageSize = 2 };
            Assert.Equal(2, dal.GetList(Db.Token, where, page).Rows.Count);
            Assert.Equal(3, page.RecordCount);

            // DeleteDelSgin only sets DelSign to 1, and Delete then removes the row.
            Assert.True(dal.DeleteDelSgin(Db.Token, chosen.EmpSelectroleId));
            Assert.Equal(1, dal.GetModel(Db.Token, chosen.EmpSelectroleId).DelSign);
            Assert.False(dal.HasEmp(Db.Token, proj, step, "e1", false));
            Assert.True(dal.HasEmp(Db.Token, proj, step, "e1", true));
            Assert.True(dal.Delete(Db.Token, chosen.EmpSelectroleId));
            // DeleteByStep removes the project's rows at that step, here e2's. That leaves e3, at
            // another step, for DeleteList.
            Assert.True(dal.DeleteByStep(Db.Token, step, proj));
            Assert.False(dal.Exists(Db.Token, two.EmpSelectroleId));
            Assert.True(dal.DeleteList(Db.Token, "'" + three.EmpSelectroleId + "'"));
            Assert.Empty(dal.GetList(Db.Token, where).Rows);
        }

        [Fact]
        public void ReplaceAProjectsChosenPeople()
        {
            var dal = new EmpSelectrole();
            var proj = Guid.NewGuid();
            var step = Guid.NewGuid();
            var before = Db.Chosen(proj, step, "before", "c1");
            var after = new List<M.EmpSelectrole>
            {
                new M.EmpSelectrole { EmpSelectroleId = Guid.NewGuid(), ProjId = proj, StepId = step, EmpId = "a1", RoleCompanyId = "c1", AddDate = Db.Now },
                new M.EmpSelectrole { EmpSelectroleId = Guid.NewGuid(), ProjId = proj, StepId = step, EmpId = "a2", RoleCompanyId = "c1", AddDate = Db.Now },
            };
            // InsertList with the project id replaces the project's chosen people. The earlier row
            // is gone and only a1 and a2 remain.
            Assert.True(dal.InsertList(Db.Token, after, proj));
            string where = "proj_id='" + proj + "'";
            // A top count of 0 returns every matching row.
            Assert.Equal(new[] { "a1", "a2" }, Db.Column(dal.GetList(Db.Token, 0, where, "emp_id"), "emp_id"));

            // A duplicate entry makes the call fail and leaves the earlier list as it was, so the
            // replacement runs as one unit.
            Assert.False(dal.InsertList(Db.Token, new List<M.EmpSelectrole> { after[0], after[0] }, proj));
            Assert.Equal(new[] { "a1", "a2" }, Db.Column(dal.GetList(Db.Token, 0, where, "emp_id"), "emp_id"));

            // Recover runs the given statement and returns true when it changes rows. It returns
            // false for the statement aimed at the replaced row.
            Assert.True(dal.Recover(Db.Token, "update audit_emp_selectrole set del_sign=1 where " + where));
            Assert.False(dal.Recover(Db.Token, "update audit_emp_selectrole set del_sign=0 where emp_selectrole_id='" + before.EmpSelectroleId + "'"));
        }

        [Fact]
        public void ModuleTypeLinks()
        {
            var dal = new ModuleType();
            int code = NewCode();
            var typeId = Guid.NewGuid();
            var linked = new M.ModuleType { ID = Guid.NewGuid(), ModuleCode = code, ModuleName = "Contract", AuditTypeID = typeId, RelationType = 1 };
            // Both links share the random code, but only the first has an approval type.
            var unlinked = new M.ModuleType { ID = Guid.NewGuid(), ModuleCode = code, ModuleName = "Contract draft", RelationType = 2 };
            Assert.True(dal.Add(Db.Token, linked));
            Assert.True(dal.Add(Db.Token, unlinked));
            Assert.True(dal.Exists(Db.Token, linked.ID));
            linked.ModuleName = "Contracts";
            Assert.True(dal.Update(Db.Token, linked));

            // The trailing % matches both names, so the name argument is used as a LIKE pattern.
            var found = dal.Search<M.ModuleType>(Db.Token, null, code, "Contract%", false, null, null, null);
            Assert.Equal(new[] { "Contract draft", "Contracts" }, found.Select(m => m.ModuleName).OrderBy(n => n));
            // Searching by the exact new name with the type id returns only the linked row.
            Assert.Equal(new[] { typeId }, dal.Search<M.ModuleType>(Db.Token, null, code, "Contracts", true, typeId, null, null).Select(m => m.AuditTypeID.Value));
            var page = new PageInfo { PageSize = 1, SortField1 = "ModuleName" };
            // With 2 as the sixth argument, only the row whose RelationType is 2 comes back.
            // RecordCount is 1, and that row is on the page.
            var dt = dal.GetList(Db.Token, null, code, null, true, null, 2, page);
            Assert.Equal((1, "Contract draft"), (page.RecordCount, dt.Rows[0]["ModuleName"].ToString()));
            // Filtering by the linked id with the name Contract, which no longer equals its name,
            // returns nothing.
            Assert.Empty(dal.GetList(Db.Token, linked.ID, null, "Contract", false, null, null, null).Rows);

            // Delete removes the link outright, so Exists turns false.
            Assert.True(dal.Delete(Db.Token, linked.ID));
            Assert.False(dal.Exists(Db.Token, linked.ID));
        }
    }
}
