/*
 * Holds one name paired with a connection string in two public fields, both set by the
 * constructor.
 */
using System.Windows.Forms;
using System.Data.SqlClient;

namespace BrireNor
{
    public class ConnectionStrings
    {
        public string Name;
        public string ConnectionString;
        /// <summary>
        /// Stores both arguments exactly as given, without checking for null or empty values.
        /// </summary>
        public ConnectionStrings(string name, string connectionString)
        {
            Name = name;
            ConnectionString = connectionString;
        }
    }
}
