/*
 * Checks ParameterList as a builder of SqlParameter sets and SQL text. Its parameters reach a
 * SqlCommand with their type, size, value and direction, and Copy gives clones that a second
 * command accepts. A list bound to a table name produces INSERT, UPDATE and WHERE text, until
 * clareParameters empties both its parameters and its conditions.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using BelleRia.Base;
using Xunit;

namespace BelleRia.Tests
{
    public class ParameterListTests
    {
        [Fact]
        public void Parameters_ReachSqlCommandWithNameTypeSizeValueAndDirection()
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, "5");
            // The name gets an '@' prefix, and a null value is stored as DBNull.
            pl.addParameter("Name", SqlDbType.VarChar, 50, null);
            // Added without a value, the parameter becomes an Output parameter.
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 200);

            SqlCommand first = new SqlCommand("proc");
            for (int i = 0; i < pl.ParametersCount; i++)
                first.Parameters.Add(pl.getParameter(i));

            Assert.Equal(SqlDbType.BigInt, first.Parameters["@ID"].SqlDbType);
            Assert.Equal(50, first.Parameters["@Name"].Size);
            Assert.Equal(DBNull.Value, first.Parameters["@Name"].Value);
            Assert.Equal(ParameterDirection.Output, first.Parameters["@ErrMsg"].Direction);

            // A parameter belongs to one command; Copy gives clones a second command accepts.
            SqlCommand second = new SqlCommand("proc");
            // SqlParameterCollection rejects a parameter that another command already holds.
            Assert.Throws<ArgumentException>(() => second.Parameters.Add(pl.getParameter(0)));
            second.Parameters.Add(pl.Copy().getParameter(0));
            Assert.Equal("5", second.Parameters["@ID"].Value);
        }

        [Fact]
        public void TableStatements_UseParametersAndConditions()
        {
            ParameterList pl = new ParameterList("T_Plan");
            pl.addParameter("@Status", "1");
            // A value such as getdate() is written into the SQL text as is, not as a parameter
            // placeholder.
            pl.addParameter("UpdateDate", "getdate()");
            // The Output parameter is left out of the INSERT and UPDATE text.
            pl.addParameter("@Out", SqlDbType.Int, 0);
            // Conditions are joined in the order added, each with its own connector; the first
            // connector is dropped, giving " WHERE ID=3 OR ID=4".
            pl.addConditions("AND", "ID=3");
            pl.addConditions("OR", "ID=4");

            Assert.Equal("INSERT INTO T_Plan (Status,UpdateDate) VALUES (@Status,getdate())", pl.InsertText);
            Assert.Equal("UPDATE T_Plan SET Status=@Status,UpdateDate=getdate()", pl.UpdateText);
            Assert.Equal(" WHERE ID=3 OR ID=4", pl.ConditionText);

            pl.clareParameters();
            Assert.Equal(0, pl.ParametersCount);
            Assert.Equal(0, pl.ConditionsCount);
        }
    }
}
