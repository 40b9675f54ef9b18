// Stand-in for the host's interop library (Fennotor.Interop.UniV3.UserConnections), which no
// registry serves: the user's connection, run on SQL Server through System.Data.SqlClient.
using System;
using System.Data;
using System.Data.SqlClient;
using Fennotor.Interop.UniV3.UserConnections;

namespace Fennotor.Interop.UniV3.UserConnections
{
    public interface IUniClientConnection
    {
        object US { get; }
        void Execute(string sql, params object[] args);
        SqlDataReader ExecuteReader(string sql, params object[] args);
    }

    public static class ConnectionHelper
    {
        /// <summary>
        /// The session's ConnectionString points at the SQL Server holding the host's databases.
        /// </summary>
        public static IUniClientConnection CreateUniClientConnectionFromUS(dynamic us)
        {
            return new UniClientConnection(us, (string)us.ConnectionString);
        }
    }
}

namespace Fennotor.Interop.UniV3
{
    // Public, so that the us setters' dynamic calls can hand it on as IUniClientConnection.
    public class UniClientConnection : IUniClientConnection
    {
        private readonly string ConnectionString;

        public UniClientConnection(object us, string connectionString)
        {
            US = us;
            ConnectionString = connectionString;
        }

        public object US { get; }

        public void Execute(string sql, params object[] args)
        {
            using (SqlCommand command = CreateCommand(sql, args))
            using (command.Connection)
                command.ExecuteNonQuery();
        }

        /// <summary>
        /// The reader closes its connection when the caller disposes it.
        /// </summary>
        public SqlDataReader ExecuteReader(string sql, params object[] args)
        {
            return CreateCommand(sql, args).ExecuteReader(CommandBehavior.CloseConnection);
        }

        // An open connection of its own, the args bound in order to @1, @2, ...
        private SqlCommand CreateCommand(string sql, object[] args)
        {
            SqlConnection connection = new SqlConnection(ConnectionString);
            SqlCommand command = new SqlCommand(sql, connection);
            for (int i = 0; i < args.Length; i++)
                command.Parameters.AddWithValue("@" + (i + 1), args[i] ?? DBNull.Value);
            connection.Open();
            return command;
        }
    }
}
