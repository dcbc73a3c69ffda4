using Mono.Data.Sqlite;

namespace M3U8Detection.Tests
{
    /// <summary>
    /// 测试数据: 在 OleDb 替身所读的 SQLite 文件里建表并写入行(参数化)
    /// </summary>
    public static class TestData
    {
        public static void MakeTable(string path, string table, params string[][] rows)
        {
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + path))
            {
                connection.Open();
                new SqliteCommand("CREATE TABLE [" + table + "] (名称 TEXT, 地址 TEXT)", connection).ExecuteNonQuery();
                foreach (string[] row in rows)
                {
                    SqliteCommand insert = new SqliteCommand("INSERT INTO [" + table + "] VALUES (@name, @address)", connection);
                    insert.Parameters.AddWithValue("@name", row[0]);
                    insert.Parameters.AddWithValue("@address", row[1]);
                    insert.ExecuteNonQuery();
                }
            }
        }
    }
}
