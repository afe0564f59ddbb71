/*
 * Tests the role-membership data-access class: add, update, lists, soft delete, two batch adds,
 * leaving a role, company scope and a listing joined to people and companies. The company scope
 * rule checked is that "c1:7" lies under "c1" but "c10" does not. Each test uses a new role id, so
 * its where clauses see only its own members. The local Column helper sorts values so assertions
 * do not depend on row order.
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
    public class EmpRoleTests
    {
        private static string[] Column(DataTable dt, string name) => Db.Column(dt, name).OrderBy(v => v).ToArray();

        [Fact]
        public void RoleMembers_AddUpdateListsAndSoftDeletes()
        {
            var dal = new AuditEmpRole();
            var role = Guid.NewGuid();
            var member = Db.Member(role, "m1", "c1");
            var other = Db.Member(role, "m2", "c1");
            Assert.True(dal.Exists(Db.Token, member.EmpRoleId));
            member.RoleCompanyId = "c2";
            member.ModifyDate = Db.Now;
            Assert.True(dal.Update(Db.Token, member));
            var model = dal.GetModel(Db.Token, member.EmpRoleId);
            Assert.Equal(("m1", "c2", role, member.ModifyDate), (model.EmpId, model.RoleCompanyId, model.RoleId, model.ModifyDate));

            string where = "role_id='" + role + "'";
            Assert.Equal(2, dal.GetList(Db.Token, where).Rows.Count);
            // Top 1 ordered by emp_id returns m1 ahead of m2.
            Assert.Equal(new[] { "m1" }, Column(dal.GetList(Db.Token, 1, where, "emp_id"), "emp_id"));
            var page = new PageInfo { PageSize = 1 };
            Assert.Single(dal.GetList(Db.Token, where, page).Rows);
            Assert.Equal(2, page.RecordCount);

            // Delete and DeleteList here only mark rows, so GetList still returns both with
            // del_sign 1.
            Assert.True(dal.Delete(Db.Token, member.EmpRoleId));
            Assert.True(dal.DeleteList(Db.Token, "'" + other.EmpRoleId + "'"));
            Assert.Equal(new[] { "1", "1" }, Column(dal.GetList(Db.Token, where), "del_sign"));
            // A list holding only blanks deletes nothing and returns false.
            Assert.False(dal.DeleteList(Db.Token, " , "));
        }

        [Fact]
        public void MembersInBatch_FromAList()
        {
            var dal = new AuditEmpRole();
            var role = Guid.NewGuid();
            Db.Member(role, "old", "c1");
            var list = new List<M.AuditEmpRole>
            {
                new M.AuditEmpRole { EmpRoleId = Guid.NewGuid(), RoleId = role, EmpId = "new", RoleCompanyId = "c3", AddDate = Db.Now, AddEmpId = "admin" },
                new M.AuditEmpRole { EmpRoleId = Guid.NewGuid(), RoleId = role, EmpId = "old", RoleCompanyId = "c4", AddDate = Db.Now, AddEmpId = "admin", DelSign = 1 },
            };
            // The list adds "new" and supplies a row for "old", which already had a member row.
            Assert.True(dal.AddBatch(Db.Token, list));
            // With a top count of 0 the test expects every row; only two come back, so the
            // existing "old" row was not kept beside the batch row.
            var dt = dal.GetList(Db.Token, 0, "role_id='" + role + "'", "emp_id");
            Assert.Equal(new[] { "new", "old" }, Column(dt, "emp_id"));
            Assert.Equal(new[] { "c3", "c4" }, Column(dt, "role_company_id"));
            // Ordered by emp_id, row 1 is "old", carrying DelSign 1 from the batch.
            Assert.Equal("1", dt.Rows[1]["del_sign"].ToString());
            // An empty list returns false.
            Assert.False(dal.AddBatch(Db.Token, new List<M.AuditEmpRole>()));
        }

        [Fact]
        public void MembersInBatch_FromPeople_RevivesWhoIsAlreadyThere()
        {
            var dal = new AuditEmpRole();
            var role = Guid.NewGuid();
            string a = Db.NewName("u"), b = Db.NewName("u");
            Db.AddPerson(a, "A", "c5");
            Db.AddPerson(b, "B", "c5:1");
            var existing = Db.Member(role, b, "c9");
            dal.Delete(Db.Token, existing.EmpRoleId);

            // The count is 2: a is added with People's company c5, and b's soft-deleted row is
            // revived with del_sign 0 and keeps its c9 company.
            Assert.Equal(2, dal.AddBatch(Db.Token, role, "admin", a, b));
            var dt = dal.GetList(Db.Token, 0, "role_id='" + role + "'", "emp_id");
            Assert.Equal(new[] { a, b }.OrderBy(v => v), Column(dt, "emp_id"));
            Assert.Equal(new[] { "c5", "c9" }, Column(dt, "role_company_id"));
            Assert.Equal(new[] { "0", "0" }, Column(dt, "del_sign"));
            // No user names adds nothing and returns 0.
            Assert.Equal(0, dal.AddBatch(Db.Token, role, "admin"));
        }

        [Fact]
        public void MembersLeaveARole()
        {
            var dal = new AuditEmpRole();
            var role = Guid.NewGuid();
            var one = Db.Member(role, "m1", "c1");
            Db.Member(role, "m2", "c1");
            var stay = Db.Member(role, "m3", "c1");
            var when = Db.Now;

            // Marks only the named members deleted, with the given employee and time, and returns
            // 2; m3 stays active.
            Assert.Equal(2, dal.DelRoleEmp(Db.Token, role, "boss", when, "m1", "m2"));
            var model = dal.GetModel(Db.Token, one.EmpRoleId);
            Assert.Equal((1, "boss", (DateTime?)when), (model.DelSign, model.ModifyEmpId, model.ModifyDate));
            Assert.Equal(0, dal.GetModel(Db.Token, stay.EmpRoleId).DelSign);
            Assert.Equal(0, dal.DelRoleEmp(Db.Token, role, "boss", when));
        }

        [Fact]
        public void MembersCompanyScope()
        {
            var dal = new AuditEmpRole();
            var role = Guid.NewGuid();
            var member = Db.Member(role, "m1", "c1");

            Assert.Equal("c1", dal.GetCompanyID(Db.Token, role, "m1"));
            // An employee outside the role gets an empty string.
            Assert.Equal("", dal.GetCompanyID(Db.Token, role, "nobody"));
            Assert.True(dal.CanCovernCompanyUnderRole(Db.Token, role, "m1", "c1"));
            Assert.True(dal.CanCovernCompanyUnderRole(Db.Token, role, "m1", "c1:7"));
            Assert.False(dal.CanCovernCompanyUnderRole(Db.Token, role, "m1", "c10"));
            Assert.True(dal.UpdateEmpCompanyID(Db.Token, role, "m1", "c2"));
            Assert.Equal("c2", dal.GetCompanyID(Db.Token, role, "m1"));
            // Updating an employee not in the role returns false.
            Assert.False(dal.UpdateEmpCompanyID(Db.Token, role, "nobody", "c2"));

            dal.Delete(Db.Token, member.EmpRoleId);
            // The last argument decides whether soft-deleted members count, so m1 is found only
            // when it is true.
            Assert.False(dal.HasEmp(Db.Token, role, "m1", false));
            Assert.True(dal.HasEmp(Db.Token, role, "m1", true));
            // Once deleted, the member no longer covers any company under the role.
            Assert.False(dal.CanCovernCompanyUnderRole(Db.Token, role, "m1", "c2"));
        }

        [Fact]
        public void MembersWithNames_Filtered_Paged()
        {
            var role = Guid.NewGuid();
            string company = Db.NewName("co"), a = Db.NewName("u"), b = Db.NewName("u"), c = Db.NewName("u");
            Db.AddCompany(company, "Head office");
            // The branch id is the company id plus ":1", inside the company's scope; the "0"
            // suffix below makes a sibling outside it.
            Db.AddCompany(company + ":1", "Branch");
            Db.AddPerson(a, "Zhang San", company);
            Db.AddPerson(b, "Li Si", company + ":1");
            Db.AddPerson(c, "Wang Wu", company + "0");
            new AuditEmpRole().AddBatch(Db.Token, role, "admin", a, b, c);
            var dal = new AuditEmpRole();

            var page = new PageInfo { PageSize = 10 };
            // Filtering by company keeps a and b but not c, and emp_company carries the name from
            // the Company table.
            var dt = dal.GetListOfFrindlyData(Db.Token, role, null, null, company, null, null, page);
            Assert.Equal(2, page.RecordCount);
            Assert.Equal(new[] { "Branch", "Head office" }, Column(dt, "emp_company"));
            // The name filter matches on a fragment, so "San" finds only Zhang San.
            dt = dal.GetListOfFrindlyData(Db.Token, role, null, "San", null, null, null, null);
            Assert.Equal(new[] { "Zhang San" }, Column(dt, "emp_name"));
            Assert.Equal(new[] { c }, Column(dal.GetListOfFrindlyData(Db.Token, role, c, null, null, null, null, null), "emp_id"));
        }
    }
}
