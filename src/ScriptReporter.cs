/*
 * Exports the Report rows that match an ID from SQL Server into an XML file named after that ID,
 * in the current working directory. ScriptReporter.Show drives the path: it creates a
 * ReportWriter, which runs a parameterized select through a fresh DataBase and writes the
 * resulting DataSet with WriteXml. Any exception along the way is shown in a message box rather
 * than passed on, and Show then still returns a default ScriptInfo.
 */
using System;
using System.Windows.Forms;

namespace work
{
    public class ScriptReporter
    {
      
        public ScriptReporter()
        {
            
        }
        
        public    ScriptInfo Show(string ID)
        {
            try
            {
                new ReportWriter().ReprotOver(ID);
            }
            catch (Exception objError)
            {

                MessageBox.Show(objError.Message);
            }
            // Returned on both success and failure, so the result says nothing about whether the
            // export happened.
            return new ScriptInfo();

        }
        
    }

    //数据库访问工具类
    class DataBase
    {

        private System.Data.SqlClient.SqlConnection Con = new System.Data.SqlClient.SqlConnection();

        public DataBase()
        {
            Con.ConnectionString = "server=203.0.113.10,1401;uid=<user>;pwd=<password>;database=DBask";
            // When the DBask environment variable is set, its value replaces the built-in
            // connection string entirely.
            Con.ConnectionString = Environment.GetEnvironmentVariable("DBask") ?? Con.ConnectionString;
        }

        //用SQL select语句从数据库查询数据
        public System.Data.DataSet ExecuteDataSet(string sql, params System.Data.SqlClient.SqlParameter[] parameters)
        {

            System.Data.DataSet DataSet = new System.Data.DataSet();
            System.Data.SqlClient.SqlCommand Command = new System.Data.SqlClient.SqlCommand();

            Command.Connection = Con;
            Command.CommandType = System.Data.CommandType.Text;
            Command.CommandText = sql;
            Command.Parameters.AddRange(parameters);

            // The connection is opened only if it is closed, and both the success path and the
            // failure path close it again, so each call leaves it closed.
            if (Con.State == System.Data.ConnectionState.Closed)
                Con.Open();
            try
            {
                System.Data.SqlClient.SqlDataAdapter DataAdapter = new System.Data.SqlClient.SqlDataAdapter();
                DataAdapter.SelectCommand = Command;
                DataAdapter.Fill(DataSet);
            }
            catch
            {

                // A failed fill closes the connection and passes the exception on to the caller.
                Command.Dispose();
                Con.Close();
                throw;
            }

            Command.Dispose();
            Con.Close();
            return DataSet;
        }
    }

    public class ReportWriter
    {
        public ReportWriter()
        {
        }

        //把记录ID的报表写入当前目录下的ID.xml
        public void ReprotOver(string ID)
        {
            // The ID goes in as a SQL parameter, and the same text names the output file, so ID
            // "42" writes 42.xml.
            new DataBase().ExecuteDataSet("select * from Report where ID=@ID", new System.Data.SqlClient.SqlParameter("@ID", ID)).WriteXml(ID + ".xml");
        }
    }
    
    public class ScriptInfo
    {
        private string cmdName;
        private object[] partmars;
        public ScriptInfo(string cmdname, object[] objs)
        {
            cmdName = cmdname;
            partmars = objs;
        }
        /// <summary>
        /// Default used by Show: the command name "FormVoid" with an empty, non-null parameter
        /// array.
        /// </summary>
        public ScriptInfo()
        {
            cmdName = "FormVoid";
            partmars = new object[0];

        }
        public string CmdName
        {
            get
            {
                return cmdName;
            }
            set
            {
                cmdName = value;
            }
        }
        public object[] Partmars
        {
            get
            {
                return partmars;
            }
            set
            {
                partmars = value;
            }
        }
    }
}
