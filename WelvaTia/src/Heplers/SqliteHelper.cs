using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Windows.Forms;

namespace WelvaTia.Heplers
{
    /// <summary>
    /// 本地数据库 (程序目录下的 WelvaTia.db): 学生名单与阅卷状态
    /// </summary>
    public static class SqliteHelper
    {
        public static string DbPath = Path.Combine(Application.StartupPath, "WelvaTia.db");

        private const string Schema =
            "CREATE TABLE IF NOT EXISTS Student (StudentId INTEGER, StudentNo TEXT, StudentName TEXT, ExamNumber TEXT, ClassNo TEXT, ClassId INTEGER, SId INTEGER, import TEXT, InServer TEXT, Isuploaded TEXT, PaperCount INTEGER, Images TEXT, Json TEXT, WebImages TEXT);" +
            "CREATE TABLE IF NOT EXISTS TK_Student (StudentId INTEGER, SchoolCode TEXT, SchoolName TEXT, ExamNumber TEXT, StudentName TEXT, ClassNo TEXT, StudentNo TEXT, SId INTEGER, import TEXT, InServer TEXT, Isuploaded TEXT, PaperCount INTEGER, Images TEXT, Json TEXT, WebImages TEXT);" +
            "CREATE TABLE IF NOT EXISTS StudentScore (Id INTEGER PRIMARY KEY);" +
            "CREATE TABLE IF NOT EXISTS StudentAnswerPaper (Id INTEGER PRIMARY KEY);" +
            "CREATE TABLE IF NOT EXISTS AnswerPaper (Id INTEGER PRIMARY KEY);" +
            "CREATE TABLE IF NOT EXISTS ExceptionPaper (Id INTEGER PRIMARY KEY);";

        /// <summary>
        /// 建立数据库与表 (已存在则不变)
        /// </summary>
        public static void CreateDatabase()
        {
            ExecuteNonQuery(Schema);
        }

        private static SQLiteConnection Open()
        {
            SQLiteConnection conn = new SQLiteConnection("Data Source=" + DbPath);
            conn.Open();
            return conn;
        }

        private static SQLiteCommand Command(SQLiteConnection conn, string sql, SQLiteParameter[] p)
        {
            SQLiteCommand cmd = new SQLiteCommand(sql, conn);
            if (p != null)
            {
                cmd.Parameters.AddRange(p);
            }
            return cmd;
        }

        public static int ExecuteNonQuery(string sql, params SQLiteParameter[] p)
        {
            using (SQLiteConnection conn = Open())
            using (SQLiteCommand cmd = Command(conn, sql, p))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        public static DataSet ExecuteDataset(string sql, params SQLiteParameter[] p)
        {
            using (SQLiteConnection conn = Open())
            using (SQLiteCommand cmd = Command(conn, sql, p))
            {
                DataSet ds = new DataSet();
                new SQLiteDataAdapter(cmd).Fill(ds);
                return ds;
            }
        }

        /// <summary>
        /// 第一行, 没有行时为 null
        /// </summary>
        public static DataRow ExecuteDataRow(string sql, params SQLiteParameter[] p)
        {
            DataTable dt = ExecuteDataset(sql, p).Tables[0];
            return dt.Rows.Count > 0 ? dt.Rows[0] : null;
        }

        /// <summary>
        /// 在一个事务中执行多条语句
        /// </summary>
        public static void ExecuteSqlTran(List<string> sqls)
        {
            using (SQLiteConnection conn = Open())
            using (SQLiteTransaction tran = conn.BeginTransaction())
            {
                foreach (string sql in sqls)
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(sql, conn, tran))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }
                tran.Commit();
            }
        }
    }
}
