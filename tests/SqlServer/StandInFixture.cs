using System;
using System.IO;
using SqlServerStandIn;

namespace SelsaRen.Enforce.Tests.SqlServer
{
    /// <summary>
    /// The SQL Server stand-in, started in-process on a free loopback port over a catalog script written to a temp folder,
    /// which ENFORCE_SQLSERVER_DIR then names. The variable is process-wide: test classes that set it share the collection
    /// "SQL Server stand-in", so that they do not run at the same time.
    /// </summary>
    public sealed class StandInFixture : IDisposable
    {
        public const string Catalog = @"
CREATE LOGIN Auditor WITH PASSWORD = 'x', DEFAULT_DATABASE = Sales
GO
CREATE DATABASE Sales
GO
USE Sales
GO
CREATE TABLE dbo.Customers (CustomerID int IDENTITY(1,1) NOT NULL CONSTRAINT PK_Customers PRIMARY KEY, Name nvarchar(100) NOT NULL, Email varchar(255) NULL)
GO
CREATE TABLE dbo.Orders
(
    OrderID int IDENTITY(1,1) NOT NULL CONSTRAINT PK_Orders PRIMARY KEY,
    CustomerID int NOT NULL CONSTRAINT FK_Orders_Customers REFERENCES dbo.Customers (CustomerID),
    Quantity smallint NOT NULL CONSTRAINT CK_Orders_Quantity CHECK (Quantity > 0),
    OrderDate datetime NULL
)
GO
CREATE INDEX IX_Orders_Customer ON dbo.Orders (CustomerID, OrderDate DESC)
GO
CREATE VIEW dbo.BigOrders AS SELECT OrderID, Quantity FROM dbo.Orders WHERE Quantity > 100
GO
CREATE PROCEDURE dbo.GetOrders @CustomerID int, @From datetime = NULL AS SELECT OrderID FROM dbo.Orders WHERE CustomerID = @CustomerID
GO
CREATE SYMMETRIC KEY SalesKey WITH ALGORITHM = TRIPLE_DES_3KEY ENCRYPTION BY PASSWORD = 'x'
GO
";
        private readonly string folder;
        private readonly StandInServer server;

        public StandInFixture()
        {
            folder = Path.Combine(Path.GetTempPath(), "enforce-sqlmetadata-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "meta.sql"), Catalog);
            Environment.SetEnvironmentVariable("ENFORCE_SQLSERVER_DIR", folder);
            server = StandInServer.Start("meta", 0);
            ConnectionString = "Data Source=127.0.0.1," + server.Port + ";User ID=sa;Password=x;Pooling=false";
        }

        public string ConnectionString { get; private set; }

        public void Dispose()
        {
            server.Stop();
            Directory.Delete(folder, true);
        }
    }
}
