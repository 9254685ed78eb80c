-- Example catalog for the SQL Server stand-in: server "local" (mono SqlServerStandIn.exe local 14330).
CREATE DATABASE Shop
GO
USE Shop
GO
SET ANSI_NULLS ON
SET QUOTED_IDENTIFIER ON
GO
CREATE TABLE dbo.Customers
(
    CustomerID int IDENTITY(1,1) NOT NULL CONSTRAINT PK_Customers PRIMARY KEY,
    Name nvarchar(100) NOT NULL,
    Email varchar(255) NULL,
    Created datetime NOT NULL CONSTRAINT DF_Customers_Created DEFAULT (getdate())
)
GO
CREATE TABLE dbo.Products
(
    ProductID int NOT NULL PRIMARY KEY,
    Name nvarchar(50) NOT NULL,
    Price money NOT NULL CHECK (Price >= 0)
)
GO
CREATE TABLE dbo.Orders
(
    OrderID int IDENTITY(1,1) NOT NULL,
    CustomerID int NOT NULL,
    ProductID int NOT NULL,
    Quantity smallint NOT NULL DEFAULT 1,
    OrderDate datetime,
    CONSTRAINT PK_Orders PRIMARY KEY CLUSTERED (OrderID),
    CONSTRAINT FK_Orders_Customers FOREIGN KEY (CustomerID) REFERENCES dbo.Customers (CustomerID),
    CONSTRAINT FK_Orders_Products FOREIGN KEY (ProductID) REFERENCES dbo.Products (ProductID)
)
GO
CREATE INDEX IX_Orders_CustomerID ON dbo.Orders (CustomerID) INCLUDE (OrderDate)
GO
CREATE VIEW dbo.CustomerOrders
AS
SELECT c.Name, o.OrderID, o.OrderDate, o.Quantity
FROM dbo.Customers c
JOIN dbo.Orders o ON o.CustomerID = c.CustomerID
GO
CREATE PROCEDURE dbo.GetCustomerOrders
    @CustomerID int
AS
SELECT * FROM dbo.CustomerOrders co
JOIN dbo.Customers c ON c.Name = co.Name
WHERE c.CustomerID = @CustomerID
GO
