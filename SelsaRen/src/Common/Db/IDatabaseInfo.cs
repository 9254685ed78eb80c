namespace SelsaRen.Common.Db
{
    /// <summary>Where and how to connect to a SQL Server database.</summary>
    public interface IDatabaseInfo
    {
        string ServerName { get; set; }
        string DatabaseName { get; set; }
        bool TrustedConnection { get; set; }
        string Login { get; set; }
        string Password { get; set; }

        /// <summary>The connection string of these settings.</summary>
        string ConnectionString { get; }
    }
}
