/*
 * Opens an OLE DB connection in the constructor and keeps it open; every method builds its command
 * on that shared connection. `_IsAccessUsable` is true only when `Open` succeeded, and `getCount`
 * and `ReadFullTable` return -1 or null otherwise. `ReadFullTable` hands back an open reader that
 * the caller must close. `ExecuteQuery` discards results and errors. `CloseConnection` ends the
 * session.
 */
using System;
using System.Data.OleDb;

namespace M3U8Detection
{
    public class AccessClass
    {
        //定义连接
        private OleDbConnection connection;
        //定义操作
        private OleDbCommand command;
        private bool isAccessUsable;
        public bool _IsAccessUsable
        {
            get { return isAccessUsable; }
        }

        //加载参数-初始化数据库连接字符对象
        public AccessClass(string connectionString)
        {
            try
            {
                connection = new OleDbConnection(connectionString);

                // The connection is opened here and stays open until `CloseConnection`.
                connection.Open();

                isAccessUsable = true;
            }
            catch (Exception)
            {
                isAccessUsable = false;
            }
        }

        //执行SQL 语句

        public void ExecuteQuery(string queryString)
        {
            OleDbDataReader reader = null;
            try
            {             
                // The statement runs and its reader is closed at once, so this suits statements
                // whose rows are not needed; any exception is swallowed.
                command =new OleDbCommand(queryString,connection);                
                reader = command.ExecuteReader();
            }
            catch (Exception)
            {
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
        }
        //关闭连接
        public void CloseConnection()
        {
            if (connection != null)
            {
                connection.Close();
            }
        }

        /// <summary>
        /// 查询表中记录条数
        /// </summary>
        /// <param name="queryString"></param>
        /// <returns></returns>
        public int getCount(string queryString)
        {

            // Returns -1 without touching the connection when it never opened.
            if (!isAccessUsable)
            {
                return -1;
            }

            OleDbDataReader reader = null;
            int count;
            try
            {
                command =new OleDbCommand(queryString, connection);
                reader =  command.ExecuteReader();
                // The first column of the first row must be a 32-bit integer; for example, "SELECT
                // COUNT(*) FROM t" gives 5 for five rows. An empty result or another type makes
                // `GetInt32` throw, which gives -1. The reader is closed on both paths.
                reader.Read();//向后滚动一行
                count = reader.GetInt32(0);
            }
            catch
            {
                count = -1;
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
          return  count;
        }

        //从给定表中读取整个表
        public OleDbDataReader ReadFullTable(string tableName)
        {
            if (!isAccessUsable)
            {
                return null;
            }
            // The table name goes into the SQL text exactly as given, so a name with spaces must
            // be bracketed by the caller.
            string query = "SELECT * FROM " + tableName;
            OleDbDataReader reader=null;
            try
            {             
                 command =new OleDbCommand(query,connection);
                 // The reader is returned open and holds the shared connection until the caller
                 // closes it.
                 reader = command.ExecuteReader();                
                 return reader;
            }
            catch
            {
                return null;
            }
        }
    }
}
