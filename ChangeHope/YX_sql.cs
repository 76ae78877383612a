/*
 * Wraps one SqlConnection per instance, built from the "ConnectionString" entry in configuration.
 * Every query method opens the connection if it is closed and leaves it open, so the caller must
 * call Close after the last result has been read.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace ChangeHope
{
    /// <summary>
    /// 数据库操作类：一个连接，各方法在连接关闭时打开它并让它开着
    /// </summary>
    public class YX_sql
    {
        /// <summary>
        /// A missing "ConnectionString" entry makes the indexer return null, and the constructor
        /// then throws.
        /// </summary>
        public SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);

        /// <summary>存储过程参数</summary>
        public struct YX_ProceducreParameter
        {
            public string L_strPName;
            public SqlDbType L_dbtPType;
            public int L_iPSize;
            public ParameterDirection L_pdDirection;
            public object L_obPValue;
        }

        public void Open()
        {
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
        }

        public void Close()
        {
            if (con.State != ConnectionState.Closed)
            {
                con.Close();
            }
        }

        /// <summary>
        /// The returned reader keeps the connection busy; no other command can run on it until the
        /// reader is closed.
        /// </summary>
        public SqlDataReader Re_dr(string sql)
        {
            Open();
            return new SqlCommand(sql, con).ExecuteReader();
        }

        public int YX_ExecSql(string sql)
        {
            Open();
            return new SqlCommand(sql, con).ExecuteNonQuery();
        }

        public int Executesql(string sql)
        {
            return YX_ExecSql(sql);
        }

        public object YX_GetObj(string sql)
        {
            Open();
            return new SqlCommand(sql, con).ExecuteScalar();
        }

        public int YX_Execint(string sql)
        {
            // ExecuteScalar gives null when no row comes back; both that and a NULL value become
            // 0.
            object obj = YX_GetObj(sql);
            if (obj == null || obj == DBNull.Value)
            {
                return 0;
            }
            return Convert.ToInt32(obj);
        }

        /// <summary>执行存储过程，返回填充的DataSet</summary>
        public DataSet YX_PROCEDURE_DataSet(string procName, YX_ProceducreParameter[] paras)
        {
            Open();
            SqlCommand cmd = new SqlCommand(procName, con);
            cmd.CommandType = CommandType.StoredProcedure;
            // Each struct becomes one SqlParameter with its name, type, size, direction and value;
            // paras must not be null.
            foreach (YX_ProceducreParameter p in paras)
            {
                SqlParameter sp = new SqlParameter(p.L_strPName, p.L_dbtPType, p.L_iPSize);
                sp.Direction = p.L_pdDirection;
                sp.Value = p.L_obPValue;
                cmd.Parameters.Add(sp);
            }
            DataSet ds = new DataSet();
            // Fill uses the connection that is already open and leaves it open.
            new SqlDataAdapter(cmd).Fill(ds);
            return ds;
        }
    }
}
